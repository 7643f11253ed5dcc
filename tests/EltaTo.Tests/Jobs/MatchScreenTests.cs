using System.Linq;
using Xunit;
using static EltaTo.Tests.Jobs.Phone;

namespace EltaTo.Tests.Jobs
{
    /// <summary>Jobs 19-22 (notes/jobs-and-gaps.md): the match screen, opened from a category's Calendario tab, run on the
    /// device. Calendar rows of "Segunda División B G1": 1 = 101 finished, 8 = 106 today 20:30, 10 = 107 and 11 = 108 next week.
    /// Each test writes to matches no other test writes to, as the service keeps its state for the whole collection; the porra
    /// goes to "Primera Nacional Femenina G1" (same rows), whose ranking no other test reads.</summary>
    [Collection(PhoneCollection.Name)]
    public class MatchScreenTests
    {
        static readonly string[] Category = { "menu home", "item left_drawer 3", "item list 1" };
        static readonly string[] Later = Cmds(Phone.Later, Category);
        const string Redirect = "web https://www.facebook.com/connect/login_success.html#access_token=TEST-ACCESS-TOKEN&expires_in=5183999";

        readonly Phone _phone;
        readonly string _data;

        public MatchScreenTests(Phone phone)
        {
            _phone = phone;
            _data = phone.NewData();
        }

        static string[] SignedUp(string user, string category = "item list 1") => Cmds(Intro, "tap tvLoginEmailLogin", "type Username " + user, "type Email " + user + "@example.com",
            "type Password secreto", "type Passwordagain secreto", "check checkBoxTerms", "tap LoginBtn", "menu home", "item left_drawer 3", category);

        string Sent(string script, int match) => "/" + script + ".php?registrationId=" + Phone.RegistrationId(_data) + "&&partido=" + match + "&&";

        // Job 19: teams, score or time and date, category, previous position and goals; a vote shows the percentages and locks;
        // the category name opens that category, starred when followed
        [Fact]
        public void MatchInfo_ShowsTheMatch_AndAVoteShowsPercentagesThenLocks()
        {
            var s = _phone.Run(_data, Cmds(Later, "menu action_fav", "item list 1", "back", "item list 10", "tap RLVictoria", "tap RLEmpate",
                "tap TvCategoryName", "back"));

            Assert.StartsWith("> item list 1\n=== MatchActivity \"\" bar bannerMatchResult", s[^7]);
            Assert.Contains("[TvNameLocal] TextView \"Real Avilés Costa\"\n    [TvScore] TextView \"2 - 1\"\n    [TvMinute] TextView \"Finalizado\"", s[^7]);
            Assert.DoesNotContain("RLPronostico", s[^7]);
            Assert.Contains("[TvNameCategory] TextView \"Segunda División B G1\"", s[^5]);
            Assert.Contains("[TvNameLocal] TextView \"CD Xixón Atlético\"\n    [TvScore] TextView \"17:00\"\n    [TvMinute] TextView \"LUNES ", s[^5]);
            Assert.Contains("[TvPosLocal] TextView \"3º\"\n  [TvGFLocal] TextView \"GF: 3\"\n  [TvGCLocal] TextView \"GC: 4\"\n  [TvPosVisitante] TextView \"1º\"", s[^5]);
            Assert.Contains("[TvPronVictoria] TextView \"\"", s[^5]);
            Assert.Contains("[TvPronVictoria] TextView \"100 %\"", s[^4]);
            Assert.Contains("[TvPronEmpate] TextView \"0 %\"", s[^3]);
            Assert.StartsWith("> tap TvCategoryName\n=== CategoryActivity \"Segunda División B G1\" bar cajonz\nmenu: home, [action_fav] \"Favorito\" ic_action_be_fav", s[^2]);
            Assert.Contains("[visitante] TextView \"CD Mariña\"", s[^2]);
            Assert.StartsWith("> back\n=== MatchActivity", s[^1]);
            Assert.Single(_phone.Requests(Sent("appAddPronostico", 107)));
        }

        // Rule: the 1/X/2 vote and the porra close on the match's day (here 20:30 today, not started), on both tabs
        [Fact]
        public void Prediction_ForAMatchDatedToday_IsClosed()
        {
            var s = _phone.Run(_data, Cmds(Later, "item list 8", "tab 2", "tap RLVictoria"));

            Assert.Contains("[TvScore] TextView \"20:30\"", s[^3]);
            Assert.DoesNotContain("RLPronostico", s[^3]);
            Assert.Contains("[LLTardePorra] LinearLayout\n    [IvEscudoLocal2] ImageView\n    TextView \"Fuera de plazo\"", s[^2]);
            Assert.Contains("[TvPronVictoria] TextView \"\"", s[^1]);
            Assert.Empty(_phone.Requests(Sent("appAddPronostico", 106), 0));
        }

