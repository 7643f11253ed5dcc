/*
 * Drives the category screen on a device through the shared Phone fixture: each test takes a fresh
 * data folder, runs a command script that starts with the Later steps, and checks the returned
 * screen texts and the requests the service logged. Rows splits one screen text into its list
 * rows. The failed-download fact also writes to the app's database file with sqlite-net between
 * two runs on the same folder.
 */
using System.Linq;
using Xunit;
using static EltaTo.Tests.Jobs.Phone;

namespace EltaTo.Tests.Jobs
{
    /// <summary>Jobs 13-14 (notes/jobs-and-gaps.md): the category screen, opened from the main screen, run on the device.</summary>
    [Collection(PhoneCollection.Name)]
    public class CategoryScreenTests
    {
        /// <summary>
        /// Opens the home menu, drawer entry 3 and list entry 1, reaching the category whose Title
        /// the tests check.
        /// </summary>
        static readonly string[] OpenFirst = Later.Concat(new[] { "menu home", "item left_drawer 3", "item list 1" }).ToArray();
        const string Title = "=== CategoryActivity \"Segunda División B G1\"";

        readonly Phone _phone;
        readonly string _data;

        public CategoryScreenTests(Phone phone)
        {
            _phone = phone;
            // A new folder per test instance keeps one fact's stored data from reaching the next.
            _data = phone.NewData();
        }

        // Job 13: title, the four tabs, the fixtures scrolled to Contador
        [Fact]
        public void Category_ShowsFixturesTeamsStandingsAndPorra_InItsFourTabs()
        {
            // TakeLast(4) keeps the screens for opening the category and the three tab taps, so
            // s[0] shows the fixtures tab and s[1] to s[3] the other tabs in order.
            var s = _phone.Run(_data, OpenFirst.Concat(new[] { "tab 1", "tab 2", "tab 3" }).ToArray()).TakeLast(4).ToArray();

            Assert.Contains(Title, s[0]);
            Assert.Contains("[tabs] PagerSlidingTabStrip: [0 Calendario] | 1 Equipos | 2 Clasificación | 3 Porra", s[0]);
            Assert.Contains("[list] ListView (at #6)", s[0]);
            var fixtures = Rows(s[0]);
            // Twelve rows form four groups, each a header at 0, 3, 6 or 9 followed by two rows.
            Assert.Equal(12, fixtures.Length);
            Assert.All(new[] { 0, 3, 6, 9 }, i => Assert.StartsWith("[headerText] TextView \"", fixtures[i]));
            Assert.Contains("[local] TextView \"Real Avilés Costa\" [middleLayout] LinearLayout [hour] TextView \"2 - 1\" [estado] TextView \"Finalizado\"", fixtures[1]);
            Assert.Contains("[hour] TextView \"20:30\"", fixtures[8]);
            Assert.Contains("[num_comments] TextView \"1\"", fixtures[7]);

            Assert.Contains("[1 Equipos]", s[1]);
            // Split('"')[1] takes the first quoted text of each row, the team name.
            Assert.Equal(new[] { "CD Mariña", "CD Xixón Atlético", "Racing Miño", "Real Avilés Costa" }, Rows(s[1]).Select(r => r.Split('"')[1]));

            Assert.Contains("[2 Clasificación]", s[2]);
            var table = Rows(s[2]);
            // Of the five rows, each one checked, 1, 3 and 4, holds the position equal to its
            // index.
            Assert.Equal(5, table.Length);
            Assert.StartsWith("[txtPos] TextView \"1\" bg PromAsc1 [imgEscudo] ImageView [txtEquipo] TextView \"Real Avilés Costa\" [txtPuntos] TextView \"6\"", table[1]);
            Assert.StartsWith("[txtPos] TextView \"3\" [imgEscudo] ImageView [txtEquipo] TextView \"CD Xixón Atlético\"", table[3]);
            Assert.StartsWith("[txtPos] TextView \"4\" bg Baja", table[4]);

            Assert.Contains("[3 Porra]", s[3]);
            Assert.Equal(new[] { "[TvName] TextView \"AnaLlanes\" [TvPorraPtsYour] TextView \"3\"", "[TvName] TextView \"BertoXixon\" [TvPorraPtsYour] TextView \"1\"" }, Rows(s[3]));
        }

