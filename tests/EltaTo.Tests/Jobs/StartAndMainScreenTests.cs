/*
 * Drives start-up, sign-up and the main screen's drawer on the device through the shared Phone
 * fixture, one assertion group per test. Each test runs Phone.Run on its own data folder, so
 * repeated runs on that folder act as relaunches of one install, while the service and its request
 * log are shared by the whole collection. Screens come back in command order, starting with the
 * launch screen, so screen i is the one printed after command i. Service calls are checked through
 * Requests, keyed by this folder's registration id so other tests' calls never match.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static EltaTo.Tests.Jobs.Phone;

namespace EltaTo.Tests.Jobs
{
    /// <summary>Jobs 1-12 (notes/jobs-and-gaps.md): start-up, sign-up and the main screen's drawer, run on the device.</summary>
    [Collection(PhoneCollection.Name)]
    public class StartAndMainScreenTests
    {
        readonly Phone _phone;
        readonly string _data;

        public StartAndMainScreenTests(Phone phone)
        {
            _phone = phone;
            // A fresh folder per test instance means every test starts as a first install.
            _data = phone.NewData();
        }

        /// <summary>
        /// The drawer always has to be opened with "menu home" before an entry can be picked.
        /// </summary>
        static string[] Drawer(int entry) => new[] { "menu home", "item left_drawer " + entry };

        // Job 1
        [Fact]
        public void FirstLaunch_RegistersWithGcmAtTheService_ThenShowsTheIntro()
        {
            // With no commands the device prints only its launch screen before the appended quit,
            // so Single also checks that nothing else was shown.
            var screen = _phone.Run(_data).Single();

            Assert.StartsWith("=== IntroActivity", screen);
            Assert.Contains("[siguiente1] TextView \"Siguiente\"", screen);
            // The id is read back from the Config table of the folder's SQLite store, which proves
            // registration was stored locally.
            Assert.StartsWith("APA91b", Phone.RegistrationId(_data));
            // Single, not just non-empty: the first launch must register exactly once.
            Assert.Single(_phone.Requests("/appNewRegistrationId.php?registrationId=" + Phone.RegistrationId(_data)));
        }

        // Jobs 1, 2 and 5: each launch skips what was done before
        [Fact]
        public void LaterLaunches_SkipTheIntroSeenAndTheLoginPutOff_AndRegisterOnce()
        {
            // A launch that only quits, so the registration exists before the relaunches below.
            _phone.Run(_data, "quit");
            var id = Phone.RegistrationId(_data);

            // The intro was never finished, so it is shown again.
            Assert.StartsWith("=== IntroActivity", _phone.Run(_data).Single());
            Assert.Contains("=== LoginActivity", _phone.Run(_data, Intro).Last());
            // From here each launch starts where the previous run left off: login after the intro,
            // main after "later".
            Assert.StartsWith("=== LoginActivity", _phone.Run(_data).Single());
            Assert.Contains("=== MainActivity", _phone.Run(_data, "tap tvLoginLaterLogin").Last());
            Assert.StartsWith("=== MainActivity", _phone.Run(_data).Single());
            // Six launches on one folder keep the first id, and the service saw it once.
            Assert.Equal(id, Phone.RegistrationId(_data));
            Assert.Single(_phone.Requests("/appNewRegistrationId.php?registrationId=" + id));
        }

        // Job 2
        [Fact]
        public void Intro_ShowsThreePages_ThenTheLoginChoices()
        {
            // Unlike the test classes that skip it, screens[0] here is the launch screen, so
            // screens[3] follows "tap siguiente3".
            var screens = _phone.Run(_data, Intro);

            Assert.Contains("[siguiente1] TextView \"Siguiente\"", screens[0]);
            Assert.Contains("[siguiente2] TextView \"Siguiente\"", screens[1]);
            Assert.Contains("[siguiente3] TextView \"Empezar\"", screens[2]);
            Assert.DoesNotContain("siguiente1", screens[2]);
            Assert.StartsWith("> tap siguiente3\n=== LoginActivity", screens[3]);
            foreach (var choice in new[] { "[btnLoginFBLogin] Button \"Entrar con Facebook\"", "[tvLoginEmailLogin] TextView \"Registrarse con e-mail\"", "[tvLoginLaterLogin] TextView \"Más tarde\"" })
                Assert.Contains(choice, screens[3]);
        }

        // Job 4: the checks run in order and the first that fails is shown
        [Theory]
        [InlineData("pepe", "pepe123", "secreto", "secreto", true, "Email inválido")]
        [InlineData("pepe@example.com", "", "secreto", "secreto", true, "Es necesario rellenar todos los campos")]
        [InlineData("pepe@example.com", "pepe1", "secreto", "secreto", true, "El nombre de ususario es muy corto")]
        [InlineData("pepe@example.com", "pepe12", "secreto", "secreta", true, "Las contraseñas no coinciden")]
        [InlineData("pepe@example.com", "pepe12", "secreto", "secreto", false, "Es necesario aceptar las condiciones y términos de uso")]
        public void EmailSignUp_BadForm_ShowsTheFailedChecksMessage_AndStays(string email, string user, string password, string again, bool terms, string message)
        {
            var form = new[] { "tap tvLoginEmailLogin", "type Email " + email, "type Username " + user, "type Password " + password, "type Passwordagain " + again };
            // Cmds flattens the mix; the empty array adds nothing, so with terms false the box
            // stays unchecked.
            var screen = _phone.Run(_data, Cmds(Intro, form, terms ? new[] { "check checkBoxTerms" } : new string[0], "tap LoginBtn")).Last();

            // A failed check keeps the form open and the last screen still on the e-mail activity.
            Assert.StartsWith("> tap LoginBtn\n=== LoginEmailActivity", screen);
            Assert.Contains("[error] TextView \"" + message + "\"", screen);
        }

        // Job 4 (slip S2: the good form never moved on); the password goes in a POST body, and is kept only as a salted hash
        [Fact]
        public void EmailSignUp_GoodForm_SignsUpAtTheService_AndOpensTheMainScreen()
        {
            var screen = _phone.Run(_data, Cmds(Intro, "tap tvLoginEmailLogin", "type Username pepe12", "type Email pepe@example.com",
                "type Password secreto", "type Passwordagain secreto", "check checkBoxTerms", "tap LoginBtn")).Last();

            Assert.StartsWith("> tap LoginBtn\n=== MainActivity", screen);
            // The logged request line ends with the url-encoded e-mail (@ as %40), so no password
            // field follows the user name and e-mail in it.
            Assert.EndsWith("&&userName=pepe12&&email=pepe%40example.com", _phone.Requests("POST /appNewUserMailDetails.php?registrationId=" + Phone.RegistrationId(_data)).Single());
            using (var db = new global::SQLite.SQLiteConnection(System.IO.Path.Combine(_data, "sqliteftk.db")))
                Assert.Matches("^[A-Za-z0-9+/]{22}==:[A-Za-z0-9+/]{43}=$", db.ExecuteScalar<string>("select UserPassword from Config"));
            // A relaunch goes straight to the main screen, so the sign-up was stored.
            Assert.StartsWith("=== MainActivity", _phone.Run(_data).Single());
        }

        // Jobs 5-8: "later" opens the main screen on the favourite categories; the three favourite lists start empty
        [Fact]
        public void Later_OpensTheMainScreen_WithTheDrawer_AndEmptyFavouriteLists()
        {
            // Index map: 4 = main after "later", 5 = drawer open, 6 = entry 1, 8 = entry 2.
            var screens = _phone.Run(_data, Cmds(Later, Drawer(1), Drawer(2)));

            Assert.Contains("(empty) \"Aún no tienes categorías favoritas.", screens[4]);
            // Rows starting with "[" are dropped so only the plain text entries remain, then the
            // TextView prefix and quotes are stripped.
            Assert.Equal(new[] { "Mis categorías", "Mis clubes", "Mis equipos", "Categorías", "Clubes", "Elegir comunidad", "Contacto", "Compartir", "Valóranos" },
                Rows(screens[5]).Where(r => !r.StartsWith("[")).Select(r => r.Replace("TextView ", "").Trim('"')));
            Assert.Contains("(empty) \"Aún no tienes clubes favoritos.", screens[6]);
            // Picking an entry closes the drawer.
            Assert.DoesNotContain("[left_drawer]", screens[6]);
            Assert.Contains("(empty) \"Aún no tienes equipos favoritos.", screens[8]);
        }

        // Job 9: national then regional, a header before each group; from the service first, from the local store after
        [Fact]
        public void AllCategories_NationalThenRegional_WithGroupHeaders_FromTheLocalStoreOnceFetched()
        {
            var expected = new[] {
                "TableRow: [tvHour] TextView \"Nacional\"", "[tvText] TextView \"Segunda División B G1\" [ivFav] ImageView",
                "TableRow: [tvHour] TextView \"Femenino\"", "[tvText] TextView \"Primera Nacional Femenina G1\" [ivFav] ImageView",
                "TableRow: [tvHour] TextView \"Regional\"", "[tvText] TextView \"Tercera División G2\" [ivFav] ImageView",
                "[tvText] TextView \"Regional Preferente\" [ivFav] ImageView",
                "TableRow: [tvHour] TextView \"Juvenil\"", "[tvText] TextView \"Liga Nacional Juvenil G2\" [ivFav] ImageView" };

            // The first run fetches from the service.
            Assert.Equal(expected, Rows(_phone.Run(_data, Cmds(Later, Drawer(3))).Last()));
            // The same folder with no service must give identical rows, so they came from the
            // local store.
            Assert.Equal(expected, Rows(_phone.RunAt(Phone.NoService, _data, Drawer(3)).Last()));
        }

        // Job 10 (slip S9: back from another app the club list went blank)
        [Fact]
        public void Clubs_ListTheRegionsClubs_AndKeepThemAfterAnotherApp()
        {
            // Entry 7 opens another app; "back" returns to the club list, which must not be blank.
            var screens = _phone.Run(_data, Cmds(Later, Drawer(4), Drawer(7), "back"));
            var clubs = new[] { "Atlético Mieres", "CD Navia", "CD Xixón Atlético", "Real Avilés Costa", "SD Llanes", "UD Uviéu" }
                .Select(c => "[clubName] TextView \"" + c + "\" [fav] ImageView");

            // Screen 6 is the list right after drawer entry 4.
            Assert.Equal(clubs, Rows(screens[6]));
            Assert.Equal(clubs, Rows(screens.Last()));
        }

        // Job 11 and the region default: Asturias (pr 1, with the banner) until another region is chosen; with the service down,
        // a region never fetched shows the stored national categories
        [Fact]
        public void ChooseRegion_RecoloursTheBar_AndTheCategoriesAndClubsFollow()
        {
            var screens = _phone.Run(_data, Cmds(Later, Drawer(5), "tap 6", Drawer(4)));

            // Screen 4 is the main screen on the default region.
            Assert.Contains("=== MainActivity \"EltaTo\" bar ab_bg_1", screens[4]);
            Assert.Contains("AdView (banner", screens[4]);
            Assert.Contains("[6] TableRow: [ComunidadFlag] FrameLayout ImageView galicia [ComunidadName] TextView \"Galicia\"", screens[6]);
            // Counts the region rows in the chooser: eight.
            Assert.Equal(8, screens[6].Split('\n').Count(l => l.Contains("] TableRow: [ComunidadFlag]")));
            // Tapping row 6 recolours the bar and reloads the main screen.
            Assert.StartsWith("> tap 6\n=== MainActivity \"EltaTo\" bar ab_bg_8", screens[7]);
            Assert.Equal(new[] { "Segunda División B G1", "Primera Nacional Femenina G1", "Tercera División G1", "Liga Gallega Juvenil" },
                Rows(screens[7]).Where(r => r.StartsWith("[tvText]")).Select(r => r.Split('"')[1]));
            Assert.Equal(new[] { "CD Mariña", "CF Lugo Muralla", "Racing Miño", "SD Arousa Norte", "UD Ourense Centro" },
                Rows(screens.Last()).Select(r => r.Split('"')[1]));

            // A relaunch keeps the chosen region and shows no banner.
            var again = _phone.Run(_data).Single();
            Assert.StartsWith("=== MainActivity \"EltaTo\" bar ab_bg_8", again);
            Assert.DoesNotContain("AdView", again);

            // A second fresh folder fetches only the default region's categories while the service
            // is up.
            var offline = _phone.NewData();
            _phone.Run(offline, Cmds(Later, Drawer(3)));
            // Offline, choosing a region never fetched leaves just the two national categories
            // from the store.
            Assert.Equal(new[] { "Segunda División B G1", "Primera Nacional Femenina G1" },
                Rows(_phone.RunAt(Phone.NoService, offline, Cmds(Drawer(5), "tap 6")).Last()).Where(r => r.StartsWith("[tvText]")).Select(r => r.Split('"')[1]));
        }

        // Job 12 (slip S18: the same entry twice in a row did nothing the second time)
        [Fact]
        public void ContactShareAndStore_OpenTheOtherApps_EachTimeChosen()
        {
            // Entries 6, 6, 7, 8 with "back" between; index map: 6 and 9 = contact, 12 = share, 15
            // = store.
            var screens = _phone.Run(_data, Cmds(Later, Drawer(6), "back", Drawer(6), "back", Drawer(7), "back", Drawer(8)));
            var mail = "=== other app: chooser \"\" -> e-mail to contact@futbol-app.example";

            Assert.EndsWith(mail, screens[6]);
            Assert.StartsWith("> back\n=== MainActivity", screens[7]);
            // The same entry chosen a second time must open the mail chooser again.
            Assert.EndsWith(mail, screens[9]);
            Assert.Contains("=== other app: chooser \"choose one\" -> share text/plain subject \"EltaTo\" text \"\\nTodos los resultados", screens[12]);
            Assert.Contains("https://play.google.com/store/apps/details?id=com.eltato\"", screens[12]);
            Assert.EndsWith("=== other app: Play Store https://play.google.com/store/apps/details?id=com.eltato", screens.Last());
        }
    }
}
