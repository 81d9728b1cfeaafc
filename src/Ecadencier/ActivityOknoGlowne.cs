/*
 * Runs the app's launcher screen. On creation it requests runtime permissions, reads a device
 * serial number from a content provider, loads or creates the parameters, records the Android
 * version in static state and in marker files, picks a layout and wires the menu buttons to child
 * screens. Child screens are started with request codes that OnActivityResult uses to decide what
 * to reload: 0 for settings, 1 for login, 2 for import and 99 for the price-check gate.
 * ImportDanych moves downloaded SQLite files from the external folder into the internal one and
 * reopens the shared connections held in Program. It runs at start when auto-import is on, and
 * from a 10-second timer while the device is charging and this screen is in front, which
 * NaWierzchu tracks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using Android;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Ecadencier.Activities;
using Ecadencier.Klasy;
using Mono.Data.Sqlite;
using Jalvezo;
using Newtonsoft.Json.Linq;
using OfficeOpenXml.ConditionalFormatting.Contracts;
using Org.Json;
using PriceChecker;
using static Android.Icu.Text.CaseMap;

namespace Ecadencier
{
    /// <summary>
    /// Launcher activity locked to portrait. OnDestroy kills the process, so each launch starts a
    /// fresh process and runs OnCreate's initialisation again.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityOknoGlowne : Activity
    {
        /// <summary>
        /// Views are looked up once in OnCreate. OnActivityResult later updates btStacjaPaliw,
        /// pictureBoxUser and labelUser, so these must be assigned before any child screen returns.
        /// </summary>
        ImageButton pictureBoxUser;
        Button btStacjaPaliw;
        TextView labelUser;
        Button btPromocjeWSystemie;
        Button btSprawdzanieCen;

        /// <summary>
        /// True while this screen is in front. OnResume sets it, and the buttons that open other
        /// screens clear it; the login screen does not. Timer_Elapsed2 checks it, so the periodic
        /// auto-import only swaps database files while the user is on this screen.
        /// </summary>
        bool NaWierzchu = true;
        /// <summary>
        /// Static handle to the current instance, assigned at the start of OnCreate. It is replaced
        /// whenever a new instance is created.
        /// </summary>
        internal static ActivityOknoGlowne OknoGlowne;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            OknoGlowne = this;
            BuildVersionCodes build = Build.VERSION.SdkInt;
            // Stays empty unless the provider query below returns data. An empty value is what
            // makes Timer_Elapsed query the provider again in demo mode.
            string serial_num = "";

            // Each permission request sits in its own try block, so a failure on one does not skip
            // the next. All requests share request code 1, the same code the login screen uses
            // with StartActivityForResult.
            try
            {
                if (CheckSelfPermission(Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                {
                    RequestPermissions(new string[] { Manifest.Permission.ReadExternalStorage }, 1);
                }
            }
            catch
            {

            }

            try
            {
                if (CheckSelfPermission(Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                {
                    RequestPermissions(new string[] { Manifest.Permission.WriteExternalStorage }, 1);
                }
            }
            catch
            {

            }

            try
            {
                if (CheckSelfPermission(Manifest.Permission.RequestInstallPackages) != Permission.Granted)
                {
                    RequestPermissions(new string[] { Manifest.Permission.RequestInstallPackages }, 1);
                }
            }
            catch
            {

            }


            // The serial provider is queried only from API level 29 (Android 10) on. The loop
            // walks every row and every column and keeps the last string read. With one row and
            // one column that single value is the serial; with several columns the last column
            // wins.
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                try
                {
                    string uri = @"content://oem_info/oem.zebra.secure/build_serial";
                    ICursor cursor = ApplicationContext.ContentResolver.Query(Android.Net.Uri.Parse(uri), null, null, null, null);
                    if (cursor != null)
                    {
                        if ((cursor.Count >= 1))
                        {
                            while (cursor.MoveToNext())
                            {
                                if (cursor.GetColumnNames().Length != 0)
                                {
                                    for (int i = 0; (i <= (cursor.GetColumnNames().Length - 1)); i++)
                                    {
                                        serial_num = cursor.GetString(i);
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
            }

            // Published to Program even when empty; Timer_Elapsed treats an empty value as not yet
            // read.
            Program.SerialNumber = serial_num;

            // Requests the provider read permission by its name string. The request is
            // asynchronous, so it does not affect the query already made above.
            if (CheckSelfPermission("com.zebra.provider.READ") != Permission.Granted)
            {
                RequestPermissions(new string[] { "com.zebra.provider.READ" }, 1);
            }
            // Queries the same URI a second time, outside any try block. Only its row count is
            // read, into a local.
            string URl1 = "content://oem_info/oem.zebra.secure/build_serial";
            ICursor cursor1 = ApplicationContext.ContentResolver.Query(Android.Net.Uri.Parse(URl1), null, null, null, null);

            if (cursor1 != null)
            {
                string cc = cursor1.Count.ToString();
            }
            // Parameters are loaded only when Program.Inicjalizacja is set. If LoadParameters
            // returns false or throws, SaveParameters writes the current values so a stored set
            // exists for the next start; a failure of that save is ignored. Program.Start runs
            // afterwards either way.
            if (Program.Inicjalizacja)
            {
                try
                {
                    if (!Parametry.LoadParameters())
                    {
                        Parametry.SaveParameters();
                    }
                }
                catch
                {
                    try
                    {
                        Parametry.SaveParameters();
                    }
                    catch
                    {

                    }
                }
                Program.Start();
            }

            // Each version branch records the major Android version in Program.AndroidWersja and
            // creates that version's marker file in the external folder. From Android 11 on, a
            // branch also deletes the lower-version markers. SDK levels without a branch, such as
            // 31, 32 or 35, leave AndroidWersja unchanged and touch no marker.
            if (Build.VERSION.SdkInt == BuildVersionCodes.Q)
            {
                Program.AndroidWersja = 10;
                try
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10")) == false)
                    {
                        File.Create(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10"));
                    }
                }
                catch
                {

                }
            }

            // API 30 (Android 11): removes the a10 marker before creating a11, so after an OS
            // upgrade only the current marker remains.
            if (Build.VERSION.SdkInt == BuildVersionCodes.R)
            {
                Program.AndroidWersja = 11;
                try// usuniete podczas update z 10 na 11
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10")) == true)
                    { File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10")); }
                }
                catch
                {

                }

                try
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a11")) == false)
                    {
                        File.Create(System.IO.Path.Combine(Program.ApplicationPathExternal, "a11"));
                    }
                }
                catch
                {

                }
            }


            // API 33 (Android 13): besides the markers, it requests the Bluetooth connect and scan
            // permissions, which are runtime permissions from API 31 on, plus InstallPackages.
            if (Build.VERSION.SdkInt == BuildVersionCodes.Tiramisu)
            {
                Program.AndroidWersja = 13;

                try // usuniete podczas update 
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10")) == true)
                    { File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10")); }
                }
                catch
                {

                }

                try // usuniete podczas update 
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a11")) == true)
                    { File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "a11")); }
                }
                catch
                {

                }


                try
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a13")) == false)
                    {
                        File.Create(System.IO.Path.Combine(Program.ApplicationPathExternal, "a13"));
                    }
                }
                catch
                {

                }

                try
                {
                    Permission BS = CheckSelfPermission(Manifest.Permission.BluetoothConnect);
                    if (CheckSelfPermission(Manifest.Permission.BluetoothConnect) != Permission.Granted)
                    {
                        RequestPermissions(new string[] { Manifest.Permission.BluetoothConnect }, 1);
                    }
                }
                catch
                {

                }

                try
                {
                    if (CheckSelfPermission(Manifest.Permission.BluetoothScan) != Permission.Granted)
                    {
                        RequestPermissions(new string[] { Manifest.Permission.BluetoothScan }, 1);
                    }
                }
                catch
                {

                }

                try
                {
                    if (CheckSelfPermission(Manifest.Permission.InstallPackages) != Permission.Granted)
                    {
                        RequestPermissions(new string[] { Manifest.Permission.InstallPackages }, 1);
                    }
                }
                catch
                {

                }



            }

            // API 34 (Android 14): same steps as the Android 13 branch. The marker is a14, and a13
            // is also removed.
            if (Build.VERSION.SdkInt == BuildVersionCodes.UpsideDownCake)
            {
                Program.AndroidWersja = 14;
                try // usuniete podczas update 
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10")) == true)
                    { File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "a10")); }
                }
                catch
                {

                }

                try // usuniete podczas update 
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a11")) == true)
                    { File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "a11")); }
                }
                catch
                {

                }

                try // usuniete podczas update 
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a13")) == true)
                    { File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "a13")); }
                }
                catch
                {

                }

                try
                {
                    if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "a14")) == false)
                    {
                        File.Create(System.IO.Path.Combine(Program.ApplicationPathExternal, "a14"));
                    }
                }
                catch
                {

                }

                try
                {
                    Permission BS = CheckSelfPermission(Manifest.Permission.BluetoothConnect);
                    if (CheckSelfPermission(Manifest.Permission.BluetoothConnect) != Permission.Granted)
                    {
                        RequestPermissions(new string[] { Manifest.Permission.BluetoothConnect }, 1);
                    }
                }
                catch
                {

                }

                try
                {
                    if (CheckSelfPermission(Manifest.Permission.BluetoothScan) != Permission.Granted)
                    {
                        RequestPermissions(new string[] { Manifest.Permission.BluetoothScan }, 1);
                    }
                }
                catch
                {

                }

                try
                {
                    if (CheckSelfPermission(Manifest.Permission.InstallPackages) != Permission.Granted)
                    {
                        RequestPermissions(new string[] { Manifest.Permission.InstallPackages }, 1);
                    }
                }
                catch
                {

                }
            }

            // One device model gets a separate layout. Both layouts must define every view id
            // looked up below, because a null result from FindViewById would make the following
            // calls throw.
            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.oknoglowne2);

            }
            else
            {
                SetContentView(Resource.Layout.oknoglowne);
            }
            // Menu buttons. Each Click handler opens its child screen, and all of them get the
            // same blue background drawable below.
            FindViewById(Resource.Id.ButtonSkanowanie).Click += ButtonSkanowanieClick;

            FindViewById(Resource.Id.ButtonImport).Click += ButtonImportClick;
            FindViewById(Resource.Id.ButtonEksport).Click += ButtonEksportClick;
            FindViewById(Resource.Id.buttonZamowienia).Click += ButtonZamowienia_Click;
            FindViewById(Resource.Id.buttonInwentura).Click += ButtonInwentura_Click;
            FindViewById(Resource.Id.buttonDetaliczne).Click += ButtonDetaliczne_Click;
            FindViewById(Resource.Id.ButtonSkanowanieHistoria).Click += ButtonSkanowanieHistoriaClick;

            FindViewById(Resource.Id.ButtonSkanowanie).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.ButtonImport).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.ButtonEksport).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.buttonZamowienia).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.buttonInwentura).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.buttonDetaliczne).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.ButtonSkanowanieHistoria).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.BtStacjaPaliw).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.BtPromocjeWSystemie).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);
            FindViewById(Resource.Id.btSprawdzanieCen).SetBackgroundResource(Resource.Drawable.gf_shapebuttonblue);

            // The promotions button is first shown or hidden from Program.PromocjeWSystemie. It is
            // set Invisible again further down, so on this screen it starts hidden.
            btPromocjeWSystemie = FindViewById<Button>(Resource.Id.BtPromocjeWSystemie);
            btPromocjeWSystemie.Visibility = (Program.PromocjeWSystemie) ? ViewStates.Visible : ViewStates.Invisible;

            // The logo is chosen from Parametry.Brico. WyswietlInfo repeats this choice, so a
            // change made in settings shows after returning.
            if (Parametry.Brico)
            {
                FindViewById<ImageView>(Resource.Id.imageViewOW).SetImageResource(Resource.Drawable.logobrico);
            }
            else
            {
                FindViewById<ImageView>(Resource.Id.imageViewOW).SetImageResource(Resource.Drawable.logoobiand);
            }
            FindViewById<Button>(Resource.Id.btSprawdzanieCen).Click += buttonSprawdzanieCen_Click;

            btStacjaPaliw = FindViewById<Button>(Resource.Id.BtStacjaPaliw);
            btStacjaPaliw.Click += BtStacjaPaliw_Click;
            btPromocjeWSystemie.Click += BtPromocjeWSystemie_Click;

            // The user picture shows whether login is enabled. Tapping it reopens the login screen
            // only when Parametry.UzyjLogowania is set.
            pictureBoxUser = FindViewById<ImageButton>(Resource.Id.imageButtonOW);
            labelUser = FindViewById<TextView>(Resource.Id.labelUserOW);
            labelUser.Text = "";
            if (Parametry.UzyjLogowania)
            {
                pictureBoxUser.SetImageResource(Resource.Drawable.userlog);
            }
            else
            {
                pictureBoxUser.SetImageResource(Resource.Drawable.user_nolog);
            }
            pictureBoxUser.Click += PictureBoxUser_Click;

            FindViewById(Resource.Id.BtSettings).Click += BtSettings_Click;
            FindViewById(Resource.Id.BtExit).Click += BtExit_Click;
            // The fuel-station button follows Parametry.StacjaPaliw. OnActivityResult re-applies
            // this after child screens, so a settings change shows on return.
            btStacjaPaliw.Visibility = (Parametry.StacjaPaliw) ? ViewStates.Visible : ViewStates.Invisible;
            btPromocjeWSystemie.Visibility = ViewStates.Invisible;

            

            // Start-up work off the UI thread: an automatic import, which can sleep for several
            // seconds while files settle, then the planogram and CADENCIER checks. ImportDanych
            // posts its label refresh and toast through RunOnUiThread, so they still reach the UI
            // thread when called from here.
            Task.Run(() =>
            {
            if (Parametry.AutoImportDanych)
            {
                ImportDanych();
            }
            try
            {
                Program.JestPlanogramSklepu = new Common().SprawdzCzyJestPlanogramSklepu();
            }
            catch { }

            try
            {
                Program.JestCADENCIER = new Common().SprawdzCzyJestCADENCIER();
            }
            catch { }
            });
            

            // With login enabled, the login screen opens at start. Its result comes back through
            // OnActivityResult under request code 1.
            if (Parametry.UzyjLogowania)
            {
                Task.Run(async () =>
                {
                    Logowanie();
                });
            }


            // OnCreate runs on the UI thread, so RunOnUiThread executes these actions at once.
            // Program.Demo is therefore already updated when it is tested below.
            RunOnUiThread(() => { Program.Demo = new Common().CheckDemo(); });
            RunOnUiThread(() => { WyswietlInfo(); });


            // In demo mode a one-shot timer starts a short series of serial-number and demo
            // re-checks; see Timer_Elapsed for how its interval steps.
            if (Program.Demo)
            {
                timer = new System.Timers.Timer();
                timer.Interval = 20000;
                timer.Elapsed += Timer_Elapsed;
                timer.Start();
            }


            // Created on every start. Every 10 seconds Timer_Elapsed2 decides whether to
            // auto-import. System.Timers.Timer raises Elapsed on a thread-pool thread, so the
            // sleeps inside ImportDanych do not block the UI.
            timer2 = new System.Timers.Timer();
            timer2.Interval = 10000;
            timer2.Elapsed += Timer_Elapsed2;
            timer2.Start();

            // Registering a null receiver for the battery-changed action returns the last sticky
            // battery intent without subscribing; the returned intent is not kept here.
            RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));

            // A printer counts as present whenever a Bluetooth printer name is set. The name is
            // not checked against paired devices here.
            if (Parametry.BTPrinterName != "")
            {
                Program.JestDrukarka = true;
            }
            else
            {
                Program.JestDrukarka = false;
            }
            // The price-check button is hidden in demo mode. Timer_Elapsed and OnActivityResult
            // re-apply this rule when Program.Demo changes.
            if (Program.Demo)
            {
                FindViewById<Button>(Resource.Id.btSprawdzanieCen).Visibility = ViewStates.Invisible;
            }
            else
            {
                FindViewById<Button>(Resource.Id.btSprawdzanieCen).Visibility = ViewStates.Visible;
            }
            // Presence flags for the product lists are cached in Program. ImportDanych recomputes
            // them after it replaces the goods database.
            Program.JestListaInterTanio = new Common().JestListaInterTanio();
            Program.JestListaNowosci = new Common().JestListaNowosci();
            Program.JestListaTop = new Common().JestListaTop();
            Program.JestListaCadencier = new Common().JestListaCadencier();
            Program.JestListaNajtanszywKategorii = new Common().JestListaNajtanszyWKategorii();
        }




        /// <summary>
        /// Opens ActivityFake with request code 99. Only an Ok result from it makes
        /// OnActivityResult open ActivitySprawdzanieCen, so that screen is reached only through
        /// this step.
        /// </summary>
        private void buttonSprawdzanieCen_Click(object sender, EventArgs e)
        {
            Intent activity = new Intent(this, typeof(ActivityFake));
            NaWierzchu = false;
            this.StartActivityForResult(activity, 99);
            
        }

        /// <summary>
        /// Request code 3 has no branch of its own in OnActivityResult, so on return only the
        /// common refresh at its end runs.
        /// </summary>
        private void BtPromocjeWSystemie_Click(object sender, EventArgs e)
        {
            NaWierzchu = false;
            Intent activity = new Intent(this, typeof(ActivityPromocjeWSystemie));
            this.StartActivityForResult(activity, 3);
        }
        /// <summary>
        /// timer is created only when demo mode was on in OnCreate; timer2 is created on every
        /// start.
        /// </summary>
        System.Timers.Timer timer;
        ClassBarcode skaner;
        System.Timers.Timer timer2;
        /// <summary>
        /// Demo re-check. It runs from timer on a thread-pool thread, and OnResume and
        /// OnActivityResult also call it directly with null arguments. It first stops the timer. If
        /// a serial number is already known it returns and the timer stays stopped; otherwise it
        /// reads the serial from the provider and reruns the demo check.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Enabled = false;
            string serial_num = "";
            if (Program.SerialNumber == "")
            {
                try
                {
                    string uri = @"content://oem_info/oem.zebra.secure/build_serial";
                    ICursor cursor = ApplicationContext.ContentResolver.Query(Android.Net.Uri.Parse(uri), null, null, null, null);
                    if (cursor != null)
                    {
                        if ((cursor.Count >= 1))
                        {
                            while (cursor.MoveToNext())
                            {
                                if (cursor.GetColumnNames().Length != 0)
                                {
                                    for (int i = 0; (i <= (cursor.GetColumnNames().Length - 1)); i++)
                                    {
                                        serial_num = cursor.GetString(i);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            else
            {
                timer.Enabled = false;
                return;
            }

            // Stores the fresh read, which can still be empty if the provider returned nothing.
            Program.SerialNumber = serial_num;

            RunOnUiThread(() => { Program.Demo = new Common().CheckDemo(); });
            RunOnUiThread(() => { WyswietlInfo(); });


            // While demo mode holds, each call steps the interval 20000 to 21000 to 22000 and
            // re-enables the timer. The call that finds 22000 sets 10000 and leaves the timer
            // disabled, which ends the series. Calls from OnResume advance the same sequence: the
            // OnResume right after OnCreate already moves it from 20000 to 21000.
            if (Program.Demo)
            {
                if (timer.Interval == 20000)
                {
                    timer.Interval = 21000;
                    timer.Enabled = true;
                }
                else if (timer.Interval == 21000)
                {
                    timer.Interval = 22000;
                    timer.Enabled = true;
                }
                else if (timer.Interval == 22000)
                {
                    timer.Interval = 10000;
                    timer.Enabled = false;
                }
                FindViewById<Button>(Resource.Id.btSprawdzanieCen).Visibility = ViewStates.Invisible;
            }
            else
            {
                FindViewById<Button>(Resource.Id.btSprawdzanieCen).Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Auto-import poll, every 10 seconds. It does nothing unless this screen is in front and
        /// auto-import is on. The sticky battery intent's plugged extra is 0 on battery, a positive
        /// charger type when connected, and -1 here if missing. On USB, plugged is 2 and
        /// ImportDanych runs; on battery it is 0 and nothing happens. Once the files have been
        /// moved, later polls find nothing and only refresh the demo flag and labels.
        /// </summary>
        private void Timer_Elapsed2(object sender, ElapsedEventArgs e)
        {
            if (NaWierzchu == false) return;
            if (Parametry.AutoImportDanych == false) return;
            IntentFilter ifilter = new IntentFilter(Intent.ActionBatteryChanged);
            Intent batteryStatus = this.RegisterReceiver(null, ifilter);

            int plugged = batteryStatus.GetIntExtra("plugged", -1);

            if ((plugged > 0)  && (Parametry.AutoImportDanych==true))
            {
                ImportDanych();
            }
        }

        /// <summary>
        /// Opens the login screen with an empty extras bundle under request code 1.
        /// OnActivityResult finishes this activity unless login returns Ok.
        /// </summary>
        private async void Logowanie()
        {
            Intent activity = new Intent(this, typeof(ActivityLogowanie));
            Android.OS.Bundle bundle = new Android.OS.Bundle();
            activity.PutExtras(bundle);
            StartActivityForResult(activity, 1);
        }

        /// <summary>
        /// Tapping the user picture re-runs the login flow only when login is enabled. A login that
        /// is not Ok then closes this screen.
        /// </summary>
        private void PictureBoxUser_Click(object sender, EventArgs e)
        {
            if (!Parametry.UzyjLogowania) return;
            Task.Run(async () =>
            {
                Logowanie();
            });
        }
        /// <summary>
        /// Each screen opener clears NaWierzchu before starting the screen, and shows any exception
        /// text in a message box instead of letting it propagate.
        /// </summary>
        private void ButtonDetaliczne_Click(object sender, EventArgs e)
        {
            try
            {
                NaWierzchu = false;
                StartActivity(typeof(ActivityListaDetaliczne));
            }
            catch (Exception ex)
            {
                new MessageBox().ShowDialog(this, ex.Message);
            }
        }
        /// <summary>
        /// The fuel-station screen works with Program.SqlConnTowarySp, so that connection is opened
        /// here if closed. A failure to open is ignored and the screen still starts.
        /// </summary>
        private void BtStacjaPaliw_Click(object sender, EventArgs e)
        {
            if(Program.SqlConnTowarySp.State==ConnectionState.Closed)
            {
                try
                {
                    
                    Program.SqlConnTowarySp.Open();
                }
                catch { }
            }
            try
            {
                NaWierzchu = false;
                StartActivity(typeof(ActivityListaSP));
            }
            catch (Exception ex)
            {
                new MessageBox().ShowDialog(this, ex.Message);
            }
        }

        private void ButtonInwentura_Click(object sender, EventArgs e)
        {
            try
            {
                NaWierzchu = false;
                StartActivity(typeof(ActivityListaInwentury));
            }
            catch (Exception ex)
            {
                new MessageBox().ShowDialog(this, ex.Message);
            }
        }

        /// <summary>
        /// With a retention period above 0 days, expired orders are counted first. If there are
        /// any, the user is asked whether to delete them before the orders screen opens. Answering
        /// No keeps them, so the question returns on the next visit. With a retention of 0, no
        /// check is made.
        /// </summary>
        private void ButtonZamowienia_Click(object sender, EventArgs e)
        {
            NaWierzchu = false;
            if (Parametry.PrzechowujDokumentyDni > 0)
            {
                List<int> lista = new SqlFx().IlePrzeterminowanychDokumentow(Parametry.PrzechowujDokumentyDni);
                if (lista.Count > 0)
                {
                    if (new MessageBox().ShowDialog(this, "Przeterminowane zamówienia: " + lista.Count.ToString() + "\n" + "Czy usunąć przeterminowane zamówienia?", "Komunikat", MessageBox.MessageBoxButtons.YesNo) == MessageBox.DialogResult.YES)
                    {
                        new SqlFx().UsunStareDokumenty(Parametry.PrzechowujDokumentyDni);
                    }
                }
            }
            try
            {
                StartActivity(typeof(ActivityZamowienia));
            }
            catch (Exception ex)
            {
                new MessageBox().ShowDialog(this, ex.Message);
            }
        }

        /// <summary>
        /// Restores Bluetooth to its state at app start: if it was off then, it is switched off
        /// again. The screen then finishes, and when Parametry.RemoveFromRecentAfterExit is set,
        /// the task is also removed from the recent apps list.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!Program.BluetoothOnAtStart)
            {
                BluetoothAdapter ba = BluetoothAdapter.DefaultAdapter;
                if (ba.IsEnabled == true)
                {
                    ba.Disable();
                }
            }
            base.OnBackPressed();

            if (Parametry.RemoveFromRecentAfterExit)
            {
                this.FinishAndRemoveTask();
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Same exit steps as the back button, without calling base.OnBackPressed first.
        /// </summary>
        private void BtExit_Click(object sender, EventArgs e)
        {
            if (!Program.BluetoothOnAtStart)
            {
                BluetoothAdapter ba = BluetoothAdapter.DefaultAdapter;
                if (ba.IsEnabled == true)
                {
                    ba.Disable();
                }
            }

            if (Parametry.RemoveFromRecentAfterExit)
            {
                this.FinishAndRemoveTask();
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Settings open with request code 0. On return, OnActivityResult re-evaluates demo mode,
        /// the price-check button and the printer flag.
        /// </summary>
        private void BtSettings_Click(object sender, EventArgs e)
        {



            Intent activity = new Intent(this, typeof(ActivitySettings));
            NaWierzchu = false;
            this.StartActivityForResult(activity, 0);
        }

        /// <summary>
        /// Branches on the request code of the returning screen. Every code except 99, which
        /// returns early, then refreshes the fuel-station button, the user picture and name, the
        /// demo flag and the info labels.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A login that does not come back Ok, including the user backing out, closes the main
            // screen. With login on, the app cannot be used without logging in.
            if (requestCode == 1)
            {
                if (resultCode != Result.Ok)
                {
                    Finish();
                }
            }
            // After a manual import, flags cached in Program are re-read from the goods database.
            // Each read has its own try, so a missing table leaves that flag as it was. For
            // example, if promocjewsystemie holds at least one ean, PromocjeWSystemie becomes
            // true.
            if (requestCode == 2)
            {
                try
                {
                    Program.PromocjeWSystemie = new JalvezoSQLite().GetString("select ean from promocjewsystemie limit 1", Program.SqlConnTowary) != "";
                }
                catch { }

                try
                {
                    Program.IstniejaKodyDostaw = new JalvezoSQLite().GetInt("SELECT itm8 FROM kodydostaw LIMIT 1", Program.SqlConnTowary) > 0;
                }
                catch { }

                // The inventory flag comes first from the parametry row, where intvalue 1 means
                // true. When that value is anything else, is missing (null converts to 0) or the
                // query throws, SqlFx's own check decides.
                try
                {
                    Program.JestInwentaryzacja = Convert.ToInt32(new SqliteCommand("SELECT intvalue FROM parametry WHERE nazwa='JestInwentaryzacja'", Program.SqlConnTowary).ExecuteScalar()) == 1;
                    if (!Program.JestInwentaryzacja)
                    {
                        Program.JestInwentaryzacja = new SqlFx().SprawdzCzyJestInwentaryzacja;
                    }
                }
                catch
                {
                    Program.JestInwentaryzacja = new SqlFx().SprawdzCzyJestInwentaryzacja;
                }


                Task.Run(async () =>
                {
                });
            }

            // Only an Ok result opens the price-check screen; the return skips the common refresh
            // below.
            if (requestCode == 99)
            {
                if (resultCode == Result.Ok)
                {
                    Intent activity = new Intent(this, typeof(ActivitySprawdzanieCen));
                    this.StartActivity(activity);
                }
                return;
            }
            // Back from settings, demo mode and the printer may have changed. The demo re-check
            // runs, and the button visibility and printer flag are set again.
            if (requestCode == 0)
            {
                if (Program.Demo)
                {
                    Timer_Elapsed(null, null);
                }
                if (Program.Demo)
                {
                    FindViewById<Button>(Resource.Id.btSprawdzanieCen).Visibility = ViewStates.Invisible;
                }
                else
                {
                    FindViewById<Button>(Resource.Id.btSprawdzanieCen).Visibility = ViewStates.Visible;
                }

                if (Parametry.BTPrinterName != "")
                {
                    Program.JestDrukarka = true;
                }
                else
                {
                    Program.JestDrukarka = false;
                }
            }
            btStacjaPaliw.Visibility = (Parametry.StacjaPaliw) ? ViewStates.Visible : ViewStates.Invisible;
            if (Parametry.UzyjLogowania)
            {
                pictureBoxUser.SetImageResource(Resource.Drawable.userlog);
            }
            else
            {
                pictureBoxUser.SetImageResource(Resource.Drawable.user_nolog);
            }
            // Shows the logged-in user's name, or nothing when none is set.
            labelUser.Text = Program.Uzytkownik.Nazwa == "" ? "" : Program.Uzytkownik.Nazwa;

            // OnActivityResult already runs on the UI thread, so these actions run at once and in
            // this order. WyswietlInfo therefore sees the new demo flag.
            RunOnUiThread(() => { Program.Demo = new Common().CheckDemo(); });
            RunOnUiThread(() => { WyswietlInfo(); });
        }


        /// <summary>
        /// Click listener that sends the user to the system settings for all-files access. The
        /// constructor that takes the activity opens that screen immediately, so creating the
        /// listener has a visible effect before any click.
        /// </summary>
        internal class MyClickHandler : Java.Lang.Object, View.IOnClickListener
        {
            ActivityOknoGlowne mainActivity;
            public MyClickHandler()
            {

            }
            public MyClickHandler(ActivityOknoGlowne mainActivity)
            {

                this.mainActivity = mainActivity;


                try
                {
                    // The package URI selects this app's own entry. If starting that intent throws
                    // a Java exception, the action is started again without data.
                    Android.Net.Uri anetUri = Android.Net.Uri.Parse("package:" + Application.Context.ApplicationInfo.PackageName);
                    Android.Content.Intent settingsIntent = new Android.Content.Intent("android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION", anetUri);
                    mainActivity.StartActivity(settingsIntent);
                }
                catch (Java.Lang.Exception e)
                {
                    Android.Content.Intent intent = new Android.Content.Intent();
                    intent.SetAction("android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION");
                    mainActivity.StartActivity(intent);
                }
            }

            /// <summary>
            /// On click, the all-files access settings are requested with this package's URI,
            /// falling back to the action without data.
            /// </summary>
            public void OnClick(View v)
            {

                try
                {
                    Android.Net.Uri anetUri = Android.Net.Uri.Parse("package:" + Application.Context.ApplicationInfo.PackageName);
                    Android.Content.Intent settingsIntent = new Android.Content.Intent("android.settings.MANAGE_ALL_FILES_ACCESS_PERMISSION", anetUri);
                    mainActivity.StartActivity(settingsIntent);
                }
                catch (Java.Lang.Exception e)
                {
                    Android.Content.Intent intent = new Android.Content.Intent();
                    intent.SetAction("android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION");
                    mainActivity.StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Finishes the screen without the Bluetooth and recent-apps handling done by BtExit_Click.
        /// </summary>
        private void ActivityOknoGlowne_ExitClick_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Kills the whole process after destruction. Static state in Program and the open database
        /// connections end with it.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

        }

        /// <summary>
        /// Marks the screen as in front again so Timer_Elapsed2 may import. It re-runs the demo
        /// check in demo mode and refreshes the labels, which a child screen may have changed.
        /// </summary>
        protected override void OnResume()
        {
            NaWierzchu = true;
            if (Program.Demo)
            {
                Timer_Elapsed(null, null);
            }
            base.OnResume();
            RunOnUiThread(() => { WyswietlInfo(); });
        }




        protected override void OnPause()
        {
            base.OnPause();
          
        }

        /// <summary>
        /// Fills the version, item count and last-update labels and sets the logo. The date
        /// 0001-01-01 is DateTime.MinValue, the value of a date never set, and is shown as ----.
        /// </summary>
        private void WyswietlInfo()
        {
            // Otherwise the text is the update time plus the daily price-change suffix. An import
            // at 06:30 with daily changes at 07:15 shows the date followed by 06:30  MZ:07:15.
            string OstatniaAktualizacja = Parametry.LastUpdate.ToString("yyyy-MM-dd") == "0001-01-01" ? "----" : Parametry.LastUpdate.ToString("yyyy-MM-dd HH:mm") + InfoOstatniaAktualizacjaDzienneZmianyCen();
            string WersjaAplikacji = "";
            try
            {
                WersjaAplikacji = "Wersja: " + Program.Wersja + (Program.Demo ? " (Demo)" : "");
            }
            catch { }
            FindViewById<TextView>(Resource.Id.txtWersjaTekst).SetTextColor(Android.Graphics.Color.Black);
            FindViewById<TextView>(Resource.Id.txtWersjaTekst).Text = WersjaAplikacji;
            // If the count query throws, the count stays 0 and the text stays empty, so the label
            // turns red and shows nothing.
            int IloscTowarow = 0;
            string textTowaryIloscTowarow = "";

            try
            {
                IloscTowarow = new SqlFx().ItemsCount;
                textTowaryIloscTowarow = "Towary: " + IloscTowarow.ToString();
            }
            catch { }
            FindViewById<TextView>(Resource.Id.txtTowaryIloscTowarow).SetTextColor(IloscTowarow == 0 ? Android.Graphics.Color.Red : Android.Graphics.Color.Black);
            FindViewById<TextView>(Resource.Id.txtTowaryIloscTowarow).Text = textTowaryIloscTowarow;
            // The update label turns red when no update was ever recorded, or when more than 24
            // hours lie between today's midnight and the last update. Because DateTime.Today is
            // midnight, an update at any time yesterday stays black all day today. An update two
            // days ago at 08:00 gives 40 hours and turns red.
            bool ok = true;
            if (Parametry.LastUpdate.ToString("yyyy-MM-dd") == "0001-01-01")
            {
                ok = false;
            }
            else
            {
                try
                {
                    if ((DateTime.Today - Parametry.LastUpdate).TotalHours > 24)
                    {
                        ok = false;
                    }
                }
                catch { }
            }
            if (ok)
            {
                FindViewById<TextView>(Resource.Id.txtOstatniaAktualizacjaTekst).SetTextColor(Android.Graphics.Color.Black);
            }
            else
            {
                FindViewById<TextView>(Resource.Id.txtOstatniaAktualizacjaTekst).SetTextColor(Android.Graphics.Color.Red);
            }
            FindViewById<TextView>(Resource.Id.txtOstatniaAktualizacjaTekst).Text = OstatniaAktualizacja;
            if (Parametry.Brico)
            {
                FindViewById<ImageView>(Resource.Id.imageViewOW).SetImageResource(Resource.Drawable.logobrico);
            }
            else
            {
                FindViewById<ImageView>(Resource.Id.imageViewOW).SetImageResource(Resource.Drawable.logoobiand);
            }
        }
        /// <summary>
        /// Returns the daily price-change suffix: a LastUpdateMZ at 14:05 gives "  MZ:14:05". It
        /// returns an empty string when that date is the MinValue default.
        /// </summary>
        private string InfoOstatniaAktualizacjaDzienneZmianyCen()
        {
            string tekst = "";
            DateTime date = Parametry.LastUpdateMZ;
            try
            {
                if (date != DateTime.Parse("0001-01-01"))
                {
                    tekst = "  MZ:" + date.ToString("HH:mm");
                }
            }
            catch { }
            return tekst;
        }

        /// <summary>
        /// Opens the scanning screen with a fixed id extra; no result is expected.
        /// </summary>
        void ButtonSkanowanieClick(object sender, EventArgs e)
        {
            NaWierzchu = false;
            Intent activity = new Intent(this, typeof(ActivityPriceCheck));
            activity.PutExtra("id", "232323");
            this.StartActivity(activity);
        }
        void ButtonSkanowanieHistoriaClick(object sender, EventArgs e)
        {
            NaWierzchu = false;
            Intent activity = new Intent(this, typeof(ActivitySkanowanieHistoria));
            activity.PutExtra("id", "232323");
            this.StartActivity(activity);
        }

        /// <summary>
        /// Import opens with request code 2, so OnActivityResult reloads the flags cached from the
        /// goods database afterwards.
        /// </summary>
        void ButtonImportClick(object sender, EventArgs e)
        {
            NaWierzchu = false;
            Intent activity = new Intent(this, typeof(ActivityImport));
            this.StartActivityForResult(activity, 2);
        }

        void ButtonEksportClick(object sender, EventArgs e)
        {
            NaWierzchu = false;
            Intent activity = new Intent(this, typeof(ActivityEksport));
            this.StartActivity(activity);
        }


        /// <summary>
        /// Each of ecadencier.db, weeks_kolektor.db, imp_maxminout.db and hprice.db found in the
        /// external folder replaces its internal copy, except imp_maxminout, which is merged into
        /// the orders database. Each file has its own try block, so a failure on one does not stop
        /// the others. The returned text has one line per imported file.
        /// </summary>
        internal string ImportDanych()
        {
            String napis = "";
            try
            {
                if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "ecadencier.db")) == true)
                {
                    long rozmiarPliku = (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "ecadencier.db")).Length);
                    // A goods database under 500000 bytes is not imported. It stays in the
                    // external folder and is checked again on the next call.
                    if (rozmiarPliku < 500000)
                    {
                        napis = "";
                    }
                    else
                    { 
                        // Waits for the file to stop growing: the size is re-read once a second
                        // until two reads a second apart match. After seven changed reads the loop
                        // breaks anyway, so the wait is at most about eight seconds. Example: an
                        // initial read of 600000 followed by two reads of 700000 takes one loop
                        // pass, then the import goes on.
                        long rozmiar = (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "ecadencier.db")).Length); 
                        System.Threading.Thread.Sleep(1000);
                        int cn = 0;
                        while (rozmiar != (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "ecadencier.db")).Length))
                        {
                            rozmiar = (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "ecadencier.db")).Length);
                            System.Threading.Thread.Sleep(1000);
                            cn++;
                            if (cn > 6)
                            {
                                break;
                            }
                        }
                        // The shared goods connection is closed and disposed before its file is
                        // deleted and replaced by the downloaded one, followed by a one-second
                        // pause.
                        Program.SqlConnTowary.Close();
                        Program.SqlConnTowary.Dispose();
                        System.Threading.Thread.Sleep(1000);
                        //usuwanie starych danych
                        File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "ecadencier.db"));
                        //wlasciwy import wiekszosci danych
                        File.Move(System.IO.Path.Combine(Program.ApplicationPathExternal, "ecadencier.db"), System.IO.Path.Combine(Program.ApplicationPath, "ecadencier.db"));
                        // Reopens the shared connection on the internal file named by
                        // Program.SQLLITEFile. It then reloads the update dates and the inventory
                        // flag from the new file's parametry table.
                        Program.SqlConnTowary = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, Program.SQLLITEFile) + ";");
                        Program.SqlConnTowary.Open();
                        SqliteCommand cmd = new SqliteCommand("", Program.SqlConnTowary);
                        cmd.CommandText = "SELECT datevalue FROM parametry WHERE nazwa='DataAktualizacji'";
                        try
                        {
                            Parametry.LastUpdate = Convert.ToDateTime(cmd.ExecuteScalar());
                        }
                        catch
                        { }
                        // A missing daily price-change date resets LastUpdateMZ to MinValue, which
                        // hides the MZ suffix in the info label.
                        cmd.CommandText = "SELECT datevalue FROM parametry WHERE nazwa='DataAktualizacjiDzienneZmianyCen'";
                        try
                        {
                            Parametry.LastUpdateMZ = Convert.ToDateTime(cmd.ExecuteScalar());
                        }
                        catch
                        {
                            Parametry.LastUpdateMZ = DateTime.Parse("0001-01-01");
                        }
                        cmd.CommandText = "SELECT intvalue FROM parametry WHERE nazwa='JestInwentaryzacja'";
                        try
                        {
                            Program.JestInwentaryzacja = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
                            if (!Program.JestInwentaryzacja)
                            {
                                Program.JestInwentaryzacja = new SqlFx().SprawdzCzyJestInwentaryzacja;
                            }
                        }
                        catch
                        {
                            Program.JestInwentaryzacja = new SqlFx().SprawdzCzyJestInwentaryzacja;
                        }

                        cmd.Dispose();

                        // UpdateDatabaseTowary runs against the newly opened file. The item count
                        // then goes into the result text, and the cached flags and list-presence
                        // values are recomputed from the new data.
                        new Common().UpdateDatabaseTowary();
                        napis = napis + "Pobrano towary: " + new SqlFx().ItemsCount.ToString() + "\n";
                        try
                        {
                            Program.IstniejaKodyDostaw = (new JalvezoSQLite().GetInt("SELECT itm8 FROM kodydostaw LIMIT 1", Program.SqlConnTowary)) > 0;
                        }
                        catch { }
                        try
                        {
                            Program.PromocjeWSystemie = (new JalvezoSQLite().GetString("select ean from promocjewsystemie limit 1", Program.SqlConnTowary)) != "";
                        }
                        catch { }
                        Program.JestListaInterTanio = new Common().JestListaInterTanio();
                        Program.JestListaNowosci = new Common().JestListaNowosci();
                        Program.JestListaTop = new Common().JestListaTop();
                        Program.JestListaCadencier = new Common().JestListaCadencier();
                        Program.JestListaNajtanszywKategorii = new Common().JestListaNajtanszyWKategorii();
                    }
                }
            }

            catch (Exception)
            {

                // Any failure in the goods import reopens the internal database, so the app is
                // left with an open connection even if the swap stopped part way. Errors while
                // reopening are ignored.
                try
                {
                    Program.SqlConnTowary = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, Program.SQLLITEFile) + ";");
                    Program.SqlConnTowary.Open();
                }
                catch { }
            }
            // Weekly periods database: the same wait, close, delete, move and reopen sequence as
            // the goods file, on Program.SqlConnOkresyTygodniowe, with no minimum size.
            try
            {
                if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "weeks_kolektor.db")) == true)
                {
                    long rozmiar = (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "weeks_kolektor.db")).Length);
                    System.Threading.Thread.Sleep(1000);
                    int cn = 0;
                    while (rozmiar != (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "weeks_kolektor.db")).Length))
                    {
                        rozmiar = (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "weeks_kolektor.db")).Length);
                        System.Threading.Thread.Sleep(1000);
                        cn++;
                        if (cn > 6)
                        {
                            break;
                        }
                    }
                    Program.SqlConnOkresyTygodniowe.Close();
                    Program.SqlConnOkresyTygodniowe.Dispose();
                    File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "weeks_kolektor.db"));
                    File.Move(System.IO.Path.Combine(Program.ApplicationPathExternal, "weeks_kolektor.db"), System.IO.Path.Combine(Program.ApplicationPath, "weeks_kolektor.db"));
                    Program.SqlConnOkresyTygodniowe = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, "weeks_kolektor.db") + "; ");
                    Program.SqlConnOkresyTygodniowe.Open();
                    napis = napis + "Pobrano okresy tygodniowe\n";
                }
            }
            catch (Exception)
            {

                try
                {
                    Program.SqlConnOkresyTygodniowe = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, "weeks_kolektor.db") + "; ");
                    Program.SqlConnOkresyTygodniowe.Open();
                }
                catch { }
            }
            // Min-max-opt quantities are moved in without a size wait. The file's dodatkowe table
            // is read into memory and its connection closed, then the rows are written into the
            // dodatkowe table of the orders connection inside one transaction.
            try
            {
                if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "imp_maxminout.db")) == true)
                {
                    File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "imp_maxminout.db"));
                    File.Move(System.IO.Path.Combine(Program.ApplicationPathExternal, "imp_maxminout.db"), System.IO.Path.Combine(Program.ApplicationPath, "imp_maxminout.db"));
                    using (var conn = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, "imp_maxminout.db") + ";"))
                    {
                        conn.Open();

                        DataTable dtDodatkowe = new JalvezoSQLite().FillDataTableSQL(new SqliteCommand("SELECT * FROM dodatkowe", conn));
                        conn.Close();
                        SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
                        cmd.CommandText = "BEGIN";
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch { }
                        // Existing rows are deleted only when the file brings at least one row, so
                        // an empty import keeps the current quantities.
                        if (dtDodatkowe.Rows.Count > 0)
                        {
                            new SqlFx().UsunDodatkoweWszystkie();
                        }
                        try
                        {
                        foreach (DataRow dr in dtDodatkowe.Rows)
                        {
                            cmd.CommandText = "INSERT INTO dodatkowe (ean,ilosc_min,ilosc_max,ilosc_opt,opis,kolor,nazwa) VALUES (@ean,@ilosc_min,@ilosc_max,@ilosc_opt,@opis,@kolor,@nazwa)";
                            ClassItem item = new ClassItem();
                            item.EAN = dr["ean"].ToString();
                            item.IlosciOpis = dr["opis"].ToString();
                            item.IloscMax = Convert.ToDecimal(dr["ilosc_max"]);
                            item.IloscMin = Convert.ToDecimal(dr["ilosc_min"]);
                            item.IloscOpt = Convert.ToDecimal(dr["ilosc_opt"]);
                            item.Kolor = Convert.ToInt32(dr["kolor"]);
                            item.Nazwa = dr["nazwa"].ToString();

                            // A numeric EAN is normalised by parsing it as Int64, which drops
                            // leading zeros: 00123 becomes 123. A value that is not a plain
                            // number, or is too large for Int64, is kept as read.
                            String kodBardocode = item.EAN;
                            try
                            {
                                kodBardocode = Int64.Parse(kodBardocode).ToString();
                            }
                            catch { }

                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@ean", kodBardocode);
                            cmd.Parameters.AddWithValue("@ilosc_min", item.IloscMin);
                            cmd.Parameters.AddWithValue("@ilosc_max", item.IloscMax);
                            cmd.Parameters.AddWithValue("@ilosc_opt", item.IloscOpt);
                            cmd.Parameters.AddWithValue("@opis", item.IlosciOpis);
                            cmd.Parameters.AddWithValue("@kolor", item.Kolor);
                            // Character code 128 is removed from the name before it is stored.
                            cmd.Parameters.AddWithValue("@nazwa", item.Nazwa.Replace(((char)128).ToString(), ""));

                            // When the insert throws, the same parameters are used for an update
                            // keyed by ean. The INSERT text is set again at the start of each row,
                            // so the next row tries an insert first.
                            try
                            {


                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                                cmd.CommandText = "Update dodatkowe SET ilosc_min=@ilosc_min,ilosc_max=@ilosc_max,ilosc_opt=@ilosc_opt,opis=@opis,kolor=@kolor,nazwa=@nazwa WHERE ean=@ean";
                                cmd.ExecuteNonQuery();
                            }



                        }
                        }
                        catch
                        {
                            // a row that can't be taken: the previous quantities stay
                            cmd.CommandText = "ROLLBACK";
                            cmd.ExecuteNonQuery();
                            throw;
                        }
                        // BEGIN and COMMIT are separate statements on the orders connection, so
                        // the whole batch becomes visible at once.
                        cmd.CommandText = "COMMIT";
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch { }

                        cmd.Dispose();
                    }

                    // Reached only when the merge did not throw, so the result text reports the
                    // quantities only on success.
                    napis = napis + "Pobrano ilosci Min-Max-Opt\n";
                }
            }
            catch { }

            // Delivery history database: the same wait, swap and reopen sequence on
            // Program.SqlConnHPrice, and a failure reopens the internal file.
            try
            {
                if (File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "hprice.db")) == true)
                {
                    long rozmiar = (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "hprice.db")).Length);
                    System.Threading.Thread.Sleep(1000);
                    int cn = 0;
                    while (rozmiar != (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "hprice.db")).Length))
                    {
                        rozmiar = (new FileInfo(System.IO.Path.Combine(Program.ApplicationPathExternal, "hprice.db")).Length);
                        System.Threading.Thread.Sleep(1000);
                        cn++;
                        if (cn > 6)
                        {
                            break;
                        }
                    }
                    Program.SqlConnHPrice.Close();
                    Program.SqlConnHPrice.Dispose();
                    File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "hprice.db"));
                    File.Move(System.IO.Path.Combine(Program.ApplicationPathExternal, "hprice.db"), System.IO.Path.Combine(Program.ApplicationPath, "hprice.db"));
                    Program.SqlConnHPrice = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, "hprice.db") + "; ");
                    Program.SqlConnHPrice.Open();
                    napis = napis + "Pobrano historię dostaw\n";
                }
            }
            catch
            {
                try
                {
                    Program.SqlConnHPrice = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, "hprice.db") + "; ");
                    Program.SqlConnHPrice.Open();
                }
                catch { }
            }
            // After at least one import, the trailing newline is cut, so "Pobrano towary:
            // 1200\nPobrano historię dostaw\n" loses its last \n. The parameters are then saved so
            // the new LastUpdate values persist, and the labels and a long toast are posted to the
            // UI thread. When nothing was imported, nothing is saved and no toast appears.
            if (napis != "")
            {
                napis = napis.Substring(0, napis.Length - 1);
                Parametry.SaveParameters();
                RunOnUiThread(() => { WyswietlInfo(); });
                RunOnUiThread(() => { Toast.MakeText(BaseContext, napis, Android.Widget.ToastLength.Long).Show(); });
            }

            // The demo check and label refresh are posted on every call, whether or not anything
            // was imported.
            RunOnUiThread(() => { Program.Demo = new Common().CheckDemo(); });
            RunOnUiThread(() => { WyswietlInfo(); });
            return napis;
        }
    }
}
