/*
 * SQLite row for one comunidad, keyed by its fixed ComunidadPr number.
 */
using System;
using SQLite.Net.Attributes;

namespace EltaTo.Core
{
	public class Comunidad
	{
		[PrimaryKey]
		public int ComunidadPr { get; set; }

		public String ComunidadName {get;set;}

		public String ComunidadFlag {get;set;}
}
}
