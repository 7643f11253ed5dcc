/*
 * Tracks whether the user has signed in and logged in, based on the stored Config row. The status
 * flags are computed once in the constructor of the singleton; the save methods later set
 * IsLoggedIn directly. Each save sends details to the server on a background task without waiting,
 * writes them through ConfigDAO, and refreshes the cached Config where it reloads it.
 */
using System;
using System.Threading.Tasks;
using System.Linq;

namespace EltaTo.Core
{
	public class LoginManager
	{
		private static readonly LoginManager _instance = new LoginManager();

		EventHandler _loginStarted = delegate {};
		EventHandler _loginSucceeded = delegate {};
		EventHandler _loggedOut = delegate {};

		private Config _config;

		public static LoginManager Instance
		{
			get { return _instance; }
		}

		public Config Config {
			get {
				if (_config == null) {
					// Loaded once and kept. Methods that write through ConfigDAO without reloading
					// leave this cached copy unchanged.
					_config = ConfigDAO.FirstOrDefault ();
				}
				return _config;
			}
		}

		public bool IsLoggedIn { get; private set;}
	
		public bool IsSignedIn { get; private set;}

		public bool IntroShown { get; private set;}

		public event EventHandler LoginStarted {
			add { _loginStarted += value; }
			remove { _loginStarted -= value; }
		}

		public event EventHandler LoginSucceeded {
			add { _loginSucceeded += value; }
			remove { _loginSucceeded -= value; }
		}

		public event EventHandler LoggedOut {
			add { _loggedOut += value; }
			remove { _loggedOut -= value; }
		}

		public LoginManager() {
			// Being signed in only means a Config row exists.
			IsSignedIn = Config != null;
			IntroShown = (Config != null) && Config.IntroShown;
			if (IsSignedIn) {
				// The user counts as logged in if a Username or FacebookProfileName is stored or
				// LaterClicked3 is true. Example: a row holding only a RegistrationID gives
				// IsSignedIn true and IsLoggedIn false.
				if (!(Config.Username == null && Config.FacebookProfileName == null && Config.LaterClicked3 == false)) {
					IsLoggedIn = true;
				} else {
					IsLoggedIn = false;
				}
			} else{
				IsLoggedIn = false;
			}
		}

		public void SetIntroShown(bool value){
			// Only the database is updated; the IntroShown property keeps the value read at
			// construction.
			ConfigDAO.SetIntroShown (value);
		}

		public void ResetSeason(){
			// The three tables are cleared on a worker task, and the method returns before the
			// clearing finishes.
			Task.Factory.StartNew (() => {
				CategoryDAO.DeleteAll ();
				ClubDAO.DeleteAll ();
				TeamDAO.DeleteAll ();
			});
		}

		public void SaveLaterClicked(){
			ConfigDAO.SaveLaterClicked ();
		}

		public void SaveRegistrationId(string registrationId){
			Task.Factory.StartNew (() => {
				UserRequest.Instance.SendRegistrationId (registrationId);
			});
			// _config is not reloaded here, so an already-loaded Config keeps its previous
			// RegistrationID.
			ConfigDAO.SaveRegistrationId (registrationId);
		}

		public void SaveFacebookLogin(string profileName, string profilePictureUrl){
			Task.Factory.StartNew (() => {
				UserRequest.Instance.SendUserDetails(profileName, profilePictureUrl);
			});
			ConfigDAO.SaveFacebookInfo (profileName, profilePictureUrl);
			// Reloaded so Config returns the values just saved.
			_config = ConfigDAO.FirstOrDefault ();
			// Set directly, without re-running the constructor's rule.
			IsLoggedIn = true;
		}

		public void SaveEmailLogin(string profileName, string email, string password){
			Task.Factory.StartNew (() => {
				UserRequest.Instance.SendUserEmailDetails (profileName, email, password);
			});
			ConfigDAO.SaveUserEmailInfo (profileName, email, password);
			_config = ConfigDAO.FirstOrDefault ();
			IsLoggedIn = true;
		}

		public void UpdateSendChatTimestamp(){
			ConfigDAO.UpdateSendChatTimestamp ();
			_config = ConfigDAO.FirstOrDefault();
		}

	}
}
