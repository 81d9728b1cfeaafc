/*
 * Shows the app version and database details, checks a remote text file for a newer version
 * number, downloads the newer APK into the download folder while reporting progress, and installs
 * it through a PackageInstaller session. The steps run in a fixed order: a finished download
 * triggers SprawdzPobranaWersje, which reveals the install button; BtInstaluj_Click checks the
 * package signatures, then InstallPackage writes the APK through AddApkToInstallSession and
 * commits. The install result returns to this same activity in OnNewIntent. TrwaAktualizowanie is
 * shared by the click and download handlers, and PobieranaWersjaAndroid carries the server version
 * into the progress text.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.ComponentModel;
using System.Net;
using System;
using Android.Runtime;
using System.IO;
using Android.Locations;
using System.Threading;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.App.Admin;
using Javax.Security.Auth;
using Android.Graphics.Pdf;
using Android.Content.PM;
using Android.Net;
using Ecadencier.Klasy;
namespace Ecadencier.Activities
{
    /// <summary>
    /// SingleInstance makes the install-status intent built in InstallPackage, which targets this
    /// class, reach the running instance through OnNewIntent instead of starting a new copy of the
    /// screen.
    /// </summary>
    [Activity(Label = "ActivitySettingsInformacje", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class ActivitySettingsInformacje : Activity
    {
        public static readonly int UnknownAppSourceCode = 0;
        public static readonly int InstallCode = 1;
        /// <summary>
        /// Set as the action on the intent in InstallPackage and compared in OnNewIntent, so only
        /// intents carrying this action are read as install results.
        /// </summary>
        public const string PACKAGE_INSTALLED_ACTION = "com.ixmetix.ecadencier.apis.content.SESSION_API_PACKAGE_INSTALLED";

        TextView info;
        TextView aktualizacja;
        TextView lblPobranaWersja;
        Button btInstaluj;
        /// <summary>
        /// Holds the version string read from the server, kept so the progress handler can show
        /// which version is being downloaded.
        /// </summary>
        string PobieranaWersjaAndroid;

        /// <summary>
        /// True from the start of an update check until "no updates" or download completion; while
        /// set, Aktualizacja_Click returns immediately, so repeated taps cannot start overlapping
        /// downloads.
        /// </summary>
        bool TrwaAktualizowanie;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The ET40 device model gets its own layout; both layouts must contain every view id
            // looked up below.
            if (Program.Model == "ET40")
                SetContentView(Resource.Layout.setting_informacje_et40);
            else
                SetContentView(Resource.Layout.setting_informacje);

            FindViewById<TextView>(Resource.Id.lblWersja).Text = "Wersja " + Program.Wersja;
            FindViewById<Button>(Resource.Id.btAktualizacja).Click += Aktualizacja_Click;
            lblPobranaWersja = FindViewById<TextView>(Resource.Id.lblPobranaWersja);
            btInstaluj = FindViewById<Button>(Resource.Id.btInstaluj);
            btInstaluj.Click += BtInstaluj_Click;


            aktualizacja = FindViewById<TextView>(Resource.Id.lblAktualizacja);
            info = FindViewById<TextView>(Resource.Id.textInformacje);
            aktualizacja.Text = "";

            // Must run after lblPobranaWersja and btInstaluj are assigned, because it writes to
            // both.
            SprawdzPobranaWersje();

            // Only SDK levels Q, R, Tiramisu and UpsideDownCake get a label; on any other level an
            // empty string is passed on.
            string SystemAndroid = "";
            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.Q)
                SystemAndroid = "Android 10";
            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.R)
                SystemAndroid = "Android 11";
            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.Tiramisu)
                SystemAndroid = "Android 13";
            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.UpsideDownCake)
                SystemAndroid = "Android 14";

            info.Text = new Common().SzczegolyBazyDanych(SystemAndroid);
        }

        /// <summary>
        /// Hides the install button first, then shows it only when the APK file exists, its archive
        /// info can be read, and its version is strictly greater than the running one. Any
        /// exception, such as a null VersionName or a non-numeric part, is swallowed and leaves the
        /// button hidden.
        /// </summary>
        private void SprawdzPobranaWersje()
        {
            lblPobranaWersja.Text = "";
            btInstaluj.Visibility = ViewStates.Invisible;

            string f2 = Path.Combine(Program.ApplicationPathDownload, "com.ixmetix.ecadencier.apk");

            if (System.IO.File.Exists(f2))
            {
                // 2023.05.18 -> dodajemy informację o wersji pobranej apki i pokazujemy/ukrywamy button instalacji
                try
                {
                    PackageManager pm = PackageManager;
                    PackageInfo info = pm.GetPackageArchiveInfo(f2, 0);
                    //porównanie wersji czy pakiet ma mieć button instatlacji
                    long PobranaAplikacjaWersja = long.Parse(info.VersionName.Replace(".", ""));
                    long AktualnaWersja = long.Parse(Program.Wersja.Replace(".", ""));
                    if (PobranaAplikacjaWersja > AktualnaWersja)
                    {
                        btInstaluj.Visibility = ViewStates.Visible;
                        lblPobranaWersja.Text = "Pobrany pakiet instalacyjny:\n" + info.VersionName;
                    }

                }
                catch
                {
                    // jakis problem z pakietem
                }
            }
        }

        /// <summary>
        /// The user must confirm, and the signature check must pass, before the file is opened and
        /// handed to InstallPackage.
        /// </summary>
        private void BtInstaluj_Click(object sender, EventArgs e)
        {
            string f2 = Path.Combine(Program.ApplicationPathDownload, "com.ixmetix.ecadencier.apk");
            if (new MessageBox().ShowDialog(this, "Czy zainstalować pobraną aplikację ECADENCIER?", "", MessageBox.MessageBoxButtons.YesNo) == MessageBox.DialogResult.YES)
            {
                if (!PakietZgodnyZAplikacja(f2))
                {
                    new MessageBox().ShowDialog(this, "Pobrany pakiet nie jest zgodny z zainstalowaną aplikacją ECADENCIER.");
                    return;
                }
                // The stream is not closed here; AddApkToInstallSession closes it after copying.
                FileStream file = new FileStream(f2, FileMode.Open);
                InstallPackage(file);
            }
        }

        [Obsolete]
        private bool PakietZgodnyZAplikacja(string sciezka)
        {
            try
            {
                // Passes only when both package infos and their signature lists exist, the archive
                // declares this app's own package name, the signature count is non-zero and equal
                // on both sides, and every downloaded signature's string form appears among the
                // installed ones. Any exception yields false.
                PackageInfo pobrany = PackageManager.GetPackageArchiveInfo(sciezka, PackageInfoFlags.Signatures);
                PackageInfo zainstalowany = PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Signatures);
                if (pobrany == null || zainstalowany == null || pobrany.Signatures == null || zainstalowany.Signatures == null)
                    return false;
                if (pobrany.PackageName != PackageName || pobrany.Signatures.Count == 0 || pobrany.Signatures.Count != zainstalowany.Signatures.Count)
                    return false;
                // The installed signatures are collected as strings so each downloaded signature
                // can be looked up directly.
                HashSet<string> podpisy = new HashSet<string>();
                foreach (var podpis in zainstalowany.Signatures)
                    podpisy.Add(podpis.ToCharsString());
                foreach (var podpis in pobrany.Signatures)
                    if (!podpisy.Contains(podpis.ToCharsString()))
                        return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        [Obsolete]
        private async void Aktualizacja_Click(object sender, EventArgs e)
        {
            // Ignores the tap while a check or download is already in progress.
            if (TrwaAktualizowanie) return;
            // On SDK Tiramisu and UpsideDownCake, permission requests are issued first. Their
            // results are not awaited and the returned status values are not used, and any
            // exception is ignored.
            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.Tiramisu || Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.UpsideDownCake)
            {
                try
                {
                    var status = CheckSelfPermission(Android.Manifest.Permission.Internet);
                    RequestPermissions(new String[] { Android.Manifest.Permission.Internet }, 1);
                }
                catch { }
                try
                {
                    var status2 = CheckSelfPermission(Android.Manifest.Permission.AccessNetworkState);
                    RequestPermissions(new String[] { Android.Manifest.Permission.AccessNetworkState }, 1);
                }
                catch { }
                try
                {
                    var status3 = CheckSelfPermission(Android.Manifest.Permission.AccessNetworkState);
                    RequestPermissions(new String[] { Android.Manifest.Permission.AccessNetworkState }, 1);
                }
                catch { }
            }

           // Set before the network call, so the guard above covers the whole check.
           TrwaAktualizowanie = true;

            string url = "";
            string wersja = "";

            url = "https://updates.example/pricechecker/wersja_android.txt";

            WebClient client = null;

            try
            {
                //sprawdz wersje do pobrania
                client = new WebClient();
                client.Credentials = new NetworkCredential("updater", "<UPDATE_PASSWORD>");
                // The response is expected to be a dotted version string; carriage returns and
                // newlines are stripped so that it parses.
                wersja = client.DownloadString(url);
                wersja = wersja.Replace("\r", "").Replace("\n", "");

            }
            catch (WebException ex)
            {
                // On a network error the message is shown and the version stays empty, which makes
                // the comparison below fail and fall through to the "no updates" branch.
                wersja = "";
                new MessageBox().ShowDialog(this, ex.Message);
            }
            catch (Exception ex)
            {
                wersja = "";
                new MessageBox().ShowDialog(this, ex.Message);
            }

            bool update = false;

            try
            {
                // Uses the same dot-stripping comparison as SprawdzPobranaWersje. An empty or
                // non-numeric string throws, the exception is caught, and update stays false.
                if (long.Parse(wersja.Replace(".", "")) > long.Parse(Program.Wersja.Replace(".", "")))
                {
                    PobieranaWersjaAndroid = wersja;
                    update = true;
                }
            }
            catch
            {

            }
            if (update)
            {

                try
                {
                    // Removes any earlier download so the new file is written fresh; a failed
                    // delete is ignored.
                    System.IO.File.Delete(Path.Combine(Program.ApplicationPathDownload, "com.ixmetix.ecadencier.apk"));
                    Thread.Sleep(500);
                }
                catch { }

                // The handlers are attached before DownloadFileAsync starts, on the same client,
                // so its credentials also apply to the APK request.
                client.DownloadProgressChanged += Client_DownloadProgressChangedAndroid;
                client.DownloadFileCompleted += Client_DownloadFileCompletedAndroid;
                client.DownloadFileAsync(new System.Uri("https://updates.example/pricechecker/com.ixmetix.ecadencier.apk"), Path.Combine(Program.ApplicationPathDownload, "com.ixmetix.ecadencier.apk"));

            }
            else
            {
                aktualizacja.Text = "Brak dostępnych aktualizacji";
                // Clearing the flag here lets the user check again; in the download branch it is
                // cleared only in the completion handler.
                TrwaAktualizowanie = false;
                Toast.MakeText(this, "Brak dostępnych aktualizacji", ToastLength.Short).Show();
            }

        }

        /// <summary>
        /// Reports sizes in kB while fewer than 1000 kB have arrived, then in MB with two decimals,
        /// with the percentage truncated. For example, 512000 bytes shows as 500 kB, while 3145728
        /// bytes is 3072 kB, so it shows as 3.00 mb. Formatting exceptions are swallowed.
        /// </summary>
        private void Client_DownloadProgressChangedAndroid(object sender, DownloadProgressChangedEventArgs e)
        {
            double bytesIn = double.Parse(e.BytesReceived.ToString());
            double totalBytes = double.Parse(e.TotalBytesToReceive.ToString());
            double percentage = bytesIn / totalBytes * 100;

            try
            {
                int bajty = int.Parse(e.BytesReceived / 1024 + "");
                decimal pobrane = decimal.Round(decimal.Divide(e.BytesReceived, 1048576), 2);
                int bajtySUMA = int.Parse(e.TotalBytesToReceive / 1024 + "");
                decimal SUMA = decimal.Round(decimal.Divide(e.TotalBytesToReceive, 1048576), 2);
                if (bajty < 1000)
                    aktualizacja.Text = "Pobieranie najnowszej wersji aplikacji dla Android " + PobieranaWersjaAndroid + "...\n->" + bajty.ToString() + " z " + bajtySUMA.ToString() + " kB " + int.Parse(System.Math.Truncate(percentage) + "") + "%";
                else
                    aktualizacja.Text = "Pobieranie najnowszej wersji aplikacji dla Android " + PobieranaWersjaAndroid + "...\n->" + pobrane.ToString() + " z " + SUMA.ToString() + " mb " + int.Parse(System.Math.Truncate(percentage) + "") + "%";
            }
            catch
            {
            }
            // Keeps the guard set for the whole time progress events arrive.
            TrwaAktualizowanie = true;
        }

        /// <summary>
        /// Always shows the finished text, clears the guard, and rechecks the file, which may
        /// reveal the install button. If the download reported an error, the text is then
        /// overwritten and the error message is shown.
        /// </summary>
        void Client_DownloadFileCompletedAndroid(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                aktualizacja.Text = "Pobieranie zakończone.";
                TrwaAktualizowanie = false;
                SprawdzPobranaWersje();


            }
            catch
            {
            }
            if (e.Error != null)
            {
                TrwaAktualizowanie = false;
                aktualizacja.Text = "Błąd podczas pobierania aktualizacji";
                new MessageBox().ShowDialog(this, e.Error.Message);
            }
        }

        /// <summary>
        /// Opens a full-install session, writes the APK into it, and commits it with an
        /// IntentSender that reopens this activity with PACKAGE_INSTALLED_ACTION. Exactly one of
        /// the three SDK branches below matches any level (S and above, R, or Q and below), so the
        /// session is committed once.
        /// </summary>
        public void InstallPackage(Stream APK)
        {
            PackageInstaller packageInstaller = PackageManager.PackageInstaller;
            PackageInstaller.SessionParams sessionParams = new
                PackageInstaller.SessionParams(PackageInstallMode.FullInstall);
            int sessionId = packageInstaller.CreateSession(sessionParams);
            PackageInstaller.Session session = packageInstaller.OpenSession(sessionId);
            // The APK bytes must be in the session before Commit, which starts the install.
            AddApkToInstallSession(APK, session);

            // Create an install status receiver.
            Intent intent = new Intent(this, this.Class);
            intent.SetAction(PACKAGE_INSTALLED_ACTION);
            // From S onward a PendingIntent must state its mutability; it is created as Mutable
            // here, and UpdateCurrent is used on older levels.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.S)
            {
                PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0,
                      intent, PendingIntentFlags.Mutable);

                IntentSender statusReceiver = pendingIntent.IntentSender;

                // Commit the session (this actually installs it.)
                session.Commit(statusReceiver);
            }

            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.R)
            {
                PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0,
                      intent, PendingIntentFlags.UpdateCurrent);

                IntentSender statusReceiver = pendingIntent.IntentSender;

                // Commit the session (this actually installs it.)
                session.Commit(statusReceiver);
            }

            if (Android.OS.Build.VERSION.SdkInt <= Android.OS.BuildVersionCodes.Q)
            {
                PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0,
                       intent, PendingIntentFlags.UpdateCurrent);

                IntentSender statusReceiver = pendingIntent.IntentSender;

                // Commit the session (this actually installs it.)
                session.Commit(statusReceiver);
            }
        }

        // Copy the raw APK bytes into the installation session
        static void AddApkToInstallSession(Stream
            APK, PackageInstaller.Session session)
        {
            // It's recommended to pass the file size to openWrite(). Otherwise installation may fail
            // if the disk is almost full.
            Stream packageInOutStream = session.OpenWrite("package", 0,
                -1);

            try
            {
                // A null stream raises an exception instead of committing an empty session.
                if (APK != null)
                {
                    APK.CopyTo(packageInOutStream);
                }
                else
                {
                    throw new Exception("InputStream is null");
                }
            }
            finally
            {
                // Both the session stream and the source APK stream are closed in finally, whether
                // or not the copy succeeded.
                packageInOutStream.Close();
                APK.Close();
            }
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }

        /// <summary>
        /// Receives the installer's result through the intent set up in InstallPackage and reads
        /// the status code and message from its extras.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            Bundle extras = intent.Extras;
            // Intents with any other action are ignored.
            if (PACKAGE_INSTALLED_ACTION.Equals(intent.Action))
            {
                int status = extras.GetInt(PackageInstaller.ExtraStatus);
                String message = extras.GetString(PackageInstaller.ExtraStatusMessage);

                switch (status)
                {
                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.Failure:
                        Toast.MakeText(this, "Instalacja o statusie Failure: " + message, ToastLength.Long).Show();
                        break;

                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.FailureAborted:
                        Toast.MakeText(this, "Instalacja o statusie FailureAborted: " + message, ToastLength.Long).Show();
                        break;

                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.FailureBlocked:
                        Toast.MakeText(this, "Instalacja o statusie FailureBlocked: " + message, ToastLength.Long).Show();
                        break;

                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.FailureConflict:
                        Toast.MakeText(this, "Instalacja o statusie FailureConflict: " + message, ToastLength.Long).Show();
                        break;

                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.FailureIncompatible:
                        Toast.MakeText(this, "Instalacja o statusie FailureIncompatible: " + message, ToastLength.Long).Show();
                        break;

                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.FailureInvalid:
                        Toast.MakeText(this, "Instalacja o statusie FailureInvalid: " + message, ToastLength.Long).Show();
                        break;

                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.FailureStorage:
                        Toast.MakeText(this, "Instalacja o statusie FailureStorage: " + message, ToastLength.Long).Show();
                        break;

                    // The installer needs the user's consent, so the confirmation intent it
                    // supplies in ExtraIntent is started. Success has no case, so a completed
                    // install shows no toast.
                    case int s when s == (int)Android.Content.PM.PackageInstallStatus.PendingUserAction:
                        Toast.MakeText(this, "Instalacja o statusie UserActionRequired: " + message, ToastLength.Long).Show();
                        Intent confirmationIntent = (Intent)extras.Get(Android.Content.Intent.ExtraIntent);
                        StartActivity(confirmationIntent);
                        break;
                }
            }
        }
    }
}
