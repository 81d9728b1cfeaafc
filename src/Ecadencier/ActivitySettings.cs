/*
 * An Android settings screen that opens the sub-settings screens, shows the version and serial
 * number, and activates the full version from a numeric code. The demo flag, serial number and
 * SQLite connections are static state on Program and Parametry, shared with the rest of the app.
 * OnCreate fills the header once. OnResume re-reads the device serial while still in demo mode,
 * because the activation button stays hidden until a serial is known. ImportDanych replaces local
 * database files with copies from the external folder, reopens the matching connections, and
 * reports what it loaded in one toast.
 */
using System;
using System.IO;
using System.Data;
using System.Text;

using Android.App;
using Android.OS;
using Android.Database.Sqlite;
using Android.Database;
using Android.Net;
using Android.Widget;
using Android.Content;
using Ecadencier.Klasy;
using Android.Content.PM;
using Ecadencier.Activities;
using Android.Views;
using Ecadencier.Activities.Settings;
using Android.Views.InputMethods;

using Newtonsoft.Json;
using System.Net.Http;
using Android.Content.Res;
using System.Net.NetworkInformation;
using Android.Runtime;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using Jalvezo;
using PriceChecker;
using Mono.Data.Sqlite;

namespace Ecadencier
{
	/// <summary>
	/// The screen is locked to landscape whatever the device is doing.
	/// </summary>
	[Activity(Label = "ActivitySettings", ScreenOrientation = ScreenOrientation.Landscape)]
	public class ActivitySettings : Activity
	{
		Button btsettingsPrinter;
		Button btAktywacja;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The ET40 model gets its own layout. Both layouts must define every id looked up
			// below, or FindViewById returns null and the Click wiring throws.
			if(Program.Model=="ET40") {
				SetContentView(Resource.Layout.activity_settings0);
			}
			else {
				SetContentView(Resource.Layout.activity_settings);
			}


            FindViewById<Button>(Resource.Id.btsettingsPrinter).Click += bt_settingsPrinter_Click;
            FindViewById<Button>(Resource.Id.settingsOgolne).Click += settingsOgolne_Click;
            FindViewById<Button>(Resource.Id.settingsInformacje).Click += settingsInformacje_Click;
            FindViewById<Button>(Resource.Id.settingsSlowniki).Click += settingsSlowniki_Click;
            FindViewById<Button>(Resource.Id.settingsTowary).Click += settingsTowary_Click;
            FindViewById<Button>(Resource.Id.settingsDokumenty).Click += settingsDokumenty_Click;
            FindViewById<Button>(Resource.Id.settingsInne).Click += settingsInne_Click;

			btAktywacja = FindViewById<Button>(Resource.Id.btActivate);


			// The header reads, for example, "Wersja: 1.2 (Demo)\nSN: 123". It is rebuilt in the
			// same format after activation and in OnResume.
			FindViewById<TextView>(Resource.Id.tvPodstawowa).Text = "Wersja: " + Program.Wersja + (Program.Demo ? " (Demo)" : "") + "\nSN: " + Program.SerialNumber;

			// In demo mode the button is shown only once a serial number is known. Otherwise
			// Program.Demo is false in the else branch, so the button is always hidden.
			if (Program.Demo) {
				btAktywacja.Visibility = Program.SerialNumber==""? ViewStates.Invisible :
				ViewStates.Visible;
			}
			else {
				btAktywacja.Visibility = Program.Demo? ViewStates.Visible : ViewStates.Invisible;
			}
			btAktywacja.Click += BtAktywacja_Click;
		}

		
		void settingsInne_Click(object sender, EventArgs e)
		{
			var activity2 = new Intent(this, typeof(Activities.Settings.ActivitySettingsInne));
			// Every settings screen is started with the same "id" extra.
			activity2.PutExtra("id", "232323");
			StartActivity(activity2);
		}