        // Job 13, the failed download: a followed category the service no longer knows
        [Fact]
        public void Category_TheServiceDoesNotKnow_ToastsAndCloses()
        {
            _phone.Run(_data, Later);
            // The row goes straight into the database the first run created, with Favourite set;
            // Group is quoted because GROUP is an SQL keyword.
            using (var db = new global::SQLite.SQLiteConnection(System.IO.Path.Combine(_data, "sqliteftk.db")))
                db.Execute("insert into Category (CategoriaId, Name, Categ, \"Group\", Orden, ComunidadId, Favourite) values (999, 'Liga Fantasma', 'LF', 'Regional', 9, 1, 1)");

            // The second run reuses the folder, so the app starts from that row; opening it must
            // end back on MainActivity with the toast.
            var screen = _phone.Run(_data, "item list 0").Last();

            Assert.StartsWith("> item list 0\n=== MainActivity", screen);
            Assert.Contains("toast: Categoría no disponible", screen);
        }

        // Job 14: the star follows and unfollows, at the service and in drawer entry 0
        [Fact]
        public void Category_Star_FollowsThenUnfollows_InMyCategories()
        {
            var s = _phone.Run(_data, OpenFirst.Concat(new[] { "menu action_fav", "back", "menu home", "item left_drawer 0", "item list 0", "menu action_fav", "back" }).ToArray());
            // The registration id read from the data folder is the one the requests below must
            // carry.
            var id = Phone.RegistrationId(_data);

            Assert.Contains("[action_fav] \"Favorito\" ic_action_be_unfav", s[7]);
            Assert.Contains("[action_fav] \"Favorito\" ic_action_be_fav", s[8]);
            Assert.Contains("[tvText] TextView \"Segunda División B G1\" [ivFav] ImageView (selected)", s[9]);
            Assert.Equal(new[] { "[flCategoryFlag] FrameLayout ImageView clubZone [tvCategoryName] TextView \"Segunda División B G1\"" }, Rows(s[11]));
            Assert.Contains(Title, s[12]);
            Assert.Contains("ic_action_be_fav", s[12]);
            Assert.Contains("ic_action_be_unfav", s[13]);
            Assert.Contains("(empty) \"Aún no tienes categorías favoritas.", s[14]);
            // Assert.Single requires exactly one follow and one unfollow request for category 1
            // with pr 0.
            Assert.Single(_phone.Requests("/appAddFavCategory.php?registrationId=" + id + "&&categoria=1&&pr=0"));
            Assert.Single(_phone.Requests("/appRemoveFavCategory.php?registrationId=" + id + "&&categoria=1&&pr=0"));
        }

        // Jobs 13-14 from a club (slip S7: no extras, so no title and the star acted on category 0)
        [Fact]
        public void Category_OpenedFromAClub_HasItsTitle_AndItsStarFollowsIt()
        {
            // This time the category is reached from a club: drawer entry 4, its first list entry,
            // tab 1, then tap 11.
            var s = _phone.Run(_data, Later.Concat(new[] { "menu home", "item left_drawer 3", "menu home", "item left_drawer 4", "item list 0", "tab 1", "tap 11", "menu action_fav", "back", "back", "menu home", "item left_drawer 0" }).ToArray());

            Assert.StartsWith("> tap 11\n=== CategoryActivity \"Tercera División G2\"", s[11]);
            // The last screen is drawer entry 0, which must list only that category, shown with
            // the asturias flag.
            Assert.Equal(new[] { "[flCategoryFlag] FrameLayout ImageView asturias [tvCategoryName] TextView \"Tercera División G2\"" }, Rows(s.Last()));
        }
    }
}
