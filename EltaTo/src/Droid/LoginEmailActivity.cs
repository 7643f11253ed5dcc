/*
 * Collects a sign-up form and validates it in TryLogin. On success it saves the credentials
 * through LoginManager.SaveEmailLogin and opens MainActivity. Each failed check writes one message
 * into the error view and stops.
 */
using System.Net.Mail;

using EltaTo.Core;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EltaTo.Droid
{
	[Activity (Label = "EltaTo", Icon = "@drawable/icon", Theme = "@style/Theme.EltaTo.SplashScreen", ScreenOrientation = ScreenOrientation.Portrait)]			
	public class LoginEmailActivity : Activity
	{
		TextView error, btnLogin;

		EditText username, email, password, passwordagain;

		CheckBox checkbox;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView(Resource.Layout.LoginEmailActivity);

			// Objetos
			btnLogin = FindViewById<TextView>(Resource.Id.LoginBtn);
			error = FindViewById<TextView>(Resource.Id.error);
			username = FindViewById<EditText>(Resource.Id.Username);
			password = FindViewById<EditText>(Resource.Id.Password);
			passwordagain = FindViewById<EditText>(Resource.Id.Passwordagain);
			email = FindViewById<EditText>(Resource.Id.Email);
			checkbox = FindViewById<CheckBox>(Resource.Id.checkBoxTerms);

			// Botón de registro
			btnLogin.Click += (object sender, System.EventArgs e) => {TryLogin();};

		}

		/// <summary>
		/// Checks run in a fixed order and only the first failure is shown: email format, then
		/// empty fields, username length, password match and terms. An empty email therefore
		/// reports an invalid email rather than the empty-fields message, because MailAddress
		/// rejects an empty string first.
		/// </summary>
		void TryLogin()
		{
			// Comprobar email valido
			if(!CheckValidEmail())
			{		
				error.Text = "Email inválido";	

			} 
			// Comprobar que todos los campos los tiene rellenos
			else if(username.Text=="" || email.Text=="" || password.Text=="" || passwordagain.Text=="" )
			{	
				error.Text = "Es necesario rellenar todos los campos";		
			} 
			// Comprobar la longitud del username
			else if(username.Text.Length < 6)
			{
				// Length is counted in characters: a five-character name is rejected and six
				// passes.
				error.Text = "El nombre de ususario es muy corto";
			}
			// Comprobar que la contraseña es igual que la confirmación
			else if(!password.Text.Equals(passwordagain.Text))
			{	
				error.Text = "Las contraseñas no coinciden";
			}
			// Comprobar si ha marcado las condiciones de uso
			else if (!CheckTermsAccepted())
			{
				error.Text = "Es necesario aceptar las condiciones y términos de uso";
			}
			// Registrar usuario
			else
			{						
				LoginManager.Instance.SaveEmailLogin(username.Text, email.Text, password.Text);		
				StartNextActivity();
			}					
		}	

		/// <summary>
		/// MailAddress throws on text it cannot parse, and the catch turns that into false.
		/// Comparing Address with the raw text also rejects input that parses but carries more,
		/// such as a display name around the address, since Address holds only the inner part.
		/// </summary>
		bool CheckValidEmail()
		{
			try 
			{
				var addr = new System.Net.Mail.MailAddress(email.Text);
				return addr.Address == this.email.Text;
			}
			catch 
			{
				return false;
			}
		}

		bool CheckTermsAccepted()
		{
			return checkbox.Checked;			
		}

		void StartNextActivity()
		{
			// Lanzar la aplicación
			var intent = new Intent(this, typeof(MainActivity));
			// The flags are combined so the new activity starts in a new task and clears any
			// activities above it.
			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
			StartActivity(intent);
		}

		// Diálogo de alerta
		public void Alert(string title, string message, bool CancelButton, System.Action<Result> callback) 
		{
			var alert = new AlertDialog.Builder(this);
			
			alert.SetTitle(title);
			alert.SetMessage(message);
			
			// Ok always reports Result.Ok; the Cancel button, which reports Result.Canceled, is
			// added only when CancelButton is true.
			alert.SetPositiveButton ("Ok", (sender, e) => { callback(Result.Ok); });
			if(CancelButton)
				alert.SetNegativeButton ("Cancel", (sender, e) => { callback(Result.Canceled); });
			
			alert.Show();
		}
	}
}
