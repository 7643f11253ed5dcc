using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Facebook;

namespace EltaTo.Droid
{
	/// <summary>
	/// Facebook's sign-in page in a WebView. Takes the extras "AppId" and "ExtendedPermissions";
	/// finishes with Ok and "AccessToken" and "UserId" once the page reaches the redirect carrying
	/// the token, and with Canceled on Back or when the redirect carries an error.
	/// </summary>
	[Activity (Label = "Facebook")]
	public class FBWebViewAuthActivity : Activity
	{
		/// <summary>
		/// Facebook's own landing page for clients without a web server; the token comes back in
		/// the fragment of this address.
		/// </summary>
		const string RedirectUri = "https://www.facebook.com/connect/login_success.html";

		bool answered;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Leaving before the redirect, with Back or otherwise, answers Canceled.
			SetResult (Result.Canceled);

			var parameters = new Dictionary<string, object> ();
			parameters ["client_id"] = Intent.GetStringExtra ("AppId");
			parameters ["redirect_uri"] = RedirectUri;
			parameters ["response_type"] = "token";
			parameters ["display"] = "touch";
			string permissions = Intent.GetStringExtra ("ExtendedPermissions");
			if (!string.IsNullOrEmpty (permissions))
				parameters ["scope"] = permissions;

			var webView = new WebView (this);
			webView.Settings.JavaScriptEnabled = true;
			webView.SetWebViewClient (new AuthWebViewClient (this));
			SetContentView (webView);
			webView.LoadUrl (new FacebookClient ().GetLoginUrl (parameters).AbsoluteUri);
		}

		/// <summary>
		/// Pages before the redirect (the form, its errors) are left to the user. The redirect
		/// carries no user id, so it is read from the profile ("me") the new token opens; if that
		/// read fails the answer is still Ok, with the reason in "Exception".
		/// </summary>
		void OnPageReached (string url)
		{
			FacebookOAuthResult result;
			if (answered || !new FacebookClient ().TryParseOAuthCallbackUrl (new Uri (url), out result))
				return;
			answered = true;
			if (!result.IsSuccess) {
				Finish ();
				return;
			}

			new FacebookClient (result.AccessToken).GetTaskAsync ("me").ContinueWith (t => RunOnUiThread (() => {
				var data = new Intent ();
				data.PutExtra ("AccessToken", result.AccessToken);
				if (t.IsFaulted)
					data.PutExtra ("Exception", t.Exception.GetBaseException ().Message);
				else
					data.PutExtra ("UserId", Convert.ToString (((IDictionary<string, object>)t.Result) ["id"]));
				SetResult (Result.Ok, data);
				Finish ();
			}));
		}

		class AuthWebViewClient : WebViewClient
		{
			readonly FBWebViewAuthActivity activity;

			public AuthWebViewClient (FBWebViewAuthActivity activity)
			{
				this.activity = activity;
			}

			public override void OnPageFinished (WebView view, string url)
			{
				base.OnPageFinished (view, url);
				activity.OnPageReached (url);
			}
		}
	}
}
