/*
 * Checks shelf prices by reading Datamatrix codes that carry an EAN and a printed price separated
 * by ";", comparing that price with the system sale price from ClassSearch, and counting each code
 * as matching, mismatching or unknown. Two one-second System.Timers timers share the scanner:
 * timer2 polls it while idle and decides whether START can be used, and timer ends a session after
 * 10 seconds without a scan. BtStart_Click optionally opens a Bluetooth printer connection, then
 * starts auto-scan and timer; BtStop_Click undoes this and resumes timer2. Mismatching EANs
 * collected in lstNiezgodne feed batch printing, saving to the label list, or per-scan
 * auto-printing. The action buttons refuse to run while WTrakcieSkanowania is true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Ecadencier.Klasy;
using Zebra.Sdk.Comm;
using Timer = System.Timers.Timer;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySprawdzanieCen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySprawdzanieCen : Activity
	{
        /// <summary>
        /// Stays null if the ClassBarcode constructor in OnCreate throws; the handlers that use it
        /// directly return early in that case.
        /// </summary>
        ClassBarcode skaner;
        Button btStart;
        Button btStop;
        /// <summary>
        /// Set when a session starts and on every non-null scan; Timer_Elapsed measures the idle
        /// time from it.
        /// </summary>
        DateTime LastScanStamp;

        /// <summary>
        /// Runs only during a session, while timer2 runs only while idle. Both raise Elapsed on
        /// thread-pool threads, so their handlers reach views through RunOnUiThread.
        /// </summary>
        Timer timer;
        Timer timer2;
        TextView lblZeskanowane;
        TextView lblUnikalne;
        TextView lblZgodne;
        TextView lblNiezgodne;
        TextView lblNieznane;
        CheckBox chAutoPrint;
        TextView lblInfo;

        Button btClear;
        Button btPrint;
        Button btSave;
        Button btEtykiety;

        int org_stream_volume = 5;

        /// <summary>
        /// True from a successful BtStart_Click until BtStop_Click; blocks a second start and the
        /// Clear, Print, Save and Etykiety buttons.
        /// </summary>
        bool WTrakcieSkanowania;

        /// <summary>
        /// Every distinct EAN seen since the last Wyzeruj; a repeated EAN is counted as scanned but
        /// never compared again.
        /// </summary>
        List<string> lstUnikalne = new List<string>();
        List<string> lstZgodne = new List<string>();
        /// <summary>
        /// EANs whose scanned price differed from the system price; the only source for
        /// BtPrint_Click and BtSave_Click.
        /// </summary>
        List<string> lstNiezgodne = new List<string>();
        List<string> lstNieznane = new List<string>();

        /// <summary>
        /// Created lazily by OpenConnection, opened at start when auto-print is checked, written by
        /// AutoPrint and closed in BtStop_Click.
        /// </summary>
        Zebra.Sdk.Comm.BluetoothConnection thePrinterConn;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The ET40 model gets its own layout; both layouts must provide every view id looked
            // up below.
            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.activity_sprawdzanie_cen_22);
            }
            else
            {
                SetContentView(Resource.Layout.activity_sprawdzanie_cen);
            }

            this.FindViewById<LinearLayout>(Resource.Id.linearLayout2).SetBackgroundColor(Android.Graphics.Color.White);


            btStart = FindViewById<Button>(Resource.Id.ButtonStart);
            btStop = FindViewById<Button>(Resource.Id.ButtonStop);

            btClear = FindViewById<Button>(Resource.Id.buttonClear);
            btPrint = FindViewById<Button>(Resource.Id.buttonPrint);
            btSave = FindViewById<Button>(Resource.Id.buttonSave);
            btEtykiety = FindViewById<Button>(Resource.Id.buttonEtykiety);

            chAutoPrint = FindViewById<CheckBox>(Resource.Id.checkBoxAutoPrint);

            FindViewById(Resource.Id.ButtonStart).SetBackgroundResource(Resource.Drawable.button_stats);
            FindViewById(Resource.Id.ButtonStop).SetBackgroundResource(Resource.Drawable.button_stats);
            FindViewById(Resource.Id.buttonClear).SetBackgroundResource(Resource.Drawable.button_stats);
            FindViewById(Resource.Id.buttonPrint).SetBackgroundResource(Resource.Drawable.button_stats);
            FindViewById(Resource.Id.buttonSave).SetBackgroundResource(Resource.Drawable.button_stats);
            FindViewById(Resource.Id.buttonEtykiety).SetBackgroundResource(Resource.Drawable.button_stats);

            lblZeskanowane = FindViewById<TextView>(Resource.Id.lblZeskanowane);
            lblUnikalne = FindViewById<TextView>(Resource.Id.lblUnikalne);
            lblZgodne = FindViewById<TextView>(Resource.Id.lblZgodne);
            lblNiezgodne = FindViewById<TextView>(Resource.Id.lblNiezgodne);
            lblNieznane = FindViewById<TextView>(Resource.Id.lblNieznane);
            lblInfo = FindViewById<TextView>(Resource.Id.lblInfo);

            // Created here but only started at the end of OnCreate, once the scanner and the
            // labels exist.
            timer2 = (new Timer(1000));
            timer2.Elapsed += Timer2_Elapsed;

            if (Program.JestDrukarka)
            {
                chAutoPrint.Visibility = ViewStates.Visible;
            }
            else
            {
                chAutoPrint.Visibility = ViewStates.Invisible;
            }

            btStart.Click += BtStart_Click;
            btStop.Click += BtStop_Click;
            btClear.Click += BtClear_Click;
            btPrint.Click += BtPrint_Click;
            btSave.Click += BtSave_Click;
            btEtykiety.Click += BtEtykiety_Click;

            timer = (new Timer(1000));
            timer.Elapsed += Timer_Elapsed;

            try
            {
                // A failure here is swallowed, so the screen stays usable but START never becomes
                // available because Timer2_Elapsed returns while skaner is null.
                skaner = new ClassBarcode(true);
                skaner.OnScan += Skaner_OnScan;
            }
            catch { }

            // Must run after the labels and buttons are found, as it writes to all of them.
            Wyzeruj();

            // BtStart_Click accepts only the exact text "START", so starting is impossible until
            // timer2's first tick finds the scanner idle.
            btStart.Text = "Skaner niegotowy";
            timer2.Enabled = true;
            timer2.Start();
        }


        private void BtEtykiety_Click(object sender, EventArgs e)
        {
            if (WTrakcieSkanowania)
            {
                Toast.MakeText(this, "Funkcja niedostępna w trakcie skanowania",ToastLength.Short).Show();
                return;
            }

            // Hands the action "etykiety" to the export screen under the key "akcja", with request
            // code 0.
            Intent intent = new Intent(this, typeof(ActivityEksportAdvanced));
            Bundle paczkaPrzekazania = new Bundle();
            paczkaPrzekazania.PutString("akcja", "etykiety");
            intent.PutExtras(paczkaPrzekazania);

            StartActivityForResult(intent, 0);
        }

        private void BtSave_Click(object sender, EventArgs e)
        {
            if (WTrakcieSkanowania)
            {
                Toast.MakeText(this, "Funkcja niedostępna w trakcie skanowania",ToastLength.Short).Show();
                return;
            }

            // Each mismatching EAN is looked up and added with quantity 1; the toast reports the
            // list length, not how many inserts took effect.
            foreach (string key in lstNiezgodne)
            {
                PriceChecker.ClassItem item = ClassSearch.Search(key);
                new SqlFx().DodajEtykiete(item, "", 1);
            }
            Toast.MakeText(this, "Dodano etykiety do listy: " + lstNiezgodne.Count, ToastLength.Short).Show();
        }

        private void BtPrint_Click(object sender, EventArgs e)
        {
            if (WTrakcieSkanowania)
            {
                Toast.MakeText(this, "Funkcja niedostępna w trakcie skanowania", ToastLength.Short).Show();
                return;
            }

            List<PriceChecker.ClassItem> _itemList = new List<PriceChecker.ClassItem>();
            List<PriceChecker.ClassItemPromo> _promoList = new List<PriceChecker.ClassItemPromo>();
            List<enumRodzajEtykiety> _typyList = new List<enumRodzajEtykiety>();
            List<int> _iloscList = new List<int>();

            // Builds four parallel lists, one entry per mismatching EAN at the same index, which
            // PrintPolka consumes together.
            for (int i = 0; i < lstNiezgodne.Count; i++)
            {
                string EAN = lstNiezgodne[i].ToString();

                PriceChecker.ClassItem Item = ClassSearch.Search(EAN);
                // Falls back to SearchDodatkowe and puts the scanned EAN on the result, so
                // CheckPromo below receives the scanned code.
                if (!Item.Found)
                {
                    Item = ClassSearch.SearchDodatkowe(EAN);
                    Item.EAN = EAN;
                }

                PriceChecker.ClassItemPromo prom = ClassSearch.CheckPromo(Item.EAN, Item.ITM8);
                enumRodzajEtykiety rodzaj = enumRodzajEtykiety.Standardowa;

                // The label type starts as Standardowa. In a promotion where the system sale price
                // equals the promo price, the two inner conditions are complementary: stara 5.99
                // and promocyjna 4.99 give Promocyjna, while stara 4.99 and promocyjna 4.99 give
                // PromocyjnaTaSamaCena.
                if (prom.IsPromo) //jeżeli pozycja jest w promocji to musimy sprawdzić dlaczego Szatan
                {
                    if (Item.CenaSprzedazy == prom.promocyjna) //jeżeli cena skanu zgodna z promocyjną
                    {
                        if (prom.stara > prom.promocyjna) //jeżeli aktualna cena promocyjna jest niższa 
                        {
                            rodzaj = enumRodzajEtykiety.Promocyjna; //drukujemy etykietę promocyjną
                        }

                        if (prom.promocyjna >= prom.stara) //jeżeli aktualna cena promocyjna jest wyższa lub taka sama
                        {
                            rodzaj = enumRodzajEtykiety.PromocyjnaTaSamaCena; //drukujemy etykietę standardową
                        }
                    }
                    else //jeżeli cena skanu inna niż promocyjna to sprawdzamy dla standardowej
                    {
                        rodzaj = enumRodzajEtykiety.Standardowa; //drukujemy standardową
                    }
                }

                _itemList.Add(Item);
                _promoList.Add(prom);
                _typyList.Add(rodzaj);
                _iloscList.Add(1);
            }

            if (_itemList.Count > 0)
            {
                ClassWydrukEtykiet wyd = new ClassWydrukEtykiet(this);
                wyd.PrintPolka(_itemList, _promoList, _typyList, _iloscList);
            }

            // Runs on the UI thread, so the screen is blocked for 1.5 s before the toast appears.
            Thread.Sleep(1500);
            Toast.MakeText(this, "Trwa wydruk etykiet...", ToastLength.Short).Show();
        }

        private void BtClear_Click(object sender, EventArgs e)
        {
            if (WTrakcieSkanowania)
            {
                Toast.MakeText(this, "Funkcja niedostępna w trakcie skanowania",ToastLength.Short).Show();
                return;
            }

            Wyzeruj();
        }

        private void Timer2_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (skaner == null) return;
            // A pending read while idle marks the scanner as not ready: START is relabelled and
            // the scanner is stopped and disabled; otherwise the next tick restores "START".
            if (skaner.IsReadPending)
            {
                RunOnUiThread(() => { btStart.Text = "Skaner niegotowy"; });
                skaner.AutoScanStop();
                skaner.DisableInThread();
            }
            else
            {
                RunOnUiThread(() => { btStart.Text = "START"; });
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //czynności wykonywane co sekundę

            if ((DateTime.Now - LastScanStamp).TotalSeconds > 10) //jak koniec z czasu to stop i zwalniamy skaner
            {
                // More than 10 s since the last scan, or since START when nothing was read, ends
                // the session; BtStop_Click runs here on the timer thread, which is why its view
                // changes go through RunOnUiThread.
                BtStop_Click(null, null);

                RunOnUiThread(() =>
                {
                chAutoPrint.Enabled = true;
                });
            }
        }

        private void Wyzeruj()
        {
            // Clears the counters, labels and info text, hides the buttons that need results, and
            // replaces all four lists; it writes views directly, so it must run on the UI thread.
            intNiezgodne = intUnikalne = intZeskanowane = intZgodne = intNieznane = 0;
            lblNiezgodne.Text = intNiezgodne.ToString();
            lblUnikalne.Text = intUnikalne.ToString();
            lblZeskanowane.Text = intZeskanowane.ToString();
            lblZgodne.Text = intZgodne.ToString();
            lblNieznane.Text = intNieznane.ToString();
            lblInfo.Text = "";
            btClear.Visibility = ViewStates.Invisible;
            btPrint.Visibility = ViewStates.Invisible;
            btSave.Visibility = ViewStates.Invisible;

            lstUnikalne = new List<string>();
            lstZgodne = new List<string>();
            lstNiezgodne = new List<string>();
            lstNieznane = new List<string>();
        }

        /// <summary>
        /// All counters except intZeskanowane track the sizes of their lists; intZeskanowane counts
        /// every processed code, repeats included.
        /// </summary>
        int intZeskanowane = 0;
        int intUnikalne = 0;
        int intZgodne = 0;
        int intNiezgodne = 0;
        int intNieznane = 0;


        private void BtStop_Click(object sender, EventArgs e)
        {
            if (skaner == null) return;

            RunOnUiThread(() =>
            {
                chAutoPrint.Enabled = true;
            });

            // The checkbox cannot change during a session, so it still tells whether
            // OpenConnection ran at start; close errors are ignored.
            if (chAutoPrint.Checked) //zamykamy połączenie bluetooth jeżeli był aktywny
            {
                try
                {
                    thePrinterConn.Close();
                }
                catch { }
            }

            // Restores the idle state: no idle-timeout checks, white background, scanner stopped
            // and disabled, and timer2 polling again.
            timer.Stop();
            RunOnUiThread(() => { this.FindViewById<LinearLayout>(Resource.Id.linearLayout2).SetBackgroundColor(Android.Graphics.Color.White); });
            skaner.AutoScanStop();
            skaner.DisableInThread();
            timer2.Start();

            WTrakcieSkanowania = false;
        }

        private void BtStart_Click(object sender, EventArgs e)
        {
            if (skaner == null) return;
            // Ties starting to timer2's last readiness result.
            if (btStart.Text != "START") return;

            if (WTrakcieSkanowania) return;

            chAutoPrint.Enabled = false;

            // Stopped so that timer2's polling does not stop and disable the scanner during the
            // session.
            timer2.Stop();

            
            if (chAutoPrint.Checked) //rozpoczynamy połączenie przez bluetooth z drukarką
            {
                bool blnCOn = false;

                // On failure the start is abandoned and only the checkbox is re-enabled; scanning
                // does not begin.
                blnCOn = OpenConnection();

                if (!blnCOn)
                {
                    chAutoPrint.Enabled = true;
                    Toast.MakeText(this, "Próba połączenia z drukarką zakończyła się niepowodzeniem", ToastLength.Short).Show();
                    return;
                }
                else
                {
                    Toast.MakeText(this, "Połączono z drukarką", ToastLength.Short).Show();
                }
            }

            //start RF !!!
            this.FindViewById<LinearLayout>(Resource.Id.linearLayout2).SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFDA8A"));
            // Starts continuous scanning; results arrive through Skaner_OnScan.
            skaner.AutoScanStart();

            // Resets the idle window so the 10 s timeout counts from the moment of START.
            LastScanStamp = DateTime.Now;
            WTrakcieSkanowania = true;
            timer.Start();
        }

        public override void OnBackPressed()
        {
            // Both timers are stopped before the scanner is released, so no tick reaches it
            // afterwards.
            timer.Stop();
            timer2.Stop();
            if (skaner != null)
            {
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            base.OnBackPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Re-enables the scanner each time the screen returns to the foreground.
            if (skaner != null) skaner.EnableInThread();
        }

        private void Skaner_OnScan(Symbol.XamarinEMDK.Barcode.ScanDataCollection.ScanData data)
        {
            string _labelType = "";
            string _barcode = "";
            string _strDebug = "";

            if (data != null)
            {
                // Every non-null scan keeps the session alive, including codes that are ignored
                // below.
                LastScanStamp = DateTime.Now; //zapamiętujemy czas ostatniego skanu

                _labelType = "";
                _barcode = "";
                // Carriage returns and line feeds are removed before the empty check, so a code of
                // only line breaks is dropped.
                _barcode = data.Data.Replace("\r", "").Replace("\n", "");

                if (_barcode == "") return;

                _labelType = data.LabelType.ToString();

                // Only Datamatrix codes containing ";" are processed: for "5901234123457;12.99"
                // the EAN is "5901234123457" and the price text "12.99". Other label types are
                // ignored, and any exception while splitting or processing is swallowed.
                if (data.LabelType == Symbol.XamarinEMDK.Barcode.ScanDataCollection.LabelType.Datamatrix)
                {
                    try
                    {
                        if (_barcode.Contains(";"))
                        {
                            _strDebug = _barcode;
                            _barcode = _barcode.Split(';')[0];
                            ProcesujSkan(_barcode, _strDebug.Split(';')[1]);
                        }
                    }
                    catch { }
                }
            }
            // Every callback ends with a 50 ms pause, whether or not the code was processed.
            Thread.Sleep(50);
        }

        private void ProcesujSkan(string ean, string cena)
        {
            // Counts every processed code, even one that is rejected as a repeat.
            intZeskanowane++;
            // A repeated EAN updates only the scanned counter and returns, so each EAN is compared
            // once per session.
            if (lstUnikalne.IndexOf(ean) == -1)
            {
                //unikalne
                lstUnikalne.Add(ean);
                intUnikalne++;
            }
            else
            {
                //zeskanowane
                RunOnUiThread(() =>
                {
                lblZeskanowane.Text = intZeskanowane.ToString();
                });

                return;
            }

            PriceChecker.ClassItem Item = ClassSearch.Search(ean);

            if (Item.Found)
            {
                RunOnUiThread(() =>
                {
                lblInfo.Text = Item.EAN + "\n" + Item.Nazwa;
                });

                decimal _systemowaCena = Item.CenaSprzedazy;
                decimal _skanCena = 0;
                try
                {
                    // Parses with the current culture; if that fails, the dot is replaced by a
                    // comma and tried again, and if that fails too the price is taken as equal to
                    // the system price, so an unreadable price counts as matching.
                    _skanCena = decimal.Parse(cena);
                }
                catch 
                {
                    try
                    {
                        _skanCena = decimal.Parse(cena.Replace(".", ","));
                    }
                    catch
                    {
                        _skanCena = _systemowaCena;
                    }
                }

                // Any difference, even a single grosz, counts as a mismatch: 12.99 against 12.98
                // adds the EAN to lstNiezgodne and plays a beep.
                if (_systemowaCena != _skanCena)
                {
                    lstNiezgodne.Add(ean);
                    intNiezgodne++;
                    RunOnUiThread(() =>
                    {
                    try
                    {
                        new Ecadencier.Klasy.Common().PlaySound(this, Resource.Raw.beep_w8);
                    }
                    catch { }
                    });

                    // Auto-printing runs on the UI thread because AutoPrint may show a toast and
                    // stop the session.
                    if (chAutoPrint.Checked) //drukujemy jeżeli checkbox zaznaczony
                    {
                        RunOnUiThread(() =>
                        {
                        AutoPrint(ean);
                        });
                    }
                }
                else
                {
                    lstZgodne.Add(ean);
                    intZgodne++;
                }
            }
            else
            {
                // EANs not found by Search are counted as unknown, with no comparison and no info
                // text.
                if (lstNieznane.IndexOf(ean) == -1)
                {
                    lstNieznane.Add(ean);
                    intNieznane++;
                }
            }

            // Refreshes all counters; Clear appears after the first code, Save after the first
            // mismatch, and Print also needs a configured printer.
            RunOnUiThread(() =>
            {
            lblNiezgodne.Text = intNiezgodne.ToString();
            lblUnikalne.Text = intUnikalne.ToString();
            lblZeskanowane.Text = intZeskanowane.ToString();
            lblZgodne.Text = intZgodne.ToString();
            lblNieznane.Text = intNieznane.ToString();
            if (intZeskanowane > 0) btClear.Visibility = ViewStates.Visible;
            if (intNiezgodne > 0)
            {
                btSave.Visibility = ViewStates.Visible;
                if (Program.JestDrukarka)
                {
                    btPrint.Visibility = ViewStates.Visible;
                }
            }
            });
        }

        private void AutoPrint(string ean)
        {
            // Uses the same label-type rule as BtPrint_Click, but without the SearchDodatkowe
            // fallback.
            PriceChecker.ClassItem Item = ClassSearch.Search(ean);

            PriceChecker.ClassItemPromo prom = ClassSearch.CheckPromo(Item.EAN, Item.ITM8);
            enumRodzajEtykiety rodzaj = enumRodzajEtykiety.Standardowa;

            if (prom.IsPromo) //jeżeli pozycja jest w promocji to musimy sprawdzić dlaczego Szatan
            {
                if (Item.CenaSprzedazy == prom.promocyjna) //jeżeli cena skanu zgodna z promocyjną
                {
                    if (prom.stara > prom.promocyjna) //jeżeli aktualna cena promocyjna jest niższa 
                    {
                        rodzaj = enumRodzajEtykiety.Promocyjna; //drukujemy etykietę promocyjną
                    }

                    if (prom.promocyjna >= prom.stara) //jeżeli aktualna cena promocyjna jest wyższa lub taka sama
                    {
                        rodzaj = enumRodzajEtykiety.PromocyjnaTaSamaCena; //drukujemy etykietę standardową
                    }
                }
                else //jeżeli cena skanu inna niż promocyjna to sprawdzamy dla standardowej
                {
                    rodzaj = enumRodzajEtykiety.Standardowa; //drukujemy standardową
                }
            }


            ClassWydrukEtykiet wyd = new ClassWydrukEtykiet(this);
            // Builds the ZPL for one shelf label; an empty string means nothing is sent.
            string strZPL = wyd.PrintPolkaGetZPL(Item, prom, rodzaj);

            if (strZPL == "") return;

            try
            {
                // The ZPL is encoded with code page 1250 and written to the connection opened in
                // OpenConnection.
                var mBytes = Encoding.GetEncoding(1250).GetBytes(strZPL);
                thePrinterConn.Write(mBytes);
            }
            catch (Exception x)
            {
                // A write failure shows the error, ends the session through BtStop_Click and plays
                // a sound; failures in those steps are ignored.
                Toast.MakeText(this, x.Message, ToastLength.Short).Show();
                try
                {
                    BtStop_Click(null, null);
                }
                catch { }
                try
                {
                    new Ecadencier.Klasy.Common().PlaySound(this, Resource.Raw.sndlabel);
                }
                catch { }
            }
        }

        private bool OpenConnection() //zwraca true jak wszystkos ok;
        {
            // The printer address is read from Parametry only when no connection object exists
            // yet.
            if (thePrinterConn == null)
            {
                thePrinterConn = new Zebra.Sdk.Comm.BluetoothConnection(Ecadencier.Klasy.Parametry.BTPrinterMacAddress);
            }
            try
            {
                thePrinterConn.Open();
                // Set only after a successful Open; the Polish comment gives the reason.
                thePrinterConn.TimeToWaitBeforeClose = 50; //to jest ważne by mieć czas przetworzyć wszystko co było skierowane
                //to powinno rozwiązać problem z znikającymi etykietami co siedem
            }
            catch (Exception)
            {
                // A failed Open replaces the connection object, so the next attempt starts from an
                // unopened connection, and false makes BtStart_Click abandon the start.
                thePrinterConn = new Zebra.Sdk.Comm.BluetoothConnection(Ecadencier.Klasy.Parametry.BTPrinterMacAddress);
                return false;
            }

            return true;
        }
    }
}
