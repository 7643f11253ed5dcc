/*
 * Keeps the built-in list of comunidades and the one currently selected, and stores the selection
 * through ConfigDAO. The list is built in code on first use and the stored config is read lazily.
 * The current comunidad is found by matching the config's CurrentComunidadPr against that list.
 * SetComunidad saves the new number and raises ChangedComunidad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite.Net;

namespace EltaTo.Core
{
	public class ComunidadesManager
	{
		private static readonly ComunidadesManager _instance = new ComunidadesManager ();

		/// <summary>
		/// The config is loaded on first read and then cached. The CurrentComunidad setter writes
		/// to _config directly, so it relies on this getter having run first; SetComunidad does
		/// this by reading CurrentComunidad before it assigns.
		/// </summary>
		public Config Config {
			get {
				if (_config == null) {
					_config = ConfigDAO.FirstOrDefault ();
				}
				return _config;
			}
		}

		public Comunidad CurrentComunidad
		{
			get {
				if(currentComunidad==null)
				{
					if(this.Config.CurrentComunidadPr==0)
					{
						// Index 2 of the list built by CreateComunidades is Asturias (ComunidadPr
						// 1), so Asturias becomes the stored default when no number has been
						// saved.
						_config.CurrentComunidadPr=ComunidadesArray[2].ComunidadPr;
						ConfigDAO.SaveComunidadPr(_config.CurrentComunidadPr);
					}
					// The result is the shared instance from ComunidadesArray, or null if no entry
					// has the stored number.
					currentComunidad=ComunidadesManager.ComunidadesArray.Where(x => x.ComunidadPr==_config.CurrentComunidadPr).FirstOrDefault();
				}
				return currentComunidad;
			}
			private set
			{
				_config.CurrentComunidadPr=value.ComunidadPr;
				ConfigDAO.SaveComunidadPr(value.ComunidadPr);
				currentComunidad=ComunidadesManager.ComunidadesArray.Where(x => x.ComunidadPr==_config.CurrentComunidadPr).FirstOrDefault();
			}

		}
		public static ComunidadesManager Instance {
			get {
				return _instance;
			}
		}

		private static List<Comunidad> _comunidadesArray = new List<Comunidad>();
		public static List<Comunidad> ComunidadesArray
		{
			get{
				// The list is filled on first access and never cleared, so the eight entries are
				// built only once.
				if (_comunidadesArray.Count == 0) { CreateComunidades(); }
				return _comunidadesArray;
			}

		}

		/// <summary>
		/// Position i holds the flag name for ComunidadPr i, for example 8 is galicia. Position 3
		/// has a name but no entry in ComunidadesArray, and positions 0 and 7 are empty.
		/// </summary>
		public static List<String> FlagList =  new List<String>{"","asturias","madrid","cataluna","aragon","andalucia","cantabria","","galicia","extremadura","clmancha"};

		private Config _config;
		private Comunidad currentComunidad;

		public event EventHandler ChangedComunidad = delegate {};

		public void SetComunidad(Comunidad comunidad)
		{
			// This is a reference comparison. It works because CurrentComunidad always returns an
			// instance taken from the shared list.
			if (CurrentComunidad != comunidad) 
			{
				this.CurrentComunidad = comunidad;
				ChangedComunidad (this, null);
			}
		}


		private static void CreateComunidades()
		{
			Comunidad comunidadAndalucia = new Comunidad();
			comunidadAndalucia.ComunidadName ="Andalucía";
			comunidadAndalucia.ComunidadPr =5;
			comunidadAndalucia.ComunidadFlag ="andalucia";
			_comunidadesArray.Add(comunidadAndalucia);

			Comunidad comunidadAragon = new Comunidad();
			comunidadAragon.ComunidadName ="Aragón";
			comunidadAragon.ComunidadPr =4;
			comunidadAragon.ComunidadFlag ="aragon";
			_comunidadesArray.Add(comunidadAragon);

			Comunidad comunidadAsturias = new Comunidad();
			comunidadAsturias.ComunidadName ="Asturias";
			comunidadAsturias.ComunidadPr =1;
			comunidadAsturias.ComunidadFlag ="asturias";
			_comunidadesArray.Add(comunidadAsturias);

			Comunidad comunidadCantabria = new Comunidad();
			comunidadCantabria.ComunidadName ="Cantabria";
			comunidadCantabria.ComunidadPr =6;
			comunidadCantabria.ComunidadFlag ="cantabria";
			_comunidadesArray.Add(comunidadCantabria);

			Comunidad comunidadCastilla = new Comunidad();
			comunidadCastilla.ComunidadName ="Castilla La Mancha";
			comunidadCastilla.ComunidadPr =10;
			comunidadCastilla.ComunidadFlag ="clmancha";
			_comunidadesArray.Add(comunidadCastilla);

			Comunidad comunidadExtremadura = new Comunidad();
			comunidadExtremadura.ComunidadName ="Extremadura";
			comunidadExtremadura.ComunidadPr =9;
			comunidadExtremadura.ComunidadFlag ="extremadura";
			_comunidadesArray.Add(comunidadExtremadura);

			Comunidad comunidadGalicia = new Comunidad();
			comunidadGalicia.ComunidadName ="Galicia";
			comunidadGalicia.ComunidadPr =8;
			comunidadGalicia.ComunidadFlag ="galicia";
			_comunidadesArray.Add(comunidadGalicia);

			Comunidad comunidadMadrid = new Comunidad();
			comunidadMadrid.ComunidadName ="Madrid";
			comunidadMadrid.ComunidadPr =2;
			comunidadMadrid.ComunidadFlag ="madrid";
			_comunidadesArray.Add(comunidadMadrid);

		}
	}
}
