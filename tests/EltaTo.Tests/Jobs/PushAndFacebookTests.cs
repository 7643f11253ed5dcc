using System;
using System.Linq;
using Xunit;
using static EltaTo.Tests.Jobs.Phone;

namespace EltaTo.Tests.Jobs
{
    /// <summary>Jobs 23 (push) and 3 (Facebook sign-in) (notes/jobs-and-gaps.md), run on the device.</summary>
    [Collection(PhoneCollection.Name)]
    public class PushAndFacebookTests
    {
        const string Redirect = "web https://www.facebook.com/connect/login_success.html#access_token=";

        readonly Phone _phone;
        readonly string _data;

        public PushAndFacebookTests(Phone phone)
        {
            _phone = phone;
            _data = phone.NewData();
        }

        // Job 23: a push about the category on screen leaves it there; its notification opens the app
        [Fact]
        public void Push_ShowsANotification_ThatOpensTheApp()
        {
            var s = _phone.Run(_data, Cmds(Later, "menu home", "item left_drawer 3", "item list 1",
                "push title=Gol message=Final:_2-1 categoria=1 pr=0", "back", "notification"));

            Assert.StartsWith("> push", s[^3]);
            Assert.Contains("=== CategoryActivity \"Segunda División B G1\"", s[^3]);
            Assert.DoesNotContain("toast:", s[^3]);
            Assert.EndsWith("notification: Gol: Final:_2-1", s[^3].TrimEnd());
            Assert.StartsWith("> notification\n=== MainActivity", s[^1]);
            Assert.DoesNotContain("notification:", s[^1]);
        }

        // Job 3: the sign-in page, its redirect with the token, the name at the service, the main screen
        [Fact]
        public void FacebookSignIn_TellsTheServiceTheName_AndOpensTheMainScreen()
        {
            var s = _phone.Run(_data, Cmds(Intro, "tap btnLoginFBLogin", Redirect + "TEST-ACCESS-TOKEN&expires_in=5183999"));

            Assert.Contains("=== FBWebViewAuthActivity", s[^2]);
            Assert.Contains("WebView https://www.facebook.com/dialog/oauth?client_id=YOUR_FACEBOOK_APP_ID&", s[^2]);
            Assert.StartsWith("> web", s[^1]);
            Assert.Contains("=== MainActivity", s[^1]);
            Assert.Single(_phone.Requests("/appNewUserDetails.php?registrationId=" + Phone.RegistrationId(_data) + "&&userName=Prueba%20Facebook&&"));
            Assert.StartsWith("=== MainActivity", _phone.Run(_data).Single());
        }

        // Job 3: back on the page, or a token Facebook did not issue, shows the failure alert
        [Fact]
        public void FacebookSignIn_CancelledOrFailed_ShowsTheFailureAlert()
        {
            var s = _phone.Run(_data, Cmds(Intro, "tap btnLoginFBLogin", "back", "dialog Ok", "tap btnLoginFBLogin", Redirect + "FORGED"));

            Assert.Contains("=== LoginActivity", s[^4]);
            Assert.Contains("dialog \"Failed to Log In\": User Cancelled", s[^4]);
            Assert.Contains("=== LoginActivity", s[^1]);
            Assert.Contains("dialog \"Failed to Log In\": Reason: Invalid OAuth access token.", s[^1]);
            Assert.Empty(_phone.Requests("/appNewUserDetails.php?registrationId=" + Phone.RegistrationId(_data), 0));
        }
    }
}
