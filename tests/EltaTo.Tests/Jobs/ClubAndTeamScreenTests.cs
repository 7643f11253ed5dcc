using System.Linq;
using Xunit;
using static EltaTo.Tests.Jobs.Phone;

namespace EltaTo.Tests.Jobs
{
    /// <summary>Jobs 15-18 (notes/jobs-and-gaps.md): the club and team screens, opened from the main screen, run on the device.</summary>
    [Collection(PhoneCollection.Name)]
    public class ClubAndTeamScreenTests
    {
        // Drawer entry 4, club row 3: Real Avilés Costa (Asturias); its Equipos table row 3 is its first team.
        static readonly string[] Club = Cmds(Later, "menu home", "item left_drawer 4", "item list 3");
        static readonly string[] Team = Cmds(Club, "tab 1", "item svCarrusel 3");

        readonly Phone _phone;
        readonly string _data;

        public ClubAndTeamScreenTests(Phone phone)
        {
            _phone = phone;
            _data = phone.NewData();
        }

        /// <summary>The device's screens, one for each command (the start screen dropped).</summary>
        string[] Run(params object[] commands) => _phone.Run(_data, Cmds(commands)).Skip(1).ToArray();

        string Fav(string what, int id, int pr) =>
            "/appAdd" + what + ".php?registrationId=" + Phone.RegistrationId(_data) + "&&" + (what == "FavClub" ? "club=" : "equipo=") + id + "&&pr=" + pr;

        // Job 15: crest, name, the Club tab's details, the Equipos table by category; a category row and a team row open their screens
        [Fact]
        public void Club_ShowsDetailsAndTeamsByCategory_WhoseRowsOpenCategoryAndTeam()
        {
            var s = Run(Team, "back", "item svCarrusel 2");

            Assert.StartsWith("> item list 3\n=== ClubActivity \"Real Avilés Costa\"", s[6]);
            Assert.Contains("[escudo] ImageView\n[nameTv] TextView \"Real Avilés Costa\"\n[tabs] PagerSlidingTabStrip: [0 Club] | 1 Equipos", s[6]);
            Assert.Contains("[tvDireccion] TextView \"Avda. del Muelle 4\"\n  [tvPostal] TextView \"33400\"\n  [tvLocalidad] TextView \"Avilés\"\n"
                + "  [tvProvincia] TextView \"Asturias\"\n  [tvTelefono] TextView \"985 000 111\"\n  [tvWeb] TextView \"www.avilescosta.example\"\n"
                + "  [tvTwitter] TextView \"@avilescosta\"", s[6]);
            Assert.Contains("[svCarrusel] ScrollView\n    [13] TableRow: [tvHour] TextView \"Liga Nacional Juvenil G2\"\n"
                + "    [0] TableRow: [tvTeamName] TextView \"Real Avilés Costa Juvenil\"\n    [1] TableRow: [tvHour] TextView \"Segunda División B G1\"\n"
                + "    [1] TableRow: [tvTeamName] TextView \"Real Avilés Costa\"\n", s[7]);
            Assert.StartsWith("> item svCarrusel 3\n=== TeamActivity \"Real Avilés Costa\"", s[8]);
            Assert.StartsWith("> item svCarrusel 2\n=== CategoryActivity \"Segunda División B G1\"", s[10]);
        }

        // Job 16: follow shows the team checklist; the club and the checked teams follow, at the service and in drawer entries 1 and 2
        [Fact]
        public void Club_Follow_AsksWhichTeams_ThenShowsInMyClubsAndMyTeams()
        {
            var s = Run(Club, "menu favorite", "dialog 1", "dialog OK", "back", "menu home", "item left_drawer 1", "menu home", "item left_drawer 2");

            Assert.Contains("[favorite] \"Favorito\" ic_action_important_p", s[7]);
            Assert.Contains("dialog \"Equipos\"\n  #0 [x] Liga Nacional Juvenil G2, Real Avilés Costa Juvenil\n  #1 [ ] Segunda División B G1, Real Avilés Costa\n"
                + "  #2 [x] Primera Nacional Femenina G1, Real Avilés Costa Fem.\n  buttons: \"OK\"", s[8]);
            Assert.Equal(new[] { "[flFlagImage] FrameLayout ImageView asturias [tvClubName] TextView \"Real Avilés Costa\"" }, Rows(s[12]));
            Assert.Equal(new[] { "Real Avilés Costa Fem.", "Real Avilés Costa Juvenil" }, Rows(s[14]).Select(r => r.Split('"')[1]));
            Assert.Single(_phone.Requests(Fav("FavClub", 11, 1)));
            Assert.Single(_phone.Requests(Fav("FavTeam", 112, 0)));
            Assert.Single(_phone.Requests(Fav("FavTeam", 113, 1)));
            Assert.Empty(_phone.Requests(Fav("FavTeam", 111, 0), 0));
        }