        // Job 20: a signed-in user sends a score guess and sees it placed, also when coming back; a past match is too late
        [Fact]
        public void Porra_SendsAGuess_AndShowsItPlaced_AndIsTooLateForAPastMatch()
        {
            var s = _phone.Run(_data, Cmds(SignedUp("porrista", "item list 3"), "item list 11", "tab 2", "pick NPLocal 2", "pick NPVisitante 1", "tap LLSendPorra",
                "back", "item list 11", "tab 2", "back", "item list 1", "tab 2"));

            Assert.Contains("[LLPonPorra] LinearLayout\n    [IvEscudoLocal1] ImageView\n    [NPLocal] NumberPicker 2\n    [NPVisitante] NumberPicker 1", s[^8]);
            Assert.Contains("[LLSendPorra] LinearLayout\n    TextView \"Enviar porra\"", s[^8]);
            var placed = "[LLPuestaPorra] LinearLayout\n    [IvEscudoLocal] ImageView\n    [TvResPuestoLocal] TextView \"2\"\n    [TvResPuestoVisitante] TextView \"1\"";
            Assert.Contains(placed, s[^7]);
            Assert.Contains(placed, s[^4]);
            Assert.Single(_phone.Requests(Sent("appAddPorra", 208) + "pr=0&&porralocal=2&&porravisitante=1"));
            Assert.Contains("TextView \"Fuera de plazo\"", s[^1]);
            Assert.DoesNotContain("NPLocal", s[^1]);
        }

        // Job 20 signed out (neither an e-mail username nor a Facebook name): Login instead of Send, opening the login screen
        [Fact]
        public void Porra_SignedOut_OffersLogin()
        {
            var s = _phone.Run(_data, Cmds(Later, "item list 11", "tab 2", "tap LLLoginPorra", "back"));

            Assert.Contains("[LLLoginPorra] LinearLayout\n    TextView \"Inicia sesión para jugar\"", s[^3]);
            Assert.DoesNotContain("LLSendPorra", s[^3]);
            Assert.StartsWith("> tap LLLoginPorra\n=== LoginActivity", s[^2]);
            Assert.StartsWith("> back\n=== MatchActivity", s[^1]);
        }

        // Job 21: signed out, the login bar; signed in, a message posted shows (also after a team screen changed the
        // calendar, which stopped the app), and a second one within the minute gets the wait message
        [Fact]
        public void Muro_SignedInPostsOnce_ThenWaits_AndSignedOutShowsTheLoginBar()
        {
            var signedOut = _phone.Run(_phone.NewData(), Cmds(Later, "item list 10", "tab 1")).Last();
            var s = _phone.Run(_data, Cmds(SignedUp("comentarista"), "tab 1", "item list 2", "back", "tab 0", "item list 10", "tab 1",
                "type ETChat Hola equipo", "tap IVSendChat", "type ETChat Otra vez", "tap IVSendChat"));

            Assert.Contains("[mainFrameLayout] FrameLayout\n    [TVLogin] TextView \"Inicia sesión para comentar\"", signedOut);
            Assert.Contains("[ETChat] EditText \"\"\n    [IVSendChat] ImageView", s[^5]);
            Assert.Contains("[TVYouUsername] TextView \"Tú\" [TVFromMsg] TextView \"Hola equipo\"", s[^3]);
            Assert.Contains("[ETChat] EditText \"\"", s[^3]);
            Assert.Contains("[ETChat] EditText \"Otra vez\"", s[^1]);
            Assert.DoesNotContain("Otra vez\" [", s[^1]);
            Assert.EndsWith("toast: Debe esperar 1 minuto para volver a enviar un mensaje", s[^1].TrimEnd());
        }

        // Issue 7: after a Facebook sign-in the wall offers its write bar, and others see the message under that name
        [Fact]
        public void Muro_AfterFacebookSignIn_PostsUnderTheFacebookName()
        {
            var s = _phone.Run(_data, Cmds(Intro, "tap btnLoginFBLogin", Redirect).Concat(Category)
                .Concat(new[] { "item list 11", "tab 1", "type ETChat Vamos Miño", "tap IVSendChat" }).ToArray());
            var other = _phone.Run(_phone.NewData(), Cmds(Later, "item list 11", "tab 1")).Last();

            Assert.Contains("[ETChat] EditText \"\"\n    [IVSendChat] ImageView", s[^3]);
            Assert.Contains("[TVYouUsername] TextView \"Tú\" [TVFromMsg] TextView \"Vamos Miño\"", s[^1]);
            Assert.Contains("[TVFromUsername] TextView \"Prueba Facebook\" [TVFromMsg] TextView \"Vamos Miño\"", other);
        }

        // Job 22: the standings, a team's calendar (a date header opens nothing, a row opens that match), and back to the
        // first match, which is current again (its tabs showed the other match's teams and its wall posted there)
        [Fact]
        public void StandingsAndCalendars_OpenAnotherMatch_AndBackReturnsToTheFirst()
        {
            var s = _phone.Run(_data, Cmds(Later, "item list 10", "tab 3", "tab 4", "item list 0", "item list 3", "back", "tab 0", "tab 5", "item list 5"));

            Assert.Contains("#1 [txtPos] TextView \"1\" bg PromAsc1 [imgEscudo] ImageView [txtEquipo] TextView \"Real Avilés Costa\"", s[^8]);
            Assert.StartsWith("> item list 0\n=== MatchActivity", s[^6]);
            Assert.Contains("[4 Calendario Local]", s[^6]);
            Assert.Contains("#3 [matchJor] TextView \"Jornada 2\" [nextmatchEscLocal] ImageView [nextmatchLocal] TextView \"Racing Miño\"", s[^6]);
            Assert.Contains("[TvNameLocal] TextView \"Racing Miño\"\n    [TvScore] TextView \"2 - 2\"", s[^5]);
            Assert.Contains("[TvNameLocal] TextView \"CD Xixón Atlético\"\n    [TvScore] TextView \"17:00\"", s[^3]);
            Assert.Contains("[TvNameLocal] TextView \"Real Avilés Costa\"\n    [TvScore] TextView \"1 - 0\"\n    [TvMinute] TextView \"En juego\"", s[^1]);
        }
    }
}
