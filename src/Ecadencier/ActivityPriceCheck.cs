/*
 * Runs a portrait price-check screen. A scanned or typed code is looked up with
 * ClassSearch.SearchListWszedzie, and the first result is shown across labels, picture badges and
 * buttons. The button handlers then act on that product by opening child activities, list dialogs
 * or full-screen popups. The Items list is the state the handlers share, and they read the shown
 * product from Items[0]. Scanner input is paused with skaner.DisableInThread before a dialog or
 * child screen and resumed with EnableInThread once it closes, including from OnActivityResult,
 * Popup_DismissEvent and OnResume.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Ecadencier.Klasy;
using Newtonsoft.Json;
using PriceChecker;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Timers;
using static Android.Provider.Telephony;
using Thread = System.Threading.Thread;

namespace Ecadencier
{
    /// <summary>
    /// Locks the activity to portrait orientation; Android uses the Label string as its title.
    /// </summary>
    [Activity(Label = "ActivitySkanowanie", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityPriceCheck : Activity
    {
        /// <summary>
        /// Wraps the barcode scanner, which OnCreate creates. Its OnScan event feeds Skaner_OnScan,
        /// and OnBackPressed deinitialises and disposes it.
        /// </summary>
        ClassBarcode skaner;
        /// <summary>
        /// When this is not empty, ShowItem writes it back into textBox1 after every lookup; it
        /// starts out empty.
        /// </summary>
        String InitialCode = "";
        bool InitialCodeItm8 = false;
        /// <summary>
        /// Holds the results of the last lookup. Searchitem and request code 21 replace it as a
        /// whole, and the handlers read the shown product from Items[0], so an empty list means no
        /// product is on screen and most action buttons are hidden.
        /// </summary>
        private List<ClassItem> Items = new List<ClassItem>();
        /// <summary>
        /// Searchitem sets CurrentItem to 0 and TotalItems to the result count; TotalItems decides
        /// which detail labels reappear after a search.
        /// </summary>
        int CurrentItem, TotalItems;
        Button button_search;

        EditText textBox1;
        /// <summary>
        /// labelProm2 is drawn struck through, as set in OnCreate, and labelInfo doubles as the tap
        /// target for the copy menu.
        /// </summary>
        TextView label_lastupdate, labelInfo, labelNazwa, labelCenaSP, labelCenaZ, labelPromData, labelProm, labelProm2, labelFaceInfo, labelDetencja, labelDodatkowe, labelITM, labelDLV, labelOkresyTygodniowe, labelLikwidacje, labelOkresy, label30dni;

        Button buttonNaklejka, buttonPrzecena, buttonStrata, buttonKompletuj, buttonIlosci, buttonEtykieta, buttonPrint, buttonOkresyTygodniowe, buttonDostawy;
        ImageButton pictureBoxTowarTop, pictureBoxTowarCadencier, pictureBoxTowarCC, pictureBoxTowarN, pictureBoxTowarNK;

        System.Timers.Timer timerStrata;
        bool WidokOkresy;
        /// <summary>
        /// Counts lookups in demo mode; Searchitem shows the demo notice when it reaches 10 and
        /// then resets it to 0.
        /// </summary>
        int toggle;

        /// <summary>
        /// Dispatches child results by request code: 0 comes back from ActivityIlosciDodatkowe, 1
        /// from ActivityPrzecena and 21 from ActivitySearch, while 2 only restores scanning and
        /// focus. Returned items travel as JSON in Intent.ExtraText; prices, dates and flags travel
        /// as separate named extras.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            if (requestCode == 0)
            {
                if (resultCode == Result.Ok)
                {
                    // The child returns the edited item as JSON. It replaces Items[0], so later
                    // actions use the updated copy, and only the labelDodatkowe area is redrawn,
                    // not the whole screen.
                    ClassItem i = JsonConvert.DeserializeObject<ClassItem>(data.GetStringExtra(Intent.ExtraText));

                    Items[0] = i;
                    labelDodatkowe.Text = i.InfoDodatkowe;
                    labelDodatkowe.SetBackgroundColor(new Color(i.Kolor));
                    // Kolor is an ARGB int. Only a pure black background gets white text; any
                    // other colour gets black text.
                    if (i.Kolor == Android.Graphics.Color.Black.ToArgb())
                    {
                        labelDodatkowe.SetTextColor(Android.Graphics.Color.White);
                    }
                    else
                    {
                        labelDodatkowe.SetTextColor(Android.Graphics.Color.Black);
                    }

                }
                // Scanning resumes whether the child returned OK or was cancelled, pairing with
                // the DisableInThread call in ButtonIlosci_Click.
                skaner.EnableInThread();
            }
            if (requestCode == 1)
            {
                if (resultCode == Result.Ok)
                {
                    // Przyczyna stays empty unless ZapisujPrzyczynePrzeceny asks for a reason.
                    // Cancelling the reason dialog drops the whole markdown without saving and
                    // resumes scanning.
                    string Przyczyna = "";
                    if (Parametry.ZapisujPrzyczynePrzeceny == true)
                    {
                        WyborLista w = new WyborLista(this, Program.ListaPrzyczynPrzeceny, "Powód przeceny");
                        if (w.ShowDialog() != MessageBox.DialogResult.OK)
                        {
                            skaner.EnableInThread();
                            return;
                        }
                        else
                        {
                            Przyczyna = w.Nazwa;
                        }
                    }



                    Toast.MakeText(this.BaseContext, "Dodaję przecenę...", ToastLength.Short).Show();
                    // NowaCena and NowaIlosc go through decimal.Parse and DataWaznosci through
                    // DateTime.Parse, all under the current culture, so text in another format
                    // throws FormatException here. CheckBox defaults to false when the extra is
                    // absent.
                    new SqlFx().DodajPrzecene(Items[0], Program.Uzytkownik.Nazwa, decimal.Parse(data.GetStringExtra("NowaCena")), DateTime.Parse(data.GetStringExtra("DataWaznosci")), data.GetBooleanExtra("CheckBox", false), decimal.Parse(data.GetStringExtra("NowaIlosc")), Przyczyna);


                    skaner.EnableInThread();

                    textBox1.RequestFocus();

                }
            }
            if (requestCode == 2)
            {
                if (resultCode == Result.Ok)
                {
                    // On OK this code only resumes scanning and returns focus to the input box.
                    skaner.EnableInThread();
                    textBox1.RequestFocus();
                }
            }
            if (requestCode == 21)
            {
                if (resultCode == Result.Ok)
                {
                    skaner.EnableInThread();

                    // The product picked on the search screen becomes the only entry. Searchitem
                    // then looks it up again by its EAN, which rebuilds Items from ClassSearch and
                    // redraws the screen, so this single entry is replaced straight away.
                    ClassItem i = JsonConvert.DeserializeObject<ClassItem>(data.GetStringExtra(Intent.ExtraText));
                    Items = new List<ClassItem>();
                    Items.Add(i);

                    Searchitem(Items[0].EAN, "");

                }

            }
        }

        /// <summary>
        /// Picks the ET40 layout when Program.Model is ET40 and the default layout otherwise, then
        /// binds every view by id, hooks the click and key handlers, creates the scanner and clears
        /// the screen. All view fields must be bound before ShowEmptyItem runs, because it writes
        /// to each of them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.ActivityPriceCheck40);
            }
            else
            {
                SetContentView(Resource.Layout.ActivityPriceCheck);
            }

            button_search = FindViewById<Button>(Resource.Id.button1);
            textBox1 = FindViewById<EditText>(Resource.Id.editText1);
            label_lastupdate = FindViewById<TextView>(Resource.Id.label_lastupdate);
            labelInfo = FindViewById<TextView>(Resource.Id.textView8);
            labelNazwa = FindViewById<TextView>(Resource.Id.textViewNazwa);
            labelCenaSP = FindViewById<TextView>(Resource.Id.textViewCenaSP);
            labelCenaZ = FindViewById<TextView>(Resource.Id.textViewCenaZ);
            labelPromData = FindViewById<TextView>(Resource.Id.textViewPromData);
            labelProm = FindViewById<TextView>(Resource.Id.textViewProm);
            labelProm2 = FindViewById<TextView>(Resource.Id.textViewProm2);
            labelFaceInfo = FindViewById<TextView>(Resource.Id.labelFaceInfo);
            labelDetencja = FindViewById<TextView>(Resource.Id.labelDetencja);
            labelDodatkowe = FindViewById<TextView>(Resource.Id.labelDodatkowe);
            labelITM = FindViewById<TextView>(Resource.Id.textView10);
            labelDLV = FindViewById<TextView>(Resource.Id.textViewDLV);

            labelLikwidacje = FindViewById<TextView>(Resource.Id.textViewLikwidacje);
            labelOkresy = FindViewById<TextView>(Resource.Id.textViewOkresy);
            label30dni = FindViewById<TextView>(Resource.Id.TextView30dni);


            labelProm2.PaintFlags = Android.Graphics.PaintFlags.StrikeThruText;

            buttonNaklejka = FindViewById<Button>(Resource.Id.buttonNaklejka);
            buttonPrzecena = FindViewById<Button>(Resource.Id.buttonPrzecena);
            buttonStrata = FindViewById<Button>(Resource.Id.buttonStrata);
            buttonKompletuj = FindViewById<Button>(Resource.Id.buttonKompletuj);
            buttonIlosci = FindViewById<Button>(Resource.Id.buttonIlosci);
            buttonEtykieta = FindViewById<Button>(Resource.Id.buttonEtykieta);
            buttonPrint = FindViewById<Button>(Resource.Id.buttonPrint);
            buttonOkresyTygodniowe = FindViewById<Button>(Resource.Id.buttonOkresyTygodniowe);
            buttonDostawy = FindViewById<Button>(Resource.Id.buttonDostawy);

            pictureBoxTowarTop = FindViewById<ImageButton>(Resource.Id.pictureBoxTowarTop);
            pictureBoxTowarCadencier = FindViewById<ImageButton>(Resource.Id.pictureBoxTowarCadencier);
            pictureBoxTowarCC = FindViewById<ImageButton>(Resource.Id.pictureBoxTowarCC);
            pictureBoxTowarN = FindViewById<ImageButton>(Resource.Id.pictureBoxTowarN);
            pictureBoxTowarNK = FindViewById<ImageButton>(Resource.Id.pictureBoxTowarNK);
            pictureBoxTowarTop.Click += PictureBoxTowarTop_Click;
            pictureBoxTowarCadencier.Click += PictureBoxTowarCadencier_Click;
            pictureBoxTowarN.Click += PictureBoxTowarN_Click;
            pictureBoxTowarCC.Click += PictureBoxTowarCC_Click;
            pictureBoxTowarNK.Click += PictureBoxTowarNK_Click;

            // With a hardware keyboard, three buttons show the F1, F2 and F3 shortcuts that
            // TextBox1_KeyPress maps to ButtonOkresyTygodniowe_Click, ButtonPrint_Click and
            // ButtonDostawy_Click.
            if (Program.Keyboard == true)
            {
                buttonOkresyTygodniowe.Text = "Dane sprzedaży F1";
                buttonPrint.Text = "Wydruk cenówki F2";
                buttonDostawy.Text = "Dostawy F3";
            }

            button_search.Click += Button_search_Click;

            textBox1.KeyPress += TextBox1_KeyPress;

            // This subscription binds to the two-argument ButtonStrata_Click, the only overload
            // that matches the EventHandler signature.
            buttonStrata.Click += ButtonStrata_Click;
            buttonEtykieta.Click += ButtonEtykieta_Click;
            buttonIlosci.Click += ButtonIlosci_Click;
            buttonKompletuj.Click += ButtonKompletuj_Click;
            buttonNaklejka.Click += ButtonNaklejka_Click;
            buttonOkresyTygodniowe.Click += ButtonOkresyTygodniowe_Click;
            buttonPrint.Click += ButtonPrint_Click;
            buttonPrzecena.Click += ButtonPrzecena_Click;
            buttonDostawy.Click += ButtonDostawy_Click;


            // The scanner is created after the views are bound, because Skaner_OnScan writes to
            // textBox1 and the labels as soon as a scan arrives.
            skaner = new ClassBarcode();
            skaner.OnScan += Skaner_OnScan;
            ShowEmptyItem();
            // labelInfo is made clickable so that a tap opens the copy menu in LabelInfo_Click.
            labelInfo.Clickable = true;
            labelInfo.Click += LabelInfo_Click;

            textBox1.RequestFocus();

        }

        /// <summary>
        /// Each of the five badge handlers only shows a toast naming a list; ShowItem decides which
        /// badges are visible.
        /// </summary>
        private void PictureBoxTowarNK_Click(object sender, EventArgs e)
        {
            Toast.MakeText(this, "Towar na liście Najtańszy w kategorii", ToastLength.Short).Show();
        }

        private void PictureBoxTowarCC_Click(object sender, EventArgs e)
        {
            Toast.MakeText(this, "Towar na liście Dyskont Cena", ToastLength.Short).Show();
        }

        private void PictureBoxTowarN_Click(object sender, EventArgs e)
        {
            Toast.MakeText(this, "Towar na liście  Nowości", ToastLength.Short).Show();
        }

        private void PictureBoxTowarCadencier_Click(object sender, EventArgs e)
        {
            Toast.MakeText(this, "Towar na liście  Cadencier", ToastLength.Short).Show();
        }

        private void PictureBoxTowarTop_Click(object sender, EventArgs e)
        {
            Toast.MakeText(this, "Towar na liście  TOP", ToastLength.Short).Show();
        }

        /// <summary>
        /// Opens a copy menu anchored to the right of labelNazwa, but only when a found product
        /// with a non-empty name is on screen. An empty Items list, or a null or not-found first
        /// entry, does nothing.
        /// </summary>
        private void LabelInfo_Click(object sender, EventArgs e)
        {
            if (Items.Count == 0 || Items[0] == null) return;
            if (Items[0].Found == false) return;
            if (Items[0].Nazwa == "") return;

            PopupMenu menu = new PopupMenu(this, labelNazwa, Android.Views.GravityFlags.Right);
            menu.MenuInflater.Inflate(Resource.Menu.popupmenu, menu.Menu);

            menu.MenuItemClick += Popup_MenuItemClick;

            menu.Show();
        }

        /// <summary>
        /// Copies either the EAN or the name of Items[0] to the clipboard, depending on the chosen
        /// menu entry, and ignores any other entry. Items[0] can be read directly because
        /// LabelInfo_Click shows the menu only when it exists.
        /// </summary>
        void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            if (e.Item.ItemId == Resource.Id.action_copy_ean)
            {
                // Gets a handle to the clipboard service.
                ClipboardManager clipboard = (ClipboardManager)this.GetSystemService(ClipboardService);
                // Creates a new text clip to put on the clipboard
                clipboard.Text = Items[0].EAN;

                RunOnUiThread(() =>
                {
                    Toast.MakeText(this.BaseContext, "Skopiowano EAN towaru do schowka", ToastLength.Short).Show();

                });
            }

            if (e.Item.ItemId == Resource.Id.action_copy_name)
            {
                // Gets a handle to the clipboard service.
                ClipboardManager clipboard = (ClipboardManager)this.GetSystemService(ClipboardService);
                // Creates a new text clip to put on the clipboard
                clipboard.Text = Items[0].Nazwa;


                RunOnUiThread(() =>
                {
                    Toast.MakeText(this.BaseContext, "Skopiowano nazwę towaru do schowka", ToastLength.Short).Show();

                });
            }
        }

        /// <summary>
        /// Builds a fixed-width delivery table from ClassSearch.SearchCenyZakupu and shows it in a
        /// full-screen popup; when the query returns no rows, nothing is shown. Scanning is paused
        /// while the popup is open and resumed by Popup_DismissEvent.
        /// </summary>
        private void ButtonDostawy_Click(object sender, EventArgs e)
        {
            if (Items == null) return;
            if (Items.Count == 0) return;

            DataTable dt = ClassSearch.SearchCenyZakupu(Items[0].EAN, Items[0].ITM8);
            if (dt.Rows.Count == 0) return;

            string msg = "Dostawy:\r\n";
            msg = msg + "Data        ";
            msg = msg + "Cena Z  ";
            msg = msg + "Ilość ";
            msg = msg + "Termin    ";
            msg = msg + "\r\n";
            msg = msg + "--------------------------------------------\r\n";

            foreach (DataRow dr in dt.Rows)
            {
                // Columns are left-aligned by padding: the date to 12 characters, the price to 8,
                // the quantity to 6 and the term to 11. For example, cz 12.5 prints as 12.50 plus
                // three spaces, and ilosc 2.5 prints as 2.5 because the 0.## format drops trailing
                // zeros.
                string wiersz = Convert.ToDateTime(dr["data"]).ToString("yyyy-MM-dd").PadRight(12, ' ');
                wiersz = wiersz + Convert.ToDecimal(dr["cz"]).ToString("0.00").PadRight(8, ' ');
                wiersz = wiersz + Convert.ToDecimal(dr["ilosc"]).ToString("0.##").PadRight(6, ' ');
                // The term column stays blank when the field is empty, cannot be read as a date,
                // or is not later than the fixed cutoff in the test; any conversion error is
                // swallowed.
                string termin = "";
                try
                {
                    if (dr["termin"].ToString() != "" && Convert.ToDateTime(dr["termin"]) > DateTime.Parse("2010-01-01"))
                        termin = Convert.ToDateTime(dr["termin"]).ToString("yyyy-MM-dd");
                }
                catch { }
                wiersz = wiersz + termin.PadRight(11, ' ');
                // The order number is kept only when it is not a plain integer. If long.Parse
                // succeeds the column stays empty; otherwise the raw text is used, cut to 10
                // characters, so ABC123456789 becomes ABC1234567.
                string nrZamowienia = "";
                try
                {
                    long.Parse(dr["nrzamitm"].ToString());
                }
                catch
                {
                    nrZamowienia = dr["nrzamitm"].ToString();
                }
                if (nrZamowienia.Length > 10) nrZamowienia = nrZamowienia.Substring(0, 10);
                wiersz = wiersz + nrZamowienia;
                wiersz = wiersz + "\r\n";
                msg = msg + wiersz;
            }

            if (msg == "") return;

            skaner.DisableInThread();

      
            // The popup is sized to the display size read from the screen view. It is focusable
            // and touch-modal with outside touches disabled, so it stays open until dismissed, and
            // Popup_DismissEvent then re-enables scanning.
            View layout = LayoutInflater.Inflate(Resource.Layout.popuplayout, null);
           

            PopupWindow popupWindow = new PopupWindow();


            Android.Graphics.Point size = new Android.Graphics.Point();
            FindViewById(Resource.Id.screen).Display.GetSize(size);

            popupWindow.Height = size.Y;
            popupWindow.Width = size.X;
            
            TextView textView = layout.FindViewById<TextView>(Resource.Id.textPopup);
            textView.Text = msg;

            // Set background color
            popupWindow.SetBackgroundDrawable(GetDrawable(Resource.Drawable.backgroundpopup));
            // Set event on dismiss popup
            popupWindow.DismissEvent += Popup_DismissEvent;

            //Set Focusable and touchable to popup
            popupWindow.Focusable = true;
            popupWindow.Touchable = true;

            popupWindow.OutsideTouchable = false;
            popupWindow.TouchModal = true;

            // Set layout view in Popup
            popupWindow.ContentView = layout;

            // Finally show popup in current activity
            popupWindow.ShowAtLocation(FindViewById(Resource.Id.screen), Android.Views.GravityFlags.Center, 0, 0);
        }

        /// <summary>
        /// Starts ActivityPrzecena with request code 1 for the current product; with no results, it
        /// only reselects and focuses the input box. The reason list is loaded first because
        /// OnActivityResult may show it once the new price comes back.
        /// </summary>
        private void ButtonPrzecena_Click(object sender, EventArgs e)
        {
            if (Items == null)
            {
                textBox1.SelectAll();
                textBox1.RequestFocus();
                return;
            }
            if (Items.Count == 0)
            {
                textBox1.SelectAll();
                textBox1.RequestFocus();
                return;
            }

            // Program.ListaPrzyczynPrzeceny is loaded once from przyczynyprzecen.txt in the
            // application folder and then reused while it is not null. If ReadXml fails for any
            // reason, a default table of five reasons is built and written back with its schema,
            // so later reads can load it.
            if (Program.ListaPrzyczynPrzeceny == null)
            {
                try
                {
                    Program.ListaPrzyczynPrzeceny = new DataTable();
                    Program.ListaPrzyczynPrzeceny.ReadXml(System.IO.Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"));
                }
                catch
                {
                    Program.ListaPrzyczynPrzeceny = new DataTable();
                    Program.ListaPrzyczynPrzeceny.TableName = "PrzyczynyPrzecen";
                    Program.ListaPrzyczynPrzeceny.Columns.Add("nazwa");
                    Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Bliski koniec terminu przydatności" });
                    Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Końcówka serii" });
                    Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Promocja" });
                    Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Przecena zwykła" });
                    Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Przecena na krótkich kodach" });
                    Program.ListaPrzyczynPrzeceny.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"), XmlWriteMode.WriteSchema);
                }
            }

            // The INFO extra holds the name cut to its first 20 characters, then a newline with
            // the sale price and stock, each formatted with two decimals.
            string info = Items[0].Nazwa.Length > 20 ? Items[0].Nazwa.Substring(0, 20) : Items[0].Nazwa;
            info = info + "\nCs=" + Items[0].CenaSprzedazy.ToString("0.00") + " Stan=" + Items[0].StanMag.ToString("0.00");

            skaner.DisableInThread();

            Android.Content.Intent intent = new Android.Content.Intent(this, typeof(Ecadencier.Activities.ActivityPrzecena));
            Bundle extras = new Bundle();
            extras.PutString("INFO", info);
            // The whole item travels as JSON. When the result comes back, OnActivityResult saves
            // the markdown against Items[0] as it is at that moment.
            extras.PutString("ITEM", JsonConvert.SerializeObject(Items[0]));
            intent.PutExtras(extras);
            StartActivityForResult(intent, 1);

        }

        /// <summary>
        /// Prints a shelf label for Items[0] through ClassWydrukEtykiet.PrintPolka. It chooses
        /// Standardowa, Promocyjna or PromocyjnaTaSamaCena from the offer returned by
        /// ClassSearch.CheckPromo. Without a defined printer it only shows a toast, and when there
        /// is no offer the label stays standard.
        /// </summary>
        private void ButtonPrint_Click(object sender, EventArgs e)
        {
            if (Items == null) return;
            if (Items.Count == 0) return;
            if (!Program.JestDrukarka)
            {
                Toast.MakeText(this, "Brak zdefiniowanej drukarki etykiet...", ToastLength.Short).Show();
                return;
            }

            PriceChecker.ClassItem i = Items[0];

            PriceChecker.ClassItemPromo Oferta = ClassSearch.CheckPromo(Items[0].EAN, Items[0].ITM8);
            enumRodzajEtykiety rodzaj = enumRodzajEtykiety.Standardowa;

            if (!Oferta.IsPromo)
            {
                //etykieta standardowa
            }
            else
            {
                // Automatic mode picks the type without asking. The offer must be active today,
                // with start and end inclusive, and the sale price must equal the promo price.
                // Example: old 5.99, promo 4.99 and sale price 4.99 give Promocyjna; old 4.99 and
                // promo 4.99 give PromocyjnaTaSamaCena; a sale price of 5.99 shows the
                // outdated-promotions warning and prints a standard label.
                if (Parametry.PolkiAutoWyborPromo == true)
                {
                    if (Oferta.IsPromo == true && DateTime.Now.Date >= Oferta.data_start && DateTime.Now.Date <= Oferta.data_end)
                    {
                        //jeżeli bieżąca cena towaru się zgadza z promocyjną - wtedy wydrukuj promocję
                        if (Items[0].CenaSprzedazy == Oferta.promocyjna)
                        {
                            // The two comparisons together cover every pair of prices, so exactly
                            // one promo type is set.
                            if (Oferta.stara > Oferta.promocyjna) //jesli stara cena jest wyższa od promocyjnej
                            {
                                rodzaj = enumRodzajEtykiety.Promocyjna;
                            }

                            if (Oferta.promocyjna >= Oferta.stara) //stara cena jest taka sama jak cena promocyjna, albo niższa niż promocyjna
                            {
                                rodzaj = enumRodzajEtykiety.PromocyjnaTaSamaCena;
                            }
                        }
                       
                        else
                        {
                            new Klasy.MessageBox().ShowDialog(this, "UWAGA – prawdopodobnie plik z danymi o promocjach jest NIEAKTUALNY. Wygeneruj na nowo plik aktualnych promocji.");
                            rodzaj = enumRodzajEtykiety.Standardowa;
                        }
                    }
                    else
                    {
                        //etykieta standardowa
                        rodzaj = enumRodzajEtykiety.Standardowa;
                    }
                }
                else
                {
                    // Manual mode lets the user choose between two entries, with the promo entry
                    // showing the offer dates; cancelling prints nothing. The choice is recognised
                    // by the word promocyjna appearing in the chosen text, in any case.
                    List<string> lista = new List<string>();
                    lista.Add("Standardowa");
                    lista.Add("Promocyjna" + "\r\n" + Oferta.data_start.ToString("yyyy-MM-dd") + " do " + Oferta.data_end.ToString("yyyy-MM-dd"));
                    WyborLista w = new WyborLista(this, lista, "Wydruk etykiety " + DateTime.Today.ToString("yyyy-MM-dd"));
                    if (w.ShowDialog() != MessageBox.DialogResult.OK) return;
                    if (w.Nazwa.ToLower().Contains("promocyjna") == true)
                    {
                        rodzaj = enumRodzajEtykiety.Promocyjna;
                        // Order matters here. PromocyjnaTaSamaCena is set when the promo price is
                        // not below the old one, but the date test that follows sets Promocyjna
                        // again whenever today falls inside the offer. So with promo 5.00 and old
                        // 5.00, PromocyjnaTaSamaCena stands only when today is outside the offer
                        // dates.
                        if (Oferta.promocyjna >= Oferta.stara)
                        {
                            rodzaj = enumRodzajEtykiety.PromocyjnaTaSamaCena;
                        }

                        if (DateTime.Now.Date >= Oferta.data_start && DateTime.Now.Date <= Oferta.data_end)
                        {
                            rodzaj = enumRodzajEtykiety.Promocyjna;
                        }
                    }
                }
            }

            Toast.MakeText(this, "Wydruk etykiety...", ToastLength.Short).Show();
            new ClassWydrukEtykiet(this).PrintPolka(Items[0], Oferta, rodzaj);



        }

        /// <summary>
        /// Shows weekly sales history for Items[0] in a full-screen popup: a header with the name
        /// and stock, then one line per row from ClassSearch.Historia. The EAN and ITM8 go through
        /// long.Parse and int.Parse, which throw FormatException for empty or non-numeric codes.
        /// </summary>
        private void ButtonOkresyTygodniowe_Click(object sender, EventArgs e)
        {
            if (Items == null) return;
            if (Items.Count == 0) return;

            DataTable dtHistoria = ClassSearch.Historia(long.Parse(Items[0].EAN), int.Parse(Items[0].ITM8), true, false);

            
            string msg = "Sprzedaż w tygodniach:\r\n";
            msg = msg + Items[0].Nazwa + "\r\n";
            msg = msg + "Stan: " + Items[0].StanMag.ToString("0.##") + "\r\n";
            msg = msg + "\r\n";
            msg = msg + "Od        ";
            msg = msg + " ";
            msg = msg + "Do   ";
            msg = msg + " ";
            msg = msg + "   Ilość";
            msg = msg + " ";
            msg = msg + " Śr.Cena";
            msg = msg + "\r\n";
            msg = msg + "----------------------------------" + "\r\n";

            foreach (DataRow dr in dtHistoria.Rows)
            {
                // Each line holds the start date, the end month and day, then quantity and average
                // price right-aligned to 8 characters. With a dot as the decimal separator, ilosc
                // 12 gives three spaces then 12.00, and cena 3.5 gives four spaces then 3.50.
                string wiersz = Convert.ToDateTime(dr["okres_start"]).ToString("yyyy-MM-dd");
                wiersz = wiersz + " ";
                wiersz = wiersz + Convert.ToDateTime(dr["okres_end"]).ToString("MM-dd");
                wiersz = wiersz + " ";
                wiersz = wiersz + Convert.ToDecimal(dr["ilosc"]).ToString("0.00").PadLeft(8, ' ');
                wiersz = wiersz + " ";
                wiersz = wiersz + Convert.ToDecimal(dr["cena"]).ToString("0.00").PadLeft(8, ' ');
                wiersz = wiersz + "\r\n";
                msg = msg + wiersz;
            }

            if (msg == "") return;

            // WidokOkresy records that this popup was opened; scanning stays paused until
            // Popup_DismissEvent runs.
            WidokOkresy = true;
            skaner.DisableInThread();


            View layout = LayoutInflater.Inflate(Resource.Layout.popuplayout, null);
            

            PopupWindow popupWindow = new PopupWindow();
            
            Android.Graphics.Point size = new Android.Graphics.Point();
            FindViewById(Resource.Id.screen).Display.GetSize(size);

            popupWindow.Height = size.Y;
            popupWindow.Width = size.X;
            
            TextView textView = layout.FindViewById<TextView>(Resource.Id.textPopup);
            textView.Text = msg;

            // Set background color
            popupWindow.SetBackgroundDrawable(GetDrawable(Resource.Drawable.backgroundpopup));
            // Set event on dismiss popup
            popupWindow.DismissEvent += Popup_DismissEvent;

            //Set Focusable and touchable to popup
            popupWindow.Focusable = true;
            popupWindow.Touchable = true;

            popupWindow.OutsideTouchable = false;
            popupWindow.TouchModal = true;

            // Set layout view in Popup
            popupWindow.ContentView = layout;

            // Finally show popup in current activity
            popupWindow.ShowAtLocation(FindViewById(Resource.Id.screen), Android.Views.GravityFlags.Center, 0, 0);



        }

        /// <summary>
        /// Opens ActivityPrzecenaWydruk for a markdown sticker for Items[0], passing today's date,
        /// quantity 1, new price 0 and the current sale price as the old price. The activity is
        /// started without a request code, so no result returns, and OnResume re-enables scanning
        /// when this screen comes back to the front.
        /// </summary>
        private void ButtonNaklejka_Click(object sender, EventArgs e)
        {
            skaner.DisableInThread();

            Android.Content.Intent intent = new Android.Content.Intent(this, typeof(Ecadencier.Activities.ActivityPrzecenaWydruk));
            Bundle extras = new Bundle();
            extras.PutString("PRZYCZYNA", "");
            extras.PutString("ITEM", JsonConvert.SerializeObject(Items[0]));
            extras.PutString("DATA_WAZNOSCI", DateTime.Today.ToString("yyyy-MM-dd"));
            extras.PutString("TYP_NAKLEJKI", "PRZECENA");
            extras.PutString("ILOSC", "1");
            extras.PutDouble("NOWA_CENA", 0);
            extras.PutDouble("STARA_CENA", (double)Items[0].CenaSprzedazy);

            intent.PutExtras(extras);
            this.StartActivity(intent);
        }

        /// <summary>
        /// Asks for a replenishment quantity for a found product and records it with
        /// SqlFx.DodajUzupelnienie. The InputBox receives the stock level and the
        /// SprawdzajPrzekroczenieStanu flag and accepts signed numbers. Any exception anywhere in
        /// the handler is swallowed.
        /// </summary>
        private void ButtonKompletuj_Click(object sender, EventArgs e)
        {
            try
            {
                if (Items[0] == null) return;
                if (Items[0].Found == false) return;
                skaner.DisableInThread();

                // U+0080 characters are stripped from the name before display, the same cleanup
                // ShowItem applies to labelNazwa.
                InputBox i = new InputBox(this, "Uzupełnienie towaru\n" + Items[0].Nazwa.Replace("\u0080", "") + "\n\nDostępna ilość:" + Items[0].StanMag.ToString("0.##"), "", false);
                i.StanMag = Items[0].StanMag;
                i.SprawdzajPrzekroczenieStanu = true;
                i.NumericOnly = true;
                i.ZeZnakiem = true;
                if (i.ShowDialog() != MessageBox.DialogResult.OK)
                {
                    skaner.EnableInThread();
                    return;
                }

                int ilosc = 0;
                try
                {
                    // The text is parsed as a decimal and then cast to int, which drops the
                    // fraction toward zero: 2.7 becomes 2 and -1.5 becomes -1. Text that does not
                    // parse cancels without saving.
                    ilosc = (int)decimal.Parse(i.Tekst);
                }
                catch
                {
                    skaner.EnableInThread();
                    return;
                }


                skaner.EnableInThread();

                Toast.MakeText(this, "Dodaję do kompletacji...", ToastLength.Short).Show();
                new SqlFx().DodajUzupelnienie(Items[0], ilosc);

                // The button shows KOM plus the count when Items[0].IloscKompletacja is positive,
                // and KOMPLETUJ otherwise. Its colour comes from that text: orange for a count,
                // black otherwise, the same rule ShowItem applies.
                buttonKompletuj.Text = Items[0].IloscKompletacja > 0 ? "KOM " + Items[0].IloscKompletacja.ToString() : "KOMPLETUJ";
                buttonKompletuj.SetTextColor(buttonKompletuj.Text == "KOMPLETUJ" ? Android.Graphics.Color.Black : Android.Graphics.Color.Orange);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens ActivityIlosciDodatkowe with request code 0 for a found product. OnActivityResult
        /// takes back the edited item and resumes scanning.
        /// </summary>
        private void ButtonIlosci_Click(object sender, EventArgs e)
        {
            if (Items[0] == null) return;
            if (Items[0].Found == false) return;

            skaner.DisableInThread();

            Android.Content.Intent intent = new Android.Content.Intent(this, typeof(Ecadencier.Activities.ActivityIlosciDodatkowe));
            Bundle extras = new Bundle();
            extras.PutString("ITEM", JsonConvert.SerializeObject(Items[0]));

            intent.PutExtras(extras);
            this.StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Queues a label for Items[0] with SqlFx.DodajEtykiete after up to three steps: a warning
        /// when labels for this EAN already exist, an optional count prompt and an optional type
        /// choice. Cancelling any of these dialogs resumes scanning and returns without adding
        /// anything.
        /// </summary>
        private void ButtonEtykieta_Click(object sender, EventArgs e)
        {

            if (Items == null) return;
            if (Items.Count == 0) return;
            // Label types come from rodzajeetykiet.txt and are kept in
            // Program.ListaRodzajeEtykiet. If the file cannot be read, a default table of three
            // types is created and saved with its schema.
            if (Program.ListaRodzajeEtykiet == null)
            {
                try
                {
                    Program.ListaRodzajeEtykiet = new DataTable();
                    Program.ListaRodzajeEtykiet.ReadXml(Path.Combine(Program.ApplicationPath, "rodzajeetykiet.txt"));
                }
                catch
                {
                    Program.ListaRodzajeEtykiet = new DataTable();
                    Program.ListaRodzajeEtykiet.TableName = "RodzajeEtykiet";
                    Program.ListaRodzajeEtykiet.Columns.Add("nazwa");
                    Program.ListaRodzajeEtykiet.Rows.Add(new object[] { "Zwykła" });
                    Program.ListaRodzajeEtykiet.Rows.Add(new object[] { "Promocyjna" });
                    Program.ListaRodzajeEtykiet.Rows.Add(new object[] { "Bocian" });

                    Program.ListaRodzajeEtykiet.WriteXml(Path.Combine(Program.ApplicationPath, "rodzajeetykiet.txt"), XmlWriteMode.WriteSchema);
                }
            }
            skaner.DisableInThread();

            int liczbaEtykiet = new SqlFx().IleEtykietEan(Items[0].EAN);
            // When labels for this EAN already exist, an explicit Yes is needed; any other answer
            // resumes scanning and stops.
            if (liczbaEtykiet > 0)
            {
                if (new Klasy.MessageBox().ShowDialog(this, "Liczba etykiet:" + liczbaEtykiet + "\n" + "Etykieta z tym EAN jest już na liście.\nCzy dodać kolejną etykietę?", "Ostrzeżenie", Klasy.MessageBox.MessageBoxButtons.YesNo) != Klasy.MessageBox.DialogResult.YES)
                {
                    skaner.EnableInThread();
                    return;
                }
            }

            int iloscEtykiet = 0;
            if (Parametry.PodawajIloscEtykiet == true)
            {
                InputBox i = new InputBox(this, "Podaj ilość etykiet", "1", false);
                i.NumericOnly = true;
                i.ZeZnakiem = true;
                i.Zaznacz = true;
                if (i.ShowDialog() != MessageBox.DialogResult.OK)
                {
                    skaner.EnableInThread();
                    return;
                }

                // The count is parsed as a decimal and truncated by the int cast, so 3.9 becomes
                // 3.
                try
                {
                    iloscEtykiet = (int)decimal.Parse(i.Tekst);
                }
                catch
                {
                }

            }
            else
            {
                iloscEtykiet = 1;
            }


            string rodzaj = "";
            // The type prompt appears only when PytajRodzajEtykiet is set and the list has rows;
            // otherwise rodzaj stays empty. The chosen value is read from w.wybrane here, while
            // the reason and loss lists read w.Nazwa.
            if (Parametry.PytajRodzajEtykiet == true)
            {
                if (Program.ListaRodzajeEtykiet.Rows.Count > 0)
                {
                    WyborLista w = new WyborLista(this, Program.ListaRodzajeEtykiet, "Rodzaj etykiety");
                    if (w.ShowDialog() != MessageBox.DialogResult.OK)
                    {
                        skaner.EnableInThread();
                        return;
                    }
                    else
                    {
                        rodzaj = w.wybrane;
                    }
                }
            }

            Toast.MakeText(this, "Dodaję etykietę...", ToastLength.Short).Show();
            new SqlFx().DodajEtykiete(Items[0], rodzaj, iloscEtykiet);
            // The handler waits 500 ms on the calling thread after queuing the label, then resumes
            // scanning.
            Thread.Sleep(500);
            skaner.EnableInThread();



        }

        private void ButtonStrata_Click()
        {
            if (Items == null) return;
            if (Items.Count == 0) return;

            if (Program.ListaPowodStrat == null)
            {
                try
                {
                    Program.ListaPowodStrat = new DataTable();
                    Program.ListaPowodStrat.ReadXml(Path.Combine(Program.ApplicationPath, "powodystrat.txt"));
                }
                catch
                {
                    Program.ListaPowodStrat = new DataTable();
                    Program.ListaPowodStrat.TableName = "PowodyStrat";
                    Program.ListaPowodStrat.Columns.Add("nazwa");
                    Program.ListaPowodStrat.Rows.Add(new object[] { "Uszkodzone" });
                    Program.ListaPowodStrat.Rows.Add(new object[] { "Przeterminowane" });
                    Program.ListaPowodStrat.Rows.Add(new object[] { "Inne" });
                    Program.ListaPowodStrat.WriteXml(Path.Combine(Program.ApplicationPath, "powodystrat.txt"), XmlWriteMode.WriteSchema);
                }
            }
            skaner.DisableInThread();

            string info = Items[0].Nazwa.Length > 20 ? Items[0].Nazwa.Substring(0, 20) : Items[0].Nazwa;
            info = info + " Cz=" + Items[0].CenaZakupu.ToString("0.00") + "    " + "Cs=" + Items[0].CenaSprzedazy.ToString("0.00");
            string iloscDomyslna = "";
            if (Parametry.ZmiennowagoweGetIlosc == true)
            {
                if (Items[0].IloscZEAN > 0)
                {
                    iloscDomyslna = Items[0].IloscZEAN.ToString().Replace(",", ".");
                }
            }
            InputBox i = new InputBox(this, "Podaj ilość", iloscDomyslna, false);
            i.NumericOnly = true;

            if (i.ShowDialog() != MessageBox.DialogResult.OK)
            {
                skaner.EnableInThread();
                return;
            }
            if (i.Tekst == "")
            {
                skaner.EnableInThread();
                return;
            }

            decimal ilosc;
            ilosc = 0;
            try
            {
                ilosc = Convert.ToDecimal(i.Tekst);
            }
            catch
            {
                try
                {
                    ilosc = Convert.ToDecimal(i.Tekst.Replace(".", ","));
                }
                catch { }

            }
            try
            {
                if (ilosc <= 0)
                    throw new Exception();
            }
            catch (Exception)
            {
                new Klasy.MessageBox().ShowDialog(this, "Nieprawidłowa ilość");
                skaner.EnableInThread();
                return;
            }

            string rodzaj = "";
            if (Program.ListaPowodStrat.Rows.Count > 0)
            {
                WyborLista w = new WyborLista(this, Program.ListaPowodStrat, "Powód straty");
                if (w.ShowDialog() != MessageBox.DialogResult.OK)
                {
                    skaner.EnableInThread();
                    return;
                }
                else
                {
                    rodzaj = w.Nazwa;
                }
            }

            skaner.EnableInThread();
            Toast.MakeText(this, "Dodaję stratę...", ToastLength.Short).Show();
            new SqlFx().DodajStrate(Items[0], ilosc, rodzaj, Program.Uzytkownik.Nazwa, Items[CurrentItem].Marka, Items[CurrentItem].cenaZakupu);
            HideKeyboard();
        }

        /// <summary>
        /// Records a loss for Items[0]. It may pre-fill the quantity, then reads and validates it,
        /// asks for a loss reason when the list has entries, and calls SqlFx.DodajStrate with the
        /// current user. Scanning is paused during the dialogs and resumed before saving, and every
        /// cancel or invalid value resumes it and returns.
        /// </summary>
        private async void ButtonStrata_Click(object sender, EventArgs e)
        {
            if (Items == null) return;
            if (Items.Count == 0) return;

            // Loss reasons are cached in Program.ListaPowodStrat from powodystrat.txt. If the file
            // cannot be read, a three-entry default table is built and written with its schema.
            if (Program.ListaPowodStrat == null)
            {
                try
                {
                    Program.ListaPowodStrat = new DataTable();
                    Program.ListaPowodStrat.ReadXml(Path.Combine(Program.ApplicationPath, "powodystrat.txt"));
                }
                catch
                {
                    Program.ListaPowodStrat = new DataTable();
                    Program.ListaPowodStrat.TableName = "PowodyStrat";
                    Program.ListaPowodStrat.Columns.Add("nazwa");
                    Program.ListaPowodStrat.Rows.Add(new object[] { "Uszkodzone" });
                    Program.ListaPowodStrat.Rows.Add(new object[] { "Przeterminowane" });
                    Program.ListaPowodStrat.Rows.Add(new object[] { "Inne" });
                    Program.ListaPowodStrat.WriteXml(Path.Combine(Program.ApplicationPath, "powodystrat.txt"), XmlWriteMode.WriteSchema);
                }
            }
            skaner.DisableInThread();

            string info = Items[0].Nazwa.Length > 20 ? Items[0].Nazwa.Substring(0, 20) : Items[0].Nazwa;
            info = info + " Cz=" + Items[0].CenaZakupu.ToString("0.00") + "    " + "Cs=" + Items[0].CenaSprzedazy.ToString("0.00");
            string iloscDomyslna = "";
            // When ZmiennowagoweGetIlosc is set and the quantity read from the EAN is positive,
            // that quantity is offered as the default, with commas turned into dots, so 0,75 is
            // shown as 0.75.
            if (Parametry.ZmiennowagoweGetIlosc == true)
            {
                if (Items[0].IloscZEAN > 0)
                {
                    iloscDomyslna = Items[0].IloscZEAN.ToString().Replace(",", ".");
                }
            }
            string ilosci = "";
            InputBox i = new InputBox(this, "Podaj ilość", iloscDomyslna, false);
            i.NumericOnly = true;

            if (i.ShowDialog() != MessageBox.DialogResult.OK)
            {
                skaner.EnableInThread();

                return;
            }
            if (i.Tekst == "")
            {
                skaner.EnableInThread();

                return;
            }
            ilosci = i.Tekst;

            decimal qty;
            qty = 0;
            // Convert.ToDecimal uses the current culture. When it fails, the text is retried with
            // dots changed to commas, so 1.5 still parses where the culture expects 1,5; if both
            // attempts fail, qty stays 0.
            try
            {
                qty = Convert.ToDecimal(ilosci);
            }
            catch
            {
                try
                {
                    qty = Convert.ToDecimal(ilosci.Replace(".", ","));
                }
                catch
                {
                }
            }
            try
            {
                // Zero, negative values and unparsable input (left at 0) all show the
                // invalid-quantity message and stop.
                if (qty <= 0)
                {
                    new Klasy.MessageBox().ShowDialog(this, "Nieprawidłowa ilość");

                    skaner.EnableInThread();

                    return;
                }

            }
            catch (Exception)
            {

            }

            string rodzaj = "";
            if (Program.ListaPowodStrat.Rows.Count > 0)
            {
                WyborLista w = new WyborLista(this, Program.ListaPowodStrat, "Powód straty");
                if (w.ShowDialog() != MessageBox.DialogResult.OK)
                {
                    skaner.EnableInThread();

                    return;
                }
                else
                {
                    rodzaj = w.Nazwa;
                }
            }

            skaner.EnableInThread();

            HideKeyboard();

            // The save is posted with RunOnUiThread after the keyboard is hidden.
            // Items[CurrentItem] supplies the brand and purchase price, and CurrentItem is set to
            // 0 by Searchitem, the only place this class assigns it.
            RunOnUiThread(() =>
            {
                Toast.MakeText(this, "Dodaję stratę...", ToastLength.Short).Show();
                new SqlFx().DodajStrate(Items[0], qty, rodzaj, Program.Uzytkownik.Nazwa, Items[CurrentItem].Marka, Items[CurrentItem].cenaZakupu);
            });


        }

        /// <summary>
        /// Hides the soft keyboard for the focused window and clears focus from the decor view;
        /// when no view has focus, a null token is passed. Any exception is swallowed so that
        /// callers continue.
        /// </summary>
        public void HideKeyboard()
        {
            try
            {
                Android.App.Activity activity = this;
                InputMethodManager inputManager = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                if (inputManager != null && activity != null)
                {
                    inputManager.HideSoftInputFromWindow(activity.CurrentFocus?.WindowToken, HideSoftInputFlags.None);

                    activity.Window.DecorView.ClearFocus();
                }
            }
            catch { }
        }

        /// <summary>
        /// Enter starts the search on key release, while F1, F2 and F3 act on key press. Each marks
        /// the event handled so the EditText does not process it, and every other key is left
        /// unhandled for normal typing.
        /// </summary>
        private void TextBox1_KeyPress(object sender, View.KeyEventArgs e)
        {

            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                e.Handled = true;
                Button_search_Click(null, null);
                return;
            }

            if (e.KeyCode == Keycode.F2 && e.Event.Action == KeyEventActions.Down)
            {
                e.Handled = true;
                ButtonPrint_Click(null, null);
                return;
            }
            if (e.KeyCode == Keycode.F1 && e.Event.Action == KeyEventActions.Down)
            {
                e.Handled = true;
                ButtonOkresyTygodniowe_Click(null, null);
                return;
            }

            if (e.KeyCode == Keycode.F3 && e.Event.Action == KeyEventActions.Down)
            {
                e.Handled = true;
                ButtonDostawy_Click(null, null);
                return;
            }


            e.Handled = false;
        }

        /// <summary>
        /// An empty input opens the search screen instead of doing a lookup. Otherwise the detail
        /// labels are hidden and Searchitem is posted with an empty code2d, so typed codes never
        /// trigger the label price check.
        /// </summary>
        private void Button_search_Click(object sender, EventArgs e)
        {

            HideKeyboard();
            if (textBox1.Text == "")
            {
                buttonWyszukiwanie_Click();
                return;
            }


            labelNazwa.SetBackgroundColor(Android.Graphics.Color.White);

            // The detail labels stay hidden until Searchitem finds at least one result and shows
            // them again.
            labelDLV.Visibility = labelOkresy.Visibility = labelLikwidacje.Visibility = ViewStates.Invisible;
            labelITM.Visibility = labelCenaZ.Visibility = labelCenaSP.Visibility = labelDodatkowe.Visibility = ViewStates.Invisible;

            RunOnUiThread(() =>
            {
                Searchitem(textBox1.Text, "");
            });
        }

        /// <summary>
        /// Handles a scan from the EMDK scanner. It strips CR and LF, ignores empty data, and for
        /// Datamatrix codes searches only the text before the first semicolon while keeping the
        /// whole text in code2d for the price check. Example: 5901234567890;12.99 searches
        /// 5901234567890 and passes the full string to Searchitem.
        /// </summary>
        private void Skaner_OnScan(Symbol.XamarinEMDK.Barcode.ScanDataCollection.ScanData data)
        {
            
            string rt = "";
            string _barcode = "";
            string code2d = "";
            if (data != null)
            {
                rt = "";
                _barcode = "";
                _barcode = data.Data.Replace("\r", "").Replace("\n", "");
                if (_barcode == "") return;
                rt = data.LabelType.ToString();
                if (data.LabelType == Symbol.XamarinEMDK.Barcode.ScanDataCollection.LabelType.Datamatrix)
                {
                    //jeżeli to jest skan 2d kodu - wtedy coś robimy z towarem 
                    try
                    {
                        code2d = _barcode;
                        _barcode = _barcode.Split(';')[0];
                        // When skanuj2Deancena is off, code2d is cleared so ShowItem skips the
                        // comparison. The 2D sound plays only when both PlayDecodeBeep and
                        // skanuj2Deancena are set.
                        if (Parametry.skanuj2Deancena == false)
                        {
                            code2d = "";
                        }
                    }
                    catch
                    {

                    }

                    if (Parametry.PlayDecodeBeep == true && Parametry.skanuj2Deancena == true)
                    {
                        new Common().PlaySound(this, Resource.Raw.okok_code2d);
                    }
                }
                else
                {
                    if (Parametry.PlayDecodeBeep == true)
                    {
                        new Common().PlaySound(this, Resource.Raw.okok_code128);
                    }
                }



                // The input-box update is posted to the UI thread. The search runs directly when
                // this code is already on the main looper's thread and is posted there otherwise.
                RunOnUiThread(() => { textBox1.Text = _barcode; });

                if (Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
                {
                    Searchitem(_barcode, code2d);
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Searchitem(_barcode, code2d);
                    });
                }
            }
        }

        /// <summary>
        /// Deinitialises and disposes the scanner before the default back handling closes the
        /// activity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (skaner != null)
            {
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            base.OnBackPressed();
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
        }

        /// <summary>
        /// Resumes scanning whenever the activity returns to the front, which covers child
        /// activities started without a result. An exception from EnableInThread is ignored so that
        /// base.OnResume still runs.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                skaner.EnableInThread();
            }
            catch
            {

            }



            base.OnResume();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Resets the screen to the no-product state by hiding the badges, action buttons, promo
        /// and detail labels and clearing their text. The face label is visible only when ShowFace
        /// is set.
        /// </summary>
        private void ShowEmptyItem()
        {
            pictureBoxTowarTop.Visibility = pictureBoxTowarCadencier.Visibility = pictureBoxTowarCC.Visibility = pictureBoxTowarN.Visibility = pictureBoxTowarNK.Visibility = ViewStates.Invisible;
            labelDLV.Text = labelLikwidacje.Text = "";
            labelDetencja.Text = "";
            labelDetencja.Visibility = ViewStates.Visible;
            labelOkresy.Text = labelLikwidacje.Text = "";

            labelITM.Text = "";
            labelNazwa.Text = "";
            labelFaceInfo.Text = "";
            labelFaceInfo.Visibility = Parametry.ShowFace ? ViewStates.Visible : ViewStates.Invisible;

            label30dni.Text = "";
            // The last-update label shows dashes when Parametry.LastUpdate has the date of
            // DateTime.MinValue; otherwise it shows the full timestamp.
            label_lastupdate.Text = Parametry.LastUpdate.Date.ToString("yyyy-MM-dd") == "0001-01-01" ? "Aktualizowano:  ----" : "Aktualizowano: " + Parametry.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss");
            buttonEtykieta.Visibility = buttonIlosci.Visibility = buttonStrata.Visibility = buttonPrzecena.Visibility = buttonNaklejka.Visibility = buttonKompletuj.Visibility = buttonOkresyTygodniowe.Visibility = buttonPrint.Visibility = buttonDostawy.Visibility = ViewStates.Invisible;
            labelPromData.Visibility = labelProm.Visibility = labelProm2.Visibility = ViewStates.Invisible;
            labelDLV.Visibility = labelOkresy.Visibility = labelLikwidacje.Visibility = ViewStates.Invisible;
            labelDodatkowe.Visibility = labelITM.Visibility = labelCenaZ.Visibility = labelCenaSP.Visibility = ViewStates.Invisible;
            labelDodatkowe.Text = "";
            labelInfo.Text = labelCenaSP.Text = labelCenaZ.Text = "";
            labelNazwa.Text = "";
            // The extra-info label goes back to Program.ColorGreen with black text, the same look
            // ShowItem uses for an unknown product.
            labelDodatkowe.SetBackgroundColor(new Color(Program.ColorGreen));
            labelDodatkowe.SetTextColor(Android.Graphics.Color.Black);

        }

        /// <summary>
        /// Looks up a code, fills Items and hands display to ShowItem(0). The previous product's
        /// badges and labels are hidden before the lookup. Afterwards, extra data is loaded for the
        /// first result only, the detail labels reappear when there is a result, a sound marks
        /// success or failure, and the liquidation and period texts are filled when ShowOkresy is
        /// set.
        /// </summary>
        private async void Searchitem(string code, string code2d)
        {
            pictureBoxTowarTop.Visibility = pictureBoxTowarCadencier.Visibility = pictureBoxTowarCC.Visibility = pictureBoxTowarN.Visibility = pictureBoxTowarNK.Visibility = ViewStates.Invisible;
            label30dni.Text = "";
            labelDLV.Visibility = labelOkresy.Visibility = labelLikwidacje.Visibility = ViewStates.Invisible;
            labelDodatkowe.Visibility = labelITM.Visibility = labelCenaZ.Visibility = ViewStates.Invisible;
            labelCenaSP.Visibility = ViewStates.Invisible;

            labelDLV.Text = labelLikwidacje.Text = "";

            labelPromData.Visibility = labelProm.Visibility = labelProm2.Visibility = ViewStates.Invisible;

            labelNazwa.SetBackgroundColor(Android.Graphics.Color.White);

            #region tmp
            // In demo mode, toggle goes 0, 1, up to 10 over the first ten searches, and the
            // eleventh search shows the notice and resets it to 0, so the notice appears on every
            // eleventh lookup.
            if (Program.Demo)
            {
                if (toggle == 10)
                {
                    new Klasy.MessageBox().ShowDialog(this, "Wersja demonstracyjna programu.\nTo okno nie bedzie się pojawiac po aktywacji programu do pełnej wersji");
                    toggle = 0;
                }
                else
                {
                    toggle++;
                }
            }
            #endregion

            // The search result replaces the list. An empty result means an unknown product, and
            // code2d is then cleared so that no price warning is shown.
            Items = new List<ClassItem>();
            Items = ClassSearch.SearchListWszedzie(code);


            CurrentItem = 0;
            TotalItems = Items.Count;

            if (TotalItems > 0)
            {
                // UzupelnijDodatkowe is called only on the first result, the one the screen
                // displays.
                Items[0].UzupelnijDodatkowe();
            }
            if (TotalItems > 0)
            {
                if (Parametry.BTPrinterUse == true) buttonPrint.Visibility = ViewStates.Visible;
                labelDLV.Visibility = labelOkresy.Visibility = labelLikwidacje.Visibility = ViewStates.Visible;
                labelDodatkowe.Visibility = labelITM.Visibility = ViewStates.Visible;
                labelCenaZ.Visibility = labelCenaSP.Visibility = ViewStates.Visible;
            }


            if (TotalItems == 0) code2d = "";

            if (Parametry.PlaySound == true)
            {
                if (Items.Count > 0)
                {
                    new Common().PlaySound(this, Resource.Raw.okok);

                }
                else
                {
                    new Common().PlaySound(this, Resource.Raw.errror);

                }
            }

            if (Parametry.ShowOkresy == true)
            {
                if (Items.Count > 0)
                {
                    labelLikwidacje.Text = Items[0].GetOkresyLikwidacji();
                    labelOkresy.Text = Items[0].GetOkresy();
                }
                else
                {
                    labelOkresy.Text = "";
                    labelLikwidacje.Text = "";
                }
            }

            // ShowItem is posted through RunOnUiThread so that the label writes run on the UI
            // thread.
            RunOnUiThread(() =>
            {
                ShowItem(0, code2d);
            });
        }

        /// <summary>
        /// Fills the screen from the results, or shows the unknown-product text when the list is
        /// empty. Both branches build the same labelInfo text: EAN with active flag T or N,
        /// supplier, brand with any deposit, stock, an optional inventory line, rotation, COLI,
        /// PRIO and unit price. When code2d is set, the label price carried in the 2D code is then
        /// compared with the stored sale price.
        /// </summary>
        private void ShowItem(int nr, string code2d)
        {
            label30dni.Text = "";
            labelNazwa.SetBackgroundColor(Android.Graphics.Color.White);
            labelITM.SetTextColor(Android.Graphics.Color.Black);
            if (Items.Count > 0)
            {
                buttonEtykieta.Visibility = buttonIlosci.Visibility = buttonStrata.Visibility = buttonPrzecena.Visibility = buttonNaklejka.Visibility = buttonKompletuj.Visibility = buttonOkresyTygodniowe.Visibility = ViewStates.Visible;
                buttonPrint.Visibility = ViewStates.Visible;
                buttonDostawy.Visibility = ViewStates.Visible;

                if (Parametry.ZezwalajIlosci == false) buttonIlosci.Visibility = ViewStates.Invisible;

                // The label button turns red when labels for this EAN are already queued and light
                // green otherwise, matching the warning in ButtonEtykieta_Click.
                if (new SqlFx().IleEtykietEan(Items[nr].EAN) > 0)
                {
                    buttonEtykieta.SetTextColor(Android.Graphics.Color.Red);
                }
                else
                {
                    buttonEtykieta.SetTextColor(Android.Graphics.Color.ParseColor("#ff81c784"));
                }

                // labelDLV shows DLV when it is positive, followed by a carriage return and
                // Zarzad.
                labelDLV.Text = Items[0].DLV > 0 ? "DLV:" + Items[0].DLV.ToString() : "";
                labelDLV.Text = labelDLV.Text + "\r" + Items[0].Zarzad;

                pictureBoxTowarNK.Visibility = Items[0].IsNajtanwszyWKategorii ? ViewStates.Visible : ViewStates.Invisible;
                string lines = "";
                if (Items.Count > 1)
                {
                    lines = lines + Items[nr].EAN + "   " + (Items[nr].aktywny.ToUpper() == "TAK" ? "T" : "N") + "   " + Items[nr].nom + "\n";
                    lines = lines + Items[nr].dostawca + "\n";
                    labelNazwa.Text = Items[nr].Nazwa.Replace("\u0080", "");
                    // When a store planogram exists, names outside the planogram are drawn red;
                    // without one, names are always black.
                    if (Program.JestPlanogramSklepu)
                    {
                        labelNazwa.SetTextColor(Items[nr].WPlanogramie ? Android.Graphics.Color.Black : Android.Graphics.Color.Red);
                    }
                    else
                    {
                        labelNazwa.SetTextColor(Android.Graphics.Color.Black);
                    }
                    lines = lines + Items[nr].Marka + (Items[nr].Kaucja > 0 ? "      +kaucja:" + Items[nr].Kaucja.ToString("0.00") : "") + "\n";
                    labelCenaZ.Text = "CZ:" + Items[nr].CenaZakupu.ToString("0.00") + "  VAT:" + Items[nr].vat.ToString() + "%";
                    lines = lines + "Stan:" + Items[nr].StanMag.ToString("0.##") + "\n";
                    if (Program.JestInwentaryzacja)
                    {
                        // The inventory line shows the new count and a signed difference: 2.5
                        // gives +2.5, -1 gives -1 and 0 gives 0.
                        lines = lines + "I:" + Items[nr].StanNowe.ToString("0.##") + "  R:" + Items[nr].Roznica.ToString("+0.##;-0.##;0") + "\n";
                    }
                    else
                    {
                        lines = lines + "\n";
                    }
                    lines = lines + "Rotacja:" + Items[nr].Rotacja.ToString("0.##") + Items[nr].RotacjaSiecString + Items[nr].Zapas + "\n";
                    lines = lines + "COLI:" + Items[nr].COLI + "\n";
                    lines = lines + (Items[nr].Priorytet == 1 ? "PRIO" + "\n" : "");
                    lines = lines + Items[nr].CenaZaJM_Napis + "\n";

                    labelITM.Text = "ITM8:" + Items[nr].ITM8;
                    // An ITM8 of exactly eight characters that starts with 6 is drawn red:
                    // 61234567 is red, while 51234567 and 6123 are black. A non-empty EAN2 later
                    // overrides this with blue.
                    if (Items[nr].ITM8.Length == 8 && Items[nr].ITM8.Substring(0, 1) == "6")
                    {
                        labelITM.SetTextColor(Android.Graphics.Color.Red);
                    }
                    else
                    {
                        labelITM.SetTextColor(Android.Graphics.Color.Black);
                    }

                    if (Items[0].MarzaDynamiczna != 0)
                    {
                        labelCenaZ.Text = labelCenaZ.Text + "  M:" + Items[0].MarzaDynamiczna.ToString("0.00") + "%";
                    }
                    labelInfo.Text = lines;
                    labelCenaSP.Text = "CS:" + Items[nr].CenaSprzedazy.ToString("0.00");
                    labelDetencja.Text = Items[nr].Alert;

                    // The offer is fetched again, and Common.PokazCenyPromocyjne fills the three
                    // promo labels from it. label30dni takes its text from
                    // Items[0].NajnizszaCena30DniText.
                    PriceChecker.ClassItemPromo Oferta = ClassSearch.CheckPromo(Items[0].EAN, Items[0].ITM8);
                    new Common().PokazCenyPromocyjne(labelPromData, labelProm, labelProm2, Oferta, Items[0]);

                    label30dni.Text = Items[0].NajnizszaCena30DniText();

                }
                else
                {
                    lines = lines + Items[0].EAN + "   " + (Items[0].aktywny.ToUpper() == "TAK" ? "T" : "N") + "   " + Items[0].nom + "\n";
                    lines = lines + Items[0].dostawca + "\n";
                    labelNazwa.Text = Items[nr].Nazwa.Replace("\u0080", "");
                    if (Program.JestPlanogramSklepu)
                    {
                        labelNazwa.SetTextColor(Items[nr].WPlanogramie ? Android.Graphics.Color.Black : Android.Graphics.Color.Red);
                    }
                    else
                    {
                        labelNazwa.SetTextColor(Android.Graphics.Color.Black);
                    }
                    lines = lines + Items[0].Marka + (Items[nr].Kaucja > 0 ? "      +kaucja:" + Items[nr].Kaucja.ToString("0.00") : "") + "\n";
                    labelCenaZ.Text = "CZ:" + Items[0].CenaZakupu.ToString("0.00") + "  VAT:" + Items[0].vat.ToString() + "%";
                    lines = lines + "Stan:" + Items[nr].StanMag.ToString("0.##") + "\n";
                    if (Program.JestInwentaryzacja)
                    {
                        lines = lines + "I:" + Items[nr].StanNowe.ToString("0.##") + "  R:" + Items[nr].Roznica.ToString("+0.##;-0.##;0") + "\n";
                    }
                    else
                    {
                        lines = lines + "\n";
                    }
                    lines = lines + "Rotacja:" + Items[0].Rotacja.ToString("0.##") + Items[0].RotacjaSiecString + Items[0].Zapas + "\n";
                    lines = lines + "COLI:" + Items[0].COLI + "\n";
                    lines = lines + (Items[0].Priorytet == 1 ? "PRIO" + "\n" : "");
                    lines = lines + Items[0].CenaZaJM_Napis + "\n";

                    labelITM.Text = "ITM8:" + Items[0].ITM8;
                    if (Items[0].ITM8.Length == 8 && Items[0].ITM8.Substring(0, 1) == "6")
                    {
                        labelITM.SetTextColor(Android.Graphics.Color.Red);
                    }
                    else
                    {
                        labelITM.SetTextColor(Android.Graphics.Color.Black);
                    }

                    if (Items[0].MarzaDynamiczna != 0)
                    {
                        labelCenaZ.Text = labelCenaZ.Text + "  M:" + Items[0].MarzaDynamiczna.ToString("0.00") + "%";
                    }
                    labelInfo.Text = lines;
                    labelCenaSP.Text = "CS:" + Items[0].CenaSprzedazy.ToString("0.00");
                    labelDetencja.Text = Items[0].Alert;

                    PriceChecker.ClassItemPromo Oferta = ClassSearch.CheckPromo(Items[0].EAN, Items[0].ITM8);
                    new Common().PokazCenyPromocyjne(labelPromData, labelProm, labelProm2, Oferta, Items[0]);

                    label30dni.Text = Items[0].NajnizszaCena30DniText();
                }
                labelDodatkowe.Text = Items[0].InfoDodatkowe;
                labelDodatkowe.SetBackgroundColor(new Color(Items[0].Kolor));

                // The same contrast rule as in OnActivityResult applies: white text only on pure
                // black, black text on any other colour.
                if (Items[0].Kolor == Android.Graphics.Color.Black.ToArgb())
                {
                    labelDodatkowe.SetTextColor(Android.Graphics.Color.White);
                }
                else
                {
                    labelDodatkowe.SetTextColor(Android.Graphics.Color.Black);
                }


                buttonKompletuj.Text = Items[0].IloscKompletacja > 0 ? "KOM " + Items[0].IloscKompletacja.ToString() : "KOMPLETUJ";
                buttonKompletuj.SetTextColor(buttonKompletuj.Text == "KOMPLETUJ" ? Android.Graphics.Color.Black : Android.Graphics.Color.Orange);

                // List badges appear only for a found item. CieszyCenka shows as a badge when
                // ShowCieszyCenkaMethod is I, and as an orange name background for any other
                // method value.
                if (Items[0].Found == true)
                {

                    pictureBoxTowarCadencier.Visibility = Items[0].IsListaCadencier ? ViewStates.Visible : ViewStates.Invisible;
                    pictureBoxTowarTop.Visibility = Items[0].IsListaTop ? ViewStates.Visible : ViewStates.Invisible;
                    pictureBoxTowarN.Visibility = Items[0].IsListaNowosci ? ViewStates.Visible : ViewStates.Invisible;

                    if (Parametry.ShowCieszyCenka == true)
                    {
                        if (Parametry.ShowCieszyCenkaMethod == "I")
                        {
                            pictureBoxTowarCC.Visibility = Items[0].IsCieszyCenka ? ViewStates.Visible : ViewStates.Invisible;
                        }
                        else
                        {
                            if (Items[0].IsCieszyCenka == true)
                            {
                                labelNazwa.SetBackgroundColor(Android.Graphics.Color.Orange);
                            }
                        }

                    }
                }

                if (Items[0].EAN2 != "")
                {
                    labelITM.Text = labelITM.Text + "          " + Items[0].EAN2;
                    labelITM.SetTextColor(Android.Graphics.Color.Blue);
                }

                if (Parametry.ShowFace == true)
                {
                    labelFaceInfo.Text = Items[0].FaceInfo;
                }
                // The input is cleared after display so that the next entry starts empty; a
                // non-empty InitialCode refills it at the end.
                textBox1.Text = "";

                // The price after the first semicolon of the 2D code is parsed under the current
                // culture and, if that fails, retried with dots changed to commas. For example,
                // 5901234567890;12.99 yields 12.99, and a stored price of 11.99 then raises the
                // warning.
                if (code2d != "")
                {
                    decimal cenadb = Items[0].CenaSprzedazy;
                    decimal cenaean = 0;

                    try
                    {
                        cenaean = decimal.Parse(code2d.Split(';')[1]);
                    }
                    catch
                    {
                        try
                        {
                            cenaean = decimal.Parse(code2d.Split(';')[1].Replace(".", ","));
                        }
                        catch
                        {
                            // If neither parse succeeds, the label price is treated as equal to
                            // the stored price, so no warning appears.
                            cenaean = cenadb;
                        }
                    }

                    if (cenadb != cenaean)
                    {
                        string msg = "Cena sprzedaży z kartoteki jest inna niż cena na etykiecie.\r\n\r\n";
                        msg = msg + "Cena sprzedaży: " + cenadb.ToString("0.00") + "\r\n";
                        msg = msg + "Cena na etykiecie: " + cenaean.ToString("0.00") + "\r\n";
                        Klasy.MessageBox.MessageBoxButtons buttons = Klasy.MessageBox.MessageBoxButtons.YesNo;
                        // With a Bluetooth printer, the warning asks Yes or No, and Yes prints a
                        // shelf label straight away through ButtonPrint_Click. Without a printer,
                        // it is an OK-only notice.
                        if (Parametry.BTPrinterUse == true)
                        {
                            msg = msg + "Czy wydrukować teraz etykietę na półkę?";
                        }
                        else
                        {
                            buttons = Klasy.MessageBox.MessageBoxButtons.OK;
                        }

                        // Scanning is paused while the warning is shown and resumed after it
                        // closes.
                        skaner.DisableInThread();

                        if (new Klasy.MessageBox().ShowDialog(this, msg, "Ostrzeżenie", buttons) == Klasy.MessageBox.DialogResult.YES && Parametry.BTPrinterUse == true)
                        {
                            ButtonPrint_Click(null, null);
                        }

                        skaner.EnableInThread();

                    }
                }

            }
            else
            {
                // For an empty result, all action buttons and promo labels are hidden and the info
                // label shows the unknown-product text.
                buttonEtykieta.Visibility = buttonStrata.Visibility = buttonPrzecena.Visibility = buttonNaklejka.Visibility = buttonIlosci.Visibility = buttonKompletuj.Visibility = buttonOkresyTygodniowe.Visibility = buttonPrint.Visibility = buttonDostawy.Visibility = ViewStates.Invisible;
                labelInfo.Text = "Nieznany towar";
                labelCenaSP.Text = labelCenaZ.Text = "";
                labelNazwa.Text = "";
                labelDodatkowe.Text = "";
                labelDodatkowe.SetBackgroundColor(new Color(Program.ColorGreen));
                labelDodatkowe.SetTextColor(Android.Graphics.Color.Black);
                labelDetencja.Text = labelITM.Text = "";
                labelFaceInfo.Text = "";
                labelPromData.Visibility = labelProm.Visibility = labelProm2.Visibility = ViewStates.Invisible;
            }
            if (InitialCode != "")
            {
                textBox1.Text = InitialCode;
            }
        }


        /// <summary>
        /// Serves both popups: it resumes the scanning paused when the popup opened and returns
        /// focus to the input box.
        /// </summary>
        private void Popup_DismissEvent(object sender, EventArgs e)
        {
            skaner.EnableInThread();

            textBox1.RequestFocus();
        }

        public bool onTouch(View arg0, MotionEvent arg1)
        {
            return false;
        }

        private void showAddItemDialog(Context c)
        {
            EditText taskEditText = new EditText(c);
            AlertDialog dialog = new AlertDialog.Builder(this)
                .SetView(taskEditText)
                .SetTitle("Click me!")
                .SetPositiveButton("Yes", (System.EventHandler<DialogClickEventArgs>)null)
                .SetNegativeButton("No", (System.EventHandler<DialogClickEventArgs>)null)
                .Create();
            dialog.Show();
            Button button1 = dialog.GetButton((int)DialogButtonType.Positive);
            Button button2 = dialog.GetButton((int)DialogButtonType.Negative);
            button1.Click += (sender, args) =>
            {
                string task = taskEditText.Text;
                dialog.Dismiss();
            };
            button2.Click += (sender, args) =>
            {
                System.Console.WriteLine("I will dismiss now!");
                dialog.Dismiss();
            };
        }

        /// <summary>
        /// Opens ActivitySearch with request code 21, passing the current item's nom as the
        /// starting value. When there is no current item, the index fails and the catch leaves the
        /// value empty; OnActivityResult handles the choice.
        /// </summary>
        private void buttonWyszukiwanie_Click()
        {
            string str = "";
            try
            {
                str = Items[CurrentItem].nom;
            }
            catch { }
            Android.Content.Intent intent = new Android.Content.Intent(this, typeof(Ecadencier.Activities.ActivitySearch));
            Bundle extras = new Bundle();
            extras.PutString("nom", str);
            intent.PutExtras(extras);
            StartActivityForResult(intent, 21);
        }
    }
}
