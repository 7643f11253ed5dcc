// Stands in for the Facebook SDK (Facebook.FacebookClient, FacebookOAuthResult) and Facebook's graph service: one test account, named below, signs in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Facebook
{
	public class FacebookClient
	{
		/// <summary>The one account Facebook knows here: the sign-in page's redirect gives this token.</summary>
		public const string TestAccessToken = "TEST-ACCESS-TOKEN";
		public const string TestUserId = "100000000000001";
		public const string TestUserName = "Prueba Facebook";

		public FacebookClient () { }
		public FacebookClient (string accessToken) { AccessToken = accessToken; }

		public string AccessToken { get; }

		/// <summary>The sign-in page, with the parameters in its query.</summary>
		public Uri GetLoginUrl (object parameters) =>
			new Uri ("https://www.facebook.com/dialog/oauth?" + string.Join ("&", ((IDictionary<string, object>)parameters).Select (p => p.Key + "=" + Uri.EscapeDataString (Convert.ToString (p.Value)))));

		/// <summary>True when the address answers a sign-in: it carries "access_token" or "error" in its fragment or query.</summary>
		public bool TryParseOAuthCallbackUrl (Uri url, out FacebookOAuthResult facebookOAuthResult)
		{
			var values = (url.Query.TrimStart ('?') + "&" + url.Fragment.TrimStart ('#')).Split ('&', StringSplitOptions.RemoveEmptyEntries)
				.Select (p => p.Split ('=', 2)).ToDictionary (p => p [0], p => p.Length > 1 ? Uri.UnescapeDataString (p [1]) : "");
			facebookOAuthResult = values.ContainsKey ("access_token") || values.ContainsKey ("error") ? new FacebookOAuthResult (values) : null;
			return facebookOAuthResult != null;
		}

		/// <summary>The graph object at path: only "me" (or the test user's id) with the test account's token.</summary>
		public Task<object> GetTaskAsync (string path)
		{
			if (AccessToken != TestAccessToken)
				return Task.FromException<object> (new InvalidOperationException ("Invalid OAuth access token."));
			if (path != "me" && path != TestUserId)
				return Task.FromException<object> (new InvalidOperationException ("Unknown path: " + path));
			return Task.FromResult<object> (new Dictionary<string, object> { { "id", TestUserId }, { "name", TestUserName } });
		}

		/// <summary>What graph.facebook.com serves to Java.Net.URL: the test user's picture (empty) with the test token.</summary>
		internal static Stream OpenGraph (Uri url)
		{
			if (url.AbsolutePath != "/" + TestUserId + "/picture" || !url.Query.Contains ("access_token=" + TestAccessToken))
				throw new IOException ("graph.facebook.com: " + url.AbsolutePath);
			return new MemoryStream ();
		}
	}

	public class FacebookOAuthResult
	{
		internal FacebookOAuthResult (IDictionary<string, string> values)
		{
			AccessToken = values.TryGetValue ("access_token", out var token) ? token : null;
			IsSuccess = !values.ContainsKey ("error");
		}

		public string AccessToken { get; }
		public bool IsSuccess { get; }
	}
}
