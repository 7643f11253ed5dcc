/*
 * Process-wide holder for data the app has loaded: the category name, club, team and match
 * details, standings, the Calendario, CalendarioLocal and CalendarioVisitante fixture lists, three
 * favourite lists, teams, points and match messages. Every member is a plain get/set over a
 * private field with no copying, locking or validation. Readers therefore see whatever object was
 * last assigned, and a change made to a returned list is seen by every other reader. Nothing is
 * loaded here; values stay null, or 0 for Contador, until a caller assigns them.
 */
namespace EltaTo.Core
{
	using System.Collections.Generic;

	public class DataManager
	{

		/// <summary>
		/// Created once by the static initializer; Instance always returns this same object.
		/// </summary>
		private static readonly DataManager _instance = new DataManager ();

		public static DataManager Instance {
			get { return _instance; }
		}

		private string categoryName;

		public string CategoryName { get { return this.categoryName; } set { this.categoryName = value; } }

		private ClubInfo clubInfo;

		public ClubInfo ClubInfo { get { return this.clubInfo; } set { this.clubInfo = value; } }

		private TeamInfo teamInfo;

		public TeamInfo TeamInfo { get { return this.teamInfo; } set { this.teamInfo = value; } }

		private MatchInfo matchInfo;

		public MatchInfo MatchInfo { get { return this.matchInfo; } set { this.matchInfo = value; } }

		private List<Clasificacion> clasificacion;

		public List<Clasificacion> Clasificacion { get { return this.clasificacion; } set { this.clasificacion = value; } }

		private List<Match> calendario;

		public List<Match> Calendario { get { return this.calendario; } set { this.calendario = value; } }

		private List<Match> calendarioLocal;

		public List<Match> CalendarioLocal { get { return this.calendarioLocal; } set { this.calendarioLocal = value; } }

		private List<Match> calendarioVisitante;

		public List<Match> CalendarioVisitante { get { return this.calendarioVisitante; } set { this.calendarioVisitante = value; } }

		private List<Match> favCategories;
		public List<Match> FavCategories { get { return favCategories; } set { favCategories = value; } }

		private List<Match> favClubs;
		public List<Match> FavClubs { get { return favClubs; } set { favClubs = value; } }

		private List<Match> favEquipos;
		public List<Match> FavEquipos { get { return favEquipos; } set { favEquipos = value; } }

		/// <summary>
		/// Plain integer with no range check; it holds whatever value was last assigned.
		/// </summary>
		private int contador;

		public int Contador { get { return this.contador; } set { this.contador = value; } }

		private List<Team> equipos;

		public List<Team> Equipos { get { return this.equipos; } set { this.equipos = value; } }

		private List<UserPoints> ptsPorra;

		public List<UserPoints> PtsPorra { get { return this.ptsPorra; } set { this.ptsPorra = value; } }

		private List<MuroMsg> matchMessages;

		public List<MuroMsg> MatchMessages { get { return this.matchMessages; } set { this.matchMessages = value; } }


	}
}
