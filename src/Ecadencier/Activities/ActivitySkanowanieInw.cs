/*
 * Adds positions to one inventory-style document while the user scans or types barcodes. The
 * document arrives as JSON in the "DOK" extra. Both the scanner's OnScan event and the search
 * button or Enter key lead to Searchitem. Searchitem looks the code up, asks for a quantity unless
 * automatic quantity is on, then adds a new position or changes an existing one and refreshes the
 * quantity label. The scanner is enabled in OnResume and released only in OnBackPressed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;
using Newtonsoft.Json;
using PriceChecker;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySkanowanieInw", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySkanowanieInw : Activity
    {
        ClassBarcode skaner;
        ClassDokumentInw dok;
        EditText textBox1;
        TextView labelNazwa, labelIlosc;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivitySkanowanieInw);

            dok = JsonConvert.DeserializeObject<ClassDokumentInw>(Intent.GetStringExtra("DOK"));

            textBox1 = FindViewById<EditText>(Resource.Id.editText1);
            labelNazwa = FindViewById<TextView>(Resource.Id.textViewNazwa);
            labelIlosc = FindViewById<TextView>(Resource.Id.textViewIlosc);
            FindViewById<TextView>(Resource.Id.tv1).Text = dok.DataUtworzenia.ToString("yyyy-MM-dd") + " " + dok.Opis;
            FindViewById<Button>(Resource.Id.button1).Click += Button_search_Click;
            textBox1.KeyPress += TextBox1_KeyPress;

            skaner = new ClassBarcode();
            skaner.OnScan += Skaner_OnScan;
        }

        private void TextBox1_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Only the key-up of Enter starts a search, so one press searches once. Every other
            // key is left unhandled so that it reaches the text box.
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                e.Handled = true;
                Button_search_Click(null, null);
                return;
            }
            e.Handled = false;
        }

        private void Button_search_Click(object sender, EventArgs e)
        {
            if (textBox1.Text == "") return;
            Searchitem(textBox1.Text);
        }

        private void Skaner_OnScan(Symbol.XamarinEMDK.Barcode.ScanDataCollection.ScanData data)
        {
            if (data == null) return;
            // Line breaks that the scanner appends are stripped. For a DataMatrix, only the text
            // before the first ';' is used: "590123;LOT7" becomes "590123".
            string _barcode = data.Data.Replace("\r", "").Replace("\n", "");
            if (data.LabelType == Symbol.XamarinEMDK.Barcode.ScanDataCollection.LabelType.Datamatrix)
            {
                _barcode = _barcode.Split(';')[0];
            }
            if (_barcode == "") return;

            // The text box and the search are updated on the UI thread because they touch views.
            RunOnUiThread(() =>
            {
                textBox1.Text = _barcode;
                Searchitem(_barcode);
            });
        }

        private void Searchitem(string code)
        {
            ClassItemStacjaPaliw ItemSP = new ClassItemStacjaPaliw();
            List<ClassItem> Items = new List<ClassItem>();
            // In station mode, only the fuel-station item table is searched, and a hit gives at
            // most one item. Otherwise the general search runs, and only its first result is used.
            if (dok.TrybStacji) { if (ItemSP.Wczytaj(code)) Items.Add(new ClassItem() { EAN = ItemSP.Ean, Nazwa = ItemSP.Nazwa }); }
            else Items = ClassSearch.SearchListWszedzie(code);
            if (Items.Count == 0)
            {
                labelNazwa.Text = "Nieznany towar";
                labelIlosc.Text = "";
                if (Parametry.PlaySound == true) new Common().PlaySound(this, Resource.Raw.errror);
                return;
            }
            if (Parametry.PlaySound == true) new Common().PlaySound(this, Resource.Raw.okok);

            ClassItem Item = Items[0];
            labelNazwa.Text = Item.Nazwa;
            // The label is built from the quantity in this document and the quantity across all
            // documents. It is shown once before and once after the change.
            labelIlosc.Text = dok.IloscDokument(Item.EAN) + dok.IloscDokumentyWszystkie(Item.EAN);

            decimal ilosc = 1;
            if (Parametry.InwenturaAutoIlosc == false)
            {
                // The scanner is disabled while the quantity dialog is open, so a scan cannot
                // start a second search underneath it. It is re-enabled before the result is
                // checked.
                skaner.DisableInThread();
                InputBox i = new InputBox(this, Item.Nazwa + "\nPodaj ilość (szt.)", "", false);
                i.NumericOnly = true;
                MessageBox.DialogResult res = i.ShowDialog();
                skaner.EnableInThread();
                if (res != MessageBox.DialogResult.OK || i.Tekst == "") return;
                try
                {
                    // A comma is accepted as the decimal separator: "2,5" becomes "2.5", which
                    // gives 2.5. Zero, a negative number or text that is not a number shows
                    // "Nieprawidłowa ilość" and adds nothing.
                    ilosc = decimal.Parse(i.Tekst.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                    if (ilosc <= 0) throw new Exception();
                }
                catch
                {
                    Toast.MakeText(this, "Nieprawidłowa ilość", ToastLength.Short).Show();
                    return;
                }
            }

            int id = -1;
            decimal iloscAktualna = 0;
            string nazwa = "", itm8 = "";
            // When InwentDodawanie is on, the lookup is skipped and id stays -1, so every scan
            // becomes a new position. When it is off, an existing position with the same EAN gets
            // the new quantity through ZMienIloscPozycji.
            if (Parametry.InwentDodawanie == false)
            {
                dok.ZnajdzPozycje(Item.EAN, ref id, ref iloscAktualna, ref nazwa, ref itm8);
            }
            if (id < 0 && dok.TrybStacji)
            {
                // A new position in station mode is added from the station item, with 0 and an
                // empty string in place of the pack count and ITM8.
                dok.DodajPozycje(ItemSP, ilosc, 0, "", false);
            }
            else if (id < 0)
            {
                dok.DodajPozycje(Item, ilosc, Item.IlewCOLI, Item.ITM8, false);
            }
            else
            {
                dok.ZMienIloscPozycji(id, ilosc);
            }
            labelIlosc.Text = dok.IloscDokument(Item.EAN) + dok.IloscDokumentyWszystkie(Item.EAN);
            // The text box is cleared only on this path. On a failed lookup or a rejected
            // quantity, the code stays in it.
            textBox1.Text = "";
        }

        protected override void OnResume()
        {
            try
            {
                // Any exception from enabling the scanner is swallowed, so the screen still
                // resumes.
                skaner.EnableInThread();
            }
            catch { }
            base.OnResume();
        }

        public override void OnBackPressed()
        {
            if (skaner != null)
            {
                // The scanner is released only when leaving by Back. Other ways of finishing this
                // activity do not call this.
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            base.OnBackPressed();
        }
    }
}
