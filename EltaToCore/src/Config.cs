/*
 * Holds the app's stored settings and login details in a single SQLite row; ConfigDAO always
 * writes it with Id 1.
 */
using System;
using SQLite.Net.Attributes;
using Newtonsoft.Json;

namespace EltaTo.Core
{
	public class Config
	{
		[PrimaryKey]
		public int Id { get; set; }
		public string Username { get; set; }
		/// <summary>
		/// Filled by ConfigDAO.SaveUserEmailInfo as "salt:hash" in Base64, not as the password
		/// itself.
		/// </summary>
		public string UserPassword { get; set; }
		public string UserEmail { get; set; }
		public string FacebookProfileName { get; set; }
		public string FacebookProfilePictureUrl { get; set; }
		public int CurrentComunidadPr { get; set; }
		public string RegistrationID { get; set; }
		public bool LaterClicked { get; set; }
		public bool LaterClicked2 { get; set; }
		public bool LaterClicked3 { get; set; }
		public bool IntroShown { get; set; }
		public string RefreshTimestamp { get; set; }
		public DateTime LastChatTimestamp { get; set; }

		public Config ()
		{
		}
	}
}