		private void BtAktywacja_Click(object sender, EventArgs e)
		{
			InputBox imb = new InputBox(this, "Wpisz kod aktywacyjny", "",false,true);
			imb.NumericOnly = true;
			imb.ZeZnakiem = false;
			var d=imb.ShowDialog();
			if (d != Klasy.MessageBox.DialogResult.OK) return;
			// The code is stored before it is checked. A true demo result from CheckDemoOnlyByCode
			// counts as a rejected code.
			Parametry.KodLicencji = imb.textBox1.Text;
			Program.Demo = new Common().CheckDemoOnlyByCode(Parametry.KodLicencji);
			FindViewById<TextView>(Resource.Id.tvPodstawowa).Text = "Wersja: " + Program.Wersja + (Program.Demo ? " (Demo)" : "") + "\nSN: " + Program.SerialNumber;
			btAktywacja.Visibility = Program.Demo? ViewStates.Visible : ViewStates.Invisible;
			// The parameters are saved before the branch, so even a rejected code is persisted.
			Parametry.SaveParameters();
			if(Program.Demo) {
				Android.Widget.Toast.MakeText(BaseContext, "Nieprawidłowy kod aktywacyjny", Android.Widget.ToastLength.Long).Show();
				
			}
			else {
				// The old 'Demo' row is deleted before the insert, so only one row with that name
				// remains. In this branch intvalue is always 0, and datevalue is today's date.
				using(Mono.Data.Sqlite.SqliteCommand sqlite_cmde = Program.SqlConnTowary.CreateCommand()) {
					try {
						sqlite_cmde.CommandText = "DELETE FROM parametry WHERE nazwa='Demo'";
						sqlite_cmde.ExecuteNonQuery();
						sqlite_cmde.CommandText = "INSERT INTO parametry (nazwa,datevalue,stringvalue,intvalue,decimalvalue) VALUES(@nazwa,date('now'),'',@intvalue,0)";
						sqlite_cmde.Parameters.AddWithValue("@nazwa", "Demo");
						sqlite_cmde.Parameters.AddWithValue("@intvalue", Program.Demo ? 1 : 0);
						sqlite_cmde.ExecuteNonQuery();
						sqlite_cmde.Dispose();

					}
					catch {

					}
					// The toast is shown whether or not the SQL statements succeeded, because the
					// catch block is empty.
					Android.Widget.Toast.MakeText(BaseContext, "Aktywowano pełną wersję aplikacji", Android.Widget.ToastLength.Long).Show();
				}
			}
		}

		void settingsOgolne_Click(object sender, EventArgs e)
		{

			var activity2 = new Intent(this, typeof(ActivitySettingsOgolne));
			activity2.PutExtra("id", "232323");
			StartActivity(activity2);
		}

		void bt_settingsPrinter_Click(object sender, EventArgs e)
		{

			var activity2 = new Intent(this, typeof(ActivitySettingsPrinter));
			activity2.PutExtra("id", "232323");
			StartActivity(activity2);
		}
		void settingsInformacje_Click(object sender, EventArgs e)
		{
			var activity2 = new Intent(this, typeof(ActivitySettingsInformacje));
			activity2.PutExtra("id", "232323");
			StartActivity(activity2);
		}
		void settingsSlowniki_Click(object sender, EventArgs e)
		{
			var activity2 = new Intent(this, typeof(ActivitySettingsSlowniki));
			activity2.PutExtra("id", "232323");
			StartActivity(activity2);
		}
		void settingsTowary_Click(object sender, EventArgs e)
		{
			var activity2 = new Intent(this, typeof(ActivitySettingsTowary));
			activity2.PutExtra("id", "232323");
			StartActivity(activity2);
		}

