/*
 * Offers three ways past the login screen: Facebook sign-in through FBWebViewAuthActivity started
 * for a result, email sign-in in LoginEmailActivity, or skipping for later. When the auth activity
 * returns Ok, the access token and user id are read from its extras, the "me" profile is fetched
 * with FacebookClient, the profile picture URL is opened, and the name and picture URL are saved
 * through LoginManager before MainActivity starts. A cancel or a failed profile request shows an
 * alert instead. Each exit starts its next activity with a cleared task, so the login screen does
 * not stay on the back stack.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid {
    [Activity(Label = "EltaTo", Icon = "@drawable/icon", Theme = "@style/Theme.EltaTo.SplashScreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LoginActivity : Activity {
        /// <summary>
        /// Both constants go to the auth activity as the extras "AppId" and "ExtendedPermissions";
        /// the permissions are one comma-separated string.
        /// </summary>
        private const string AppId = "YOUR_FACEBOOK_APP_ID";
        private const string ExtendedPermissions = "user_about_me,read_stream,publish_stream";
        /// <summary>
        /// fb and accessToken are assigned only when the auth activity returns Result.Ok, and the
        /// continuation below reads accessToken.
        /// </summary>
        private Facebook.FacebookClient fb;
        private string accessToken;

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.login);
            Button fbLoginButton = FindViewById<Button>(Resource.Id.btnLoginFBLogin);
            fbLoginButton.Click += delegate {
                var auth = new Intent(this, typeof(FBWebViewAuthActivity));
                auth.PutExtra("AppId", AppId);
                auth.PutExtra("ExtendedPermissions", ExtendedPermissions);
                // Request code 0 is never checked in OnActivityResult, so only the result code
                // decides what happens.
                this.StartActivityForResult(auth, 0);
            };
            TextView emailLoginText = FindViewById<TextView>(Resource.Id.tvLoginEmailLogin);
            emailLoginText.Click += delegate {
                StartLoginEmailActivity();
            };
            TextView laterText = FindViewById<TextView>(Resource.Id.tvLoginLaterLogin);
            laterText.Click += delegate {
                LoginManager.Instance.SaveLaterClicked();
                StartNextActivity();
            };
        }

        private void StartNextActivity() {
            Intent i = new Intent(this, typeof(MainActivity));
            // NewTask with ClearTask makes MainActivity the root of a fresh task, so pressing back
            // there does not return to this screen.
            i.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            this.StartActivity(i);
        }
        
        private void StartLoginEmailActivity() {
            Intent i = new Intent(this, typeof(LoginEmailActivity));
            i.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            this.StartActivity(i);
        }
        
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            switch (resultCode) {
            case Result.Ok:
                // The keys "AccessToken", "UserId" and "Exception" have to match the extras the
                // auth activity puts into its result.
                this.accessToken = data.GetStringExtra("AccessToken");
                string userId = data.GetStringExtra("UserId");
                string error = data.GetStringExtra("Exception");
                this.fb = new Facebook.FacebookClient(this.accessToken);
                // ContinueWith runs this without a UI scheduler, so the profile read and the
                // picture stream open off the UI thread; the alert is posted back to it.
                this.fb.GetTaskAsync("me").ContinueWith(delegate(System.Threading.Tasks.Task<object> t) {
                    if (!t.IsFaulted) {
                        IDictionary<string, object> result = (IDictionary<string, object>)t.Result;
                        // The same URL string, with the user id and token in it, is what
                        // SaveFacebookLogin stores.
                        string url = string.Format("https://graph.facebook.com/{0}/picture?type={1}&access_token={2}", userId, "square", this.accessToken);
                        using (var picture = new Java.Net.URL(url).OpenStream()) BitmapFactory.DecodeStream(picture);
                        string name = (string)result["name"];
                        LoginManager.Instance.SaveFacebookLogin(name, url);
                        this.StartNextActivity();
                    } else
                        this.RunOnUiThread(() => this.Alert("Failed to Log In", "Reason: " + (error ?? t.Exception.GetBaseException().Message), false, delegate(Result res) {
                        }));
                });
                break;
            // Result codes other than Ok and Canceled fall through the switch with nothing shown.
            case Result.Canceled:
                this.Alert("Failed to Log In", "User Cancelled", false, delegate(Result res) {
                });
                break;
            }
        }
        
        /// <summary>
        /// The Ok button always calls back with Result.Ok, and a Cancel button calling back with
        /// Result.Canceled is added only when CancelButton is true; the dialog uses this activity
        /// as its context.
        /// </summary>
        public void Alert(string title, string message, bool CancelButton, Action<Result> callback) {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetPositiveButton("Ok", delegate(object sender, DialogClickEventArgs e) {
                callback.Invoke(Result.Ok);
            });
            if (CancelButton) {
                alert.SetNegativeButton("Cancel", delegate(object sender, DialogClickEventArgs e) {
                    callback.Invoke(Result.Canceled);
                });
            }
            alert.Show();
        }
    }
    
}
