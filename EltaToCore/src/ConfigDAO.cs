/*
 * Static helpers that read and write the single Config row. Most setters load the first row,
 * create one through CreateFirst if none exists, change one field and call Update.
 * SaveFacebookInfo and SaveUserEmailInfo do not create a row; they expect one to exist already.
 */
using System;
using Newtonsoft.Json;
using System.Linq;

namespace EltaTo.Core
{
	public static class ConfigDAO
	{
		public static Config FirstOrDefault(){
			// The identity Select only builds the query; it runs when FirstOrDefault is called,
			// which returns null on an empty table.
			var list = DatabaseConnector.Instance.GetConnection().Table<Config>().Select(c => c);
			return list.FirstOrDefault ();
		}

		public static Config CreateFirst(){
			DeleteAll ();
			CreateFirst (new Config ());
			// Re-reads the row, so the returned object is the one stored in the table, with Id 1.
			return FirstOrDefault ();
		}

		public static void CreateFirst(Config config){
			DeleteAll ();
			// Because the table is cleared and the Id is fixed at 1, the table holds at most one
			// row afterwards.
			config.Id = 1;
			DatabaseConnector.Instance.GetConnection ().InsertOrReplace (config);
			DatabaseConnector.Instance.GetConnection ().Commit ();
		}

		public static void DeleteAll(){
			DatabaseConnector.Instance.GetConnection ().DeleteAll<Config> ();
			DatabaseConnector.Instance.GetConnection ().Commit ();
		}

		public static void SaveComunidadPr(int ComunidadPr){

			Config config = FirstOrDefault ();

			if (config == null) {
				// A freshly created row has default values in every other field, for example
				// IntroShown false and no RegistrationID.
				config = CreateFirst ();
			}

			config.CurrentComunidadPr = ComunidadPr;
			DatabaseConnector.Instance.GetConnection ().Update (config);
		}


		public static void SaveRegistrationId(string registrationId){
			Config config = FirstOrDefault ();

			if (config == null) {
				config = CreateFirst ();
			}

			config.RegistrationID = registrationId;
			DatabaseConnector.Instance.GetConnection ().Update (config);
		}

		public static void SetIntroShown(bool value){
			Config config = FirstOrDefault ();

			if (config == null) {
				config = CreateFirst ();
			}

			config.IntroShown = value;
			DatabaseConnector.Instance.GetConnection ().Update (config);
		}

		public static void SaveLaterClicked(){
			Config config = FirstOrDefault ();

			if (config == null) {
				config = CreateFirst ();
			}

			// Only LaterClicked3 is set. LoginManager treats it as one of the conditions for being
			// logged in.
			config.LaterClicked3 = true;
			DatabaseConnector.Instance.GetConnection ().Update (config);
		}

		public static void SaveFacebookInfo(string profileName, string profilePictureUrl){
			Config config = FirstOrDefault ();
			config.FacebookProfileName = profileName;
			config.FacebookProfilePictureUrl = profilePictureUrl;
			DatabaseConnector.Instance.GetConnection ().Update (config);
		}

		public static void SaveUserEmailInfo(string profileName, string email, string password){
			Config config = FirstOrDefault ();
			config.Username = profileName;
			config.UserEmail = email;
			// Only a salted PBKDF2 hash of the password is kept, as "salt:hash" in Base64.
			var salt = System.Security.Cryptography.RandomNumberGenerator.GetBytes (16);
			config.UserPassword = Convert.ToBase64String (salt) + ":" + Convert.ToBase64String (System.Security.Cryptography.Rfc2898DeriveBytes.Pbkdf2 (password ?? "", salt, 100000, System.Security.Cryptography.HashAlgorithmName.SHA256, 32));
			DatabaseConnector.Instance.GetConnection ().Update (config);
		}

		public static void UpdateTimestamp(){

			Config config = FirstOrDefault ();

			if (config != null) {
				// Uses the private GetTimestamp extension below, so the value is local time as
				// text. Without an existing row, nothing is stored.
				var dateTimeStr = DateTime.Now.GetTimestamp ();
				config.RefreshTimestamp = dateTimeStr;
				DatabaseConnector.Instance.GetConnection ().Update (config);
			}

		}

		public static void UpdateSendChatTimestamp(){

			Config config = FirstOrDefault ();

			if (config != null) {
				// DateTime.Now is local time, not UTC.
				config.LastChatTimestamp = DateTime.Now;
				DatabaseConnector.Instance.GetConnection ().Update (config);
			}

		}

		/// <summary>
		/// The extension method is private, so only ConfigDAO can use it. The zero-padded
		/// year-first format with a 24-hour clock sorts in the same order as the times it
		/// represents.
		/// </summary>
		static string GetTimestamp(this DateTime value)
		{
			return value.ToString("yyyy-MM-dd HH:mm:ss");
		}

	}
}