		private void settingsDokumenty_Click(object sender, EventArgs e)
		{
			var activity2 = new Intent(this, typeof(ActivitySettingsDokumenty));
			activity2.PutExtra("id", "232323");
			StartActivity(activity2);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();

		}
		protected override void OnRestart()
		{
			base.OnRestart();

		}
		/// <summary>
		/// The serial is looked up only while in demo mode, because a licensed install does not
		/// need the activation button.
		/// </summary>
		protected override void OnResume()
		{
			if(Program.Demo) {
				var serial="";
				try {
					String uriString = "content://oem_info/oem.zebra.secure/build_serial";
					// A query on this content provider URI returns the device's build serial. On
					// any exception the serial stays "" and the button is hidden.
					Android.Database.ICursor cursor = (Android.Database.ICursor)Application.ContentResolver.Query(Android.Net.Uri.Parse(uriString), null, null, null, null);
					if(cursor != null) {
						if(cursor.Count >= 1) {
							bool cur = cursor.MoveToNext();
							while(cur != false) {
								if(cursor.GetColumnNames().Length > 0) {
									// Every column of every row overwrites serial, so the last
									// column of the last row wins. For example, with one row
									// holding two columns, the second column's value is kept.
									for(int i = 0; i < cursor.GetColumnNames().Length; i++) {
										serial = cursor.GetString(i);
									}
								}
								cur = cursor.MoveToNext();
							}
						}

					}
				}
				catch {

				}
				Program.SerialNumber = serial;
				FindViewById<TextView>(Resource.Id.tvPodstawowa).Text = "Wersja: " + Program.Wersja + (Program.Demo ? " (Demo)" : "") + "\nSN: " + Program.SerialNumber;
				btAktywacja.Visibility = Program.Demo ? ViewStates.Visible : ViewStates.Invisible;
				// This branch always runs, because the outer if already requires demo mode. The
				// button is therefore visible exactly when the serial is not empty.
				if (Program.Demo) {
					btAktywacja.Visibility = Program.SerialNumber == "" ? ViewStates.Invisible : ViewStates.Visible;
				}
				else {
					btAktywacja.Visibility = Program.Demo ? ViewStates.Visible : ViewStates.Invisible;
				}

			}
			base.OnResume();
		}

