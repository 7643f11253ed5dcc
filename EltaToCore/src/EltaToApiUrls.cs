/*
 * Holds web service addresses as static read-only strings, each formed by appending a script name
 * to one base address read from the environment. Since all are built when the type is first used,
 * changing the environment variable later has no effect on them.
 */
namespace EltaTo.Core
{
    /// <summary>
    /// Has only an empty constructor and holds no state or behaviour.
    /// </summary>
    public class MyClass
    {
        public MyClass ()
        {
        }
    }

    /// <summary>
    /// Web service addresses, all built from URLBase so moving the server means changing one
    /// string.
    /// </summary>
    public class EltaToApiUrls
    {
        public EltaToApiUrls ()
        {
        }

        public static readonly string URLBase = System.Environment.GetEnvironmentVariable("ELTATO_URLBASE") ?? "http://www.football-app.example/";
        /// <summary>
        /// Static initializers run in declaration order, so URLBase must stay above these; placed
        /// below, it would still be null and each address would be the bare script name.
        /// </summary>
        public static readonly string CategoryList = URLBase+"appGetCategories.php";
		public static readonly string ClubList = URLBase+"appGetClubs.php";
        /// <summary>
        /// CategoryInfo and MatchInfo point at the "2" versions of their scripts; the replies must
        /// match what callers parse.
        /// </summary>
        public static readonly string CategoryInfo = URLBase+"appGetCategoryInfo2.php";
		public static readonly string ClubInfo = URLBase+"appGetClubInfo.php";
		public static readonly string TeamInfo = URLBase+"appGetTeamInfo.php";
        public static readonly string MatchInfo = URLBase+"appGetMatchInfo2.php";
		public static readonly string MatchToday = URLBase+"appGetPartidosFavHoy.php";
		public static readonly string MatchMsg = URLBase+"appGetMatchMessages.php";
		public static readonly string AddMatchMsg = URLBase+"appAddMatchMessage.php"; 
        public static readonly string SendRegistrationId = URLBase+"appNewRegistrationId.php";
        public static readonly string SendUserDetails = URLBase+"appNewUserDetails.php";
		public static readonly string SendUserMailDetails = URLBase+"appNewUserMailDetails.php";
        public static readonly string AddFavCategory = URLBase+"appAddFavCategory.php";
        public static readonly string RemoveFavCategory = URLBase+"appRemoveFavCategory.php";
		public static readonly string AddFavClub = URLBase+"appAddFavClub.php";
		public static readonly string RemoveFavClub = URLBase+"appRemoveFavClub.php";
		public static readonly string AddFavTeam = URLBase+"appAddFavTeam.php";
		public static readonly string RemoveFavTeam = URLBase+"appRemoveFavTeam.php";
		public static readonly string AddPronostico = URLBase+"appAddPronostico.php"; 
		public static readonly string AddPorra = URLBase+"appAddPorra.php";
    }
}