        // Job 16, unfollow's three buttons (slip S13: the club went before the answer, so "Cancelar" could not keep it)
        [Theory]
        [InlineData("Cancelar", true, true)]
        [InlineData("Dejar equipos", false, true)]
        [InlineData("Quitar equipos", false, false)]
        public void Club_Unfollow_KeepsOrDropsTheClubAndItsTeams_AsAnswered(string button, bool club, bool teams)
        {
            var s = Run(Club, "menu favorite", "dialog OK", "menu favorite", "dialog " + button, "back", "menu home", "item left_drawer 1", "menu home", "item left_drawer 2");

            Assert.Contains("dialog \"Dejar de seguir\": ¿ Estás seguro de dejar de seguir al Real Avilés Costa ?", s[9]);
            Assert.Contains("buttons: \"Dejar equipos\", \"Cancelar\", \"Quitar equipos\"", s[9]);
            Assert.Contains(club ? "ic_action_important_p" : "ic_action_important\n", s[10]);
            Assert.Equal(club ? 1 : 0, Rows(s[13]).Length);
            Assert.Equal(teams ? 3 : 0, Rows(s[15]).Length);
            Assert.Equal(club ? 0 : 1, _phone.Requests(Fav("FavClub", 11, 1).Replace("Add", "Remove"), 0).Length);
        }

        // Job 16 across regions: another region's club download keeps the followed club (slip S10 wiped every region's clubs)
        [Fact]
        public void Club_Followed_StaysInMyClubs_AfterAnotherRegionsClubsDownload()
        {
            var s = Run(Club, "menu favorite", "dialog OK", "back", "menu home", "item left_drawer 5", "tap 6", "menu home", "item left_drawer 4");
            s = _phone.Run(_data, "menu home", "item left_drawer 1").ToArray();

            Assert.Equal(new[] { "[flFlagImage] FrameLayout ImageView asturias [tvClubName] TextView \"Real Avilés Costa\"" }, Rows(s[2]));
        }

        // Job 17: the Equipo tab (name, category and flag; the category opens its screen), Calendario, Clasificación with the team's row highlighted;
        // with the service down a followed team's category opens nothing
        [Fact]
        public void Team_ShowsInfoFixturesAndStandings_AndOpensItsCategory()
        {
            var s = Run(Team, "tab 1", "item list 0", "tab 2", "tab 0", "tap tvCategoryName", "back", "menu m_refresh");

            Assert.StartsWith("> item svCarrusel 3\n=== TeamActivity \"Real Avilés Costa\"", s[8]);
            Assert.Contains("[tabs] PagerSlidingTabStrip: [0 Equipo] | 1 Calendario | 2 Clasificacion", s[8]);
            Assert.Contains("[tvName] TextView \"Real Avilés Costa\"", s[8]);
            Assert.Contains("[flCategoryFlag] FrameLayout\n    ImageView clubZone\n  [tvCategoryName] TextView \"Segunda División B G1\"", s[8]);
            var fixtures = Rows(s[9]);
            Assert.Equal(8, fixtures.Length);
            Assert.All(new[] { 0, 2, 4, 6 }, i => Assert.StartsWith("[headerText] TextView \"", fixtures[i]));
            Assert.Contains("[local] TextView \"Real Avilés Costa\" [middleLayout] LinearLayout [hour] TextView \"2 - 1\"", fixtures[1]);
            Assert.StartsWith("> item list 0\n=== TeamActivity", s[10]); // slip S19: a date header is no match
            Assert.StartsWith("[txtPos] TextView \"1\" bg PromAsc1 [imgEscudo] ImageView [txtEquipo] TextView \"Real Avilés Costa\" bg PrimaryLight", Rows(s[11])[1]);
            Assert.DoesNotContain("PrimaryLight", Rows(s[11])[2]);
            Assert.StartsWith("> tap tvCategoryName\n=== CategoryActivity \"Segunda División B G1\"", s[13]);
            Assert.StartsWith("> tap tvCategoryName\n=== TeamActivity \"Real Avilés Costa\"", _phone.RunAt(Phone.NoService, _data, "menu home", "item left_drawer 2", "item list 0", "tap tvCategoryName").Last());
        }

        // Job 18: the star follows and unfollows a team opened from a club, at the service and in drawer entry 2 (slip S11)
        [Fact]
        public void Team_Star_FollowsThenUnfollows_InMyTeams()
        {
            var s = Run(Team, "menu m_refresh", "back", "back", "menu home", "item left_drawer 2", "menu home", "item left_drawer 4", "item list 3", "tab 1", "item svCarrusel 3",
                "menu m_refresh", "back", "back", "menu home", "item left_drawer 2");

            Assert.Contains("[m_refresh] \"Favorito\" star_nofill", s[8]);
            Assert.Contains("[m_refresh] \"Favorito\" star_fill", s[9]);
            Assert.Equal(new[] { "[country_flag] FrameLayout ImageView clubZone [txtName] TextView \"Real Avilés Costa\" [txtCategory] TextView \"Segunda División B G1\"" }, Rows(s[13]));
            Assert.Contains("star_fill", s[18]);
            Assert.Contains("star_nofill", s[19]);
            Assert.Contains("(empty) \"Aún no tienes equipos favoritos.", s[23]);
            Assert.Single(_phone.Requests(Fav("FavTeam", 111, 0)));
            Assert.Single(_phone.Requests(Fav("FavTeam", 111, 0).Replace("Add", "Remove")));
        }
    }
}