		protected override void OnPause()
		{

			base.OnPause();
		}
		protected override void OnStart()
		{
			base.OnStart();

		}
		public override void OnBackPressed()
		{
			base.OnBackPressed();
			// Finish is called explicitly after the default back handling.
			this.Finish();
		}
		/// <summary>
		/// Each file is imported in its own try block, so a failure on one leaves the others to
		/// run. Each success appends one line to napis.
		/// </summary>
		void ImportDanych()
		{
			string napis = "";
			try {
				if (File.Exists(Path.Combine(Program.ApplicationPathExternal, "ecadencier.db"))) {
					// The open connection is closed and disposed before the file under it is
					// deleted and replaced.
					Program.SqlConnTowary.Close();
					Program.SqlConnTowary.Dispose();

					File.Delete(Path.Combine(Program.ApplicationPath, "ecadencier.db"));
					File.Move(Path.Combine(Program.ApplicationPathExternal, "ecadencier.db"), Path.Combine(Program.ApplicationPath, "ecadencier.db"));

					Program.SqlConnTowary = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(Program.ApplicationPath, Program.SQLLITEFile) + ";");
					Program.SqlConnTowary.Open();
					Mono.Data.Sqlite.SqliteCommand sqlCmd = new SqliteCommand("", Program.SqlConnTowary);
					sqlCmd.CommandText = "SELECT datevalue FROM parametry WHERE nazwa='DataAktualizacji'";
					try {
						// If the value cannot be read or converted, LastUpdate keeps its previous
						// value.
						Parametry.LastUpdate = Convert.ToDateTime(sqlCmd.ExecuteScalar());
					}
					catch {

					}
					sqlCmd.CommandText = "SELECT datevalue FROM parametry WHERE nazwa='DataAktualizacjiDzienneZmianyCen'";
					try {
						Parametry.LastUpdateMZ = Convert.ToDateTime(sqlCmd.ExecuteScalar());
					}
					catch {
						// Unlike LastUpdate, a failed read resets LastUpdateMZ to the minimum
						// date.
						Parametry.LastUpdateMZ = DateTime.Parse("0001-01-01");
					}

					sqlCmd.CommandText = "SELECT intvalue FROM parametry WHERE nazwa='JestInwentaryzacja'";
					try {
						// A stored 1 sets the flag. Any other value, or a failed read, falls back
						// to the SqlFx check.
						Program.JestInwentaryzacja = Convert.ToInt32(sqlCmd.ExecuteScalar()) == 1;
						if(!Program.JestInwentaryzacja)
						{
							Program.JestInwentaryzacja = new SqlFx().SprawdzCzyJestInwentaryzacja;
						}
					}
					catch {
						Program.JestInwentaryzacja = new SqlFx().SprawdzCzyJestInwentaryzacja;
					}

					sqlCmd.Dispose();
					Common c = new Common();
					// UpdateDatabaseTowary runs on the freshly opened connection.
					c.UpdateDatabaseTowary();
					napis = napis + "Pobrano towary: " + new SqlFx().ItemsCount.ToString() + "\n";
					try {
						// The flag is set only when the first itm8 value is greater than 0. If the
						// query fails, the flag is left unchanged.
						Program.IstniejaKodyDostaw = new JalvezoSQLite().GetInt("SELECT itm8 FROM kodydostaw LIMIT 1", Program.SqlConnTowary) > 0;
					}
					catch {

					}
				}



			}
			catch { };
			try {
				if (File.Exists(Path.Combine(Program.ApplicationPathExternal, "weeks_kolektor.db"))) {
					Program.SqlConnOkresyTygodniowe.Close();
					Program.SqlConnOkresyTygodniowe.Dispose();

					File.Delete(Path.Combine(Program.ApplicationPath, "weeks_kolektor.db"));
					File.Move(Path.Combine(Program.ApplicationPathExternal, "weeks_kolektor.db"), Path.Combine(Program.ApplicationPath, "weeks_kolektor.db"));

					Program.SqlConnOkresyTygodniowe = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(Program.ApplicationPath, "weeks_kolektor.db") + "; ");
					Program.SqlConnOkresyTygodniowe.Open();
					napis = napis + "Pobrano okresy tygodniowe" + "\n";
				}
			}
			catch (Exception) {
			}
			try {
				// This file is not kept open. Its rows are read into memory, and then they are
				// written into the "dodatkowe" table on SqlConnZamowienia inside one transaction.
				if (File.Exists(Path.Combine(Program.ApplicationPathExternal, "imp_maxminout.db"))) {
					File.Delete(Path.Combine(Program.ApplicationPath, "imp_maxminout.db"));
					File.Move(Path.Combine(Program.ApplicationPathExternal, "imp_maxminout.db"), Path.Combine(Program.ApplicationPath, "imp_maxminout.db"));

					Mono.Data.Sqlite.SqliteConnection sqlDods=null;

					sqlDods = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(Program.ApplicationPath, "imp_maxminout.db") + ";");
					sqlDods.Open();
					DataTable dtDodatkowe = new JalvezoSQLite().FillDataTableSQL(new SqliteCommand("SELECT * FROM dodatkowe", sqlDods));
					sqlDods.Close();
					sqlDods.Dispose();
					Mono.Data.Sqlite.SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
					cmd.CommandText = "BEGIN";
					try {
						cmd.ExecuteNonQuery();
					}
					catch {

					}
					// Existing rows are removed only when the import has rows, so an empty file
					// keeps the current quantities.
					if (dtDodatkowe.Rows.Count > 0) {
						// usuwanie
						(new SqlFx()).UsunDodatkoweWszystkie();
					}
					// dodawanie
					try {
					foreach (DataRow r in dtDodatkowe.Rows)
					{
						cmd.CommandText = "INSERT INTO dodatkowe (ean,ilosc_min,ilosc_max,ilosc_opt,opis,kolor,nazwa) VALUES (@ean,@ilosc_min,@ilosc_max,@ilosc_opt,@opis,@kolor,@nazwa)";
						ClassItem ti = new ClassItem();
						ti.EAN = r["ean"].ToString();
						ti.IlosciOpis = r["opis"].ToString();
						ti.IloscMax = Convert.ToDecimal(r["ilosc_max"]);
						ti.IloscMin = Convert.ToDecimal(r["ilosc_min"]);
						ti.IloscOpt = Convert.ToDecimal(r["ilosc_opt"]);
						ti.Kolor = Convert.ToInt32(r["kolor"]);
						ti.Nazwa = r["nazwa"].ToString();
						string eanI = ti.EAN;
						try {
							// A numeric EAN is normalised by parsing it, so "0590123" is stored as
							// "590123". A value that does not parse is kept as it is.
							eanI = long.Parse(eanI).ToString();
						}
						catch {

						}

						cmd.Parameters.Clear();
						cmd.Parameters.AddWithValue("@ean",eanI);
						cmd.Parameters.AddWithValue("@ilosc_min", ti.IloscMin);
						cmd.Parameters.AddWithValue("@ilosc_max", ti.IloscMax);
						cmd.Parameters.AddWithValue("@ilosc_opt", ti.IloscOpt);
						cmd.Parameters.AddWithValue("@opis", ti.IlosciOpis);
						cmd.Parameters.AddWithValue("@kolor", ti.Kolor);
						// Every U+0080 character is stripped from the name before it is stored.
						cmd.Parameters.AddWithValue("@nazwa", ti.Nazwa.Replace('\x0080'.ToString(), ""));
						try {
							cmd.ExecuteNonQuery();
						}
						catch {
							// If the insert throws for any reason, the same parameters are reused
							// in an UPDATE keyed by ean. If the UPDATE also throws, control
							// reaches the catch that rolls back.
							cmd.CommandText = "Update dodatkowe SET ilosc_min=@ilosc_min,ilosc_max=@ilosc_max,ilosc_opt=@ilosc_opt,opis=@opis,kolor=@kolor,nazwa=@nazwa WHERE ean=@ean";
							cmd.ExecuteNonQuery();
						}
					}
					}
					catch {
						// a row that can't be taken: the previous quantities stay
						cmd.CommandText = "ROLLBACK";
						cmd.ExecuteNonQuery();
						// The rethrow is caught by the outer catch, so nothing is reported for
						// this file.
						throw;
					}

					// The commit is reached only when every row was inserted or updated.
					cmd.CommandText = "COMMIT";
					try {
						cmd.ExecuteNonQuery();
					}
					catch {

					}
					cmd.Dispose();
					try {
						if (sqlDods != null) {
							sqlDods.Close();
							sqlDods.Dispose();
						}
					}
					catch {
					}
					napis = napis + "Pobrano ilosci Min-Max-Opt" + "\n";
				}
			}
			catch {
			}

			try {
				// This follows the same close, replace and reopen order as the other database
				// files.
				if (File.Exists(Path.Combine(Program.ApplicationPathExternal, "hprice.db"))) {
					Program.SqlConnHPrice.Close();
					Program.SqlConnHPrice.Dispose();

					File.Delete(Path.Combine(Program.ApplicationPath, "hprice.db"));
					File.Move(Path.Combine(Program.ApplicationPathExternal, "hprice.db"), Path.Combine(Program.ApplicationPath, "hprice.db"));

					Program.SqlConnHPrice = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(Program.ApplicationPath, "hprice.db") + "; ");
					Program.SqlConnHPrice.Open();
					napis = napis + "Pobrano historię dostaw" + "\n";
				}
			}
			catch {
			}

			if (napis != "") {
				// The trailing "\n" is removed. For example, "Pobrano historię dostaw\n" becomes
				// "Pobrano historię dostaw".
				napis = napis.Substring(0, napis.Length - 1);
				Parametry.SaveParameters();
				// The toast is posted through RunOnUiThread, so it is shown on the UI thread
				// whichever thread runs this method.
				RunOnUiThread(() =>
				{
					Android.Widget.Toast.MakeText(BaseContext, napis, Android.Widget.ToastLength.Long).Show();
				});
			}
		}

	}
}
