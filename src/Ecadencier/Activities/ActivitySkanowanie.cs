/*
 * Adds scanned or typed items to a document passed in as JSON. When DETALICZNY is true it is a
 * retail document ("DOKD") counted in pieces; otherwise it is an order ("DOK") counted in COLI. A
 * code from the hardware scanner or the text box goes to Searchitem, which looks up the item,
 * keeps it in Item and shows how much of it the document already holds. ButtonDodaj_Click then
 * adds the entered quantity and clears the form. The scanner is enabled in OnResume and released
 * on back, and the result intent carries no data.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;
using Newtonsoft.Json;
using PriceChecker;


namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySkanowanie", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySkanowanie : Activity
    {
        ClassBarcode skaner;
        ClassDokument dok;
        ClassDokumentDetaliczny dokD;
        /// <summary>
        /// This flag decides which of dok and dokD is used throughout; the other stays unset.
        /// </summary>
        bool Detaliczny = false;
        ClassItem Item = null;

        EditText textBox1, textBoxIlosc;
        TextView labelNazwa, labelInfo, labelSuma;
        Button button_search, buttonDodaj;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivitySkanowanie);

            textBox1 = FindViewById<EditText>(Resource.Id.editText1);
            button_search = FindViewById<Button>(Resource.Id.button1);
            labelNazwa = FindViewById<TextView>(Resource.Id.textViewNazwa);
            labelInfo = FindViewById<TextView>(Resource.Id.textView8);
            textBoxIlosc = FindViewById<EditText>(Resource.Id.editTextIlosc);
            buttonDodaj = FindViewById<Button>(Resource.Id.buttonDodaj);
            labelSuma = FindViewById<TextView>(Resource.Id.textViewSuma);

            Detaliczny = Intent.GetBooleanExtra("DETALICZNY", false);
            // A failed JSON parse is swallowed and leaves the document field null.
            try
            {
                if (Detaliczny)
                    dokD = JsonConvert.DeserializeObject<ClassDokumentDetaliczny>(Intent.GetStringExtra("DOKD"));
                else
                    dok = JsonConvert.DeserializeObject<ClassDokument>(Intent.GetStringExtra("DOK"));
            }
            catch { }

            if (Detaliczny)
            {
                FindViewById<TextView>(Resource.Id.tv1).Text = "Dokument " + dokD.IdDok.ToString() + ": " + dokD.Opis;
                FindViewById<TextView>(Resource.Id.textViewIlosc).Text = "Ilość sztuk";
            }
            else
            {
                FindViewById<TextView>(Resource.Id.tv1).Text = "Zamówienie " + dok.IdDok.ToString() + ": " + dok.Opis;
                FindViewById<TextView>(Resource.Id.textViewIlosc).Text = "Ilość COLI";
            }

            button_search.Click += Button_search_Click;
            buttonDodaj.Click += ButtonDodaj_Click;
            textBox1.KeyPress += TextBox1_KeyPress;
            textBoxIlosc.KeyPress += TextBoxIlosc_KeyPress;

            skaner = new ClassBarcode();
            skaner.OnScan += Skaner_OnScan;

            PokazSume();
            textBox1.RequestFocus();
        }

        private void TextBox1_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Enter is acted on only on key-up, so one press starts one search instead of two.
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                e.Handled = true;
                Button_search_Click(null, null);
                return;
            }
            // Other keys are left unhandled so normal typing keeps working.
            e.Handled = false;
        }

        private void TextBoxIlosc_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                e.Handled = true;
                ButtonDodaj_Click(null, null);
                return;
            }
            e.Handled = false;
        }

        private void Button_search_Click(object sender, EventArgs e)
        {
            new Common().HideKeyboard(this);
            if (textBox1.Text == "") return;
            Searchitem(textBox1.Text);
        }

        private void Skaner_OnScan(Symbol.XamarinEMDK.Barcode.ScanDataCollection.ScanData data)
        {
            if (data == null) return;
            // Line breaks that the scanner adds are removed. For DataMatrix labels only the text
            // before the first ';' is kept, so "5901234;X;Y" becomes "5901234".
            string _barcode = data.Data.Replace("\r", "").Replace("\n", "");
            if (_barcode == "") return;
            if (data.LabelType == Symbol.XamarinEMDK.Barcode.ScanDataCollection.LabelType.Datamatrix)
            {
                _barcode = _barcode.Split(';')[0];
            }

            // The text box and labels are changed on the UI thread, which is the thread Android
            // views must be updated from.
            RunOnUiThread(() =>
            {
                textBox1.Text = _barcode;
                Searchitem(_barcode);
            });
        }

        private void Searchitem(string code)
        {
            // Only the first match is used. When sound is enabled, the tone depends on whether
            // anything was found.
            List<ClassItem> Items = ClassSearch.SearchListWszedzie(code);

            if (Parametry.PlaySound == true)
            {
                new Common().PlaySound(this, Items.Count > 0 ? Resource.Raw.okok : Resource.Raw.errror);
            }

            // The quantity is cleared on every search so an earlier entry is not added to the new
            // item.
            textBoxIlosc.Text = "";
            if (Items.Count == 0)
            {
                Item = null;
                labelNazwa.Text = "Nieznany towar";
                labelInfo.Text = code;
                textBox1.RequestFocus();
                return;
            }

            Item = Items[0];
            labelNazwa.Text = Item.Nazwa;
            string info = "EAN: " + Item.EAN + "  ITM: " + Item.ITM8 + "\nCS: " + Item.CenaSprzedazy.ToString("0.00") + "  COLI: " + Item.COLI;
            if (Detaliczny)
            {
                int id = -1;
                decimal ilosc = 0;
                // The starting values -1 and 0 are what is shown if the call leaves them
                // unchanged.
                dokD.ZnajdzPozycje(Item.EAN, ref id, ref ilosc);
                info += "\nW dokumencie: " + ilosc.ToString("0.##");
            }
            else
            {
                int id = -1, ilecoli = 0;
                dok.ZnajdzPozycje(Item.EAN, ref id, ref ilecoli);
                info += "\nW zamówieniu COLI: " + ilecoli.ToString();
            }
            labelInfo.Text = info;
            textBoxIlosc.RequestFocus();
        }

        private void ButtonDodaj_Click(object sender, EventArgs e)
        {
            if (Item == null)
            {
                Toast.MakeText(this, "Zeskanuj towar", ToastLength.Short).Show();
                return;
            }

            if (Detaliczny)
            {
                decimal ilosc = 0;
                // Text that cannot be parsed leaves 0, which the check below rejects.
                try { ilosc = decimal.Parse(textBoxIlosc.Text); } catch { }
                if (ilosc <= 0)
                {
                    Toast.MakeText(this, "Nieprawidłowa ilość", ToastLength.Short).Show();
                    return;
                }
                dokD.DodajPozycje(Item.EAN, Item.ITM8, Item.Nazwa, ilosc, Item.CenaSprzedazy, true);
            }
            else
            {
                int ilecoli = 0;
                // COLI must be a whole number, so "2.5" fails int.Parse, stays 0 and is rejected.
                try { ilecoli = int.Parse(textBoxIlosc.Text); } catch { }
                if (ilecoli <= 0)
                {
                    Toast.MakeText(this, "Nieprawidłowa ilość COLI", ToastLength.Short).Show();
                    return;
                }
                // Pieces per COLI fall back to 1 when the item's value is 0 or negative.
                int ilewcoli = Item.IlewCOLI > 0 ? Item.IlewCOLI : 1;
                dok.DodajPozycje(Item, ilecoli, ilewcoli, Item.ITM8, true, Item.CenaZakupu, Item.CenaSprzedazy, Item.dvl);
            }

            Toast.MakeText(this, "Dodano: " + Item.Nazwa, ToastLength.Short).Show();
            // Item is reset so the same product cannot be added again without a new scan or
            // search.
            Item = null;
            textBox1.Text = textBoxIlosc.Text = labelNazwa.Text = labelInfo.Text = "";
            PokazSume();
            new Common().HideKeyboard(this);
            textBox1.RequestFocus();
        }

        private void PokazSume()
        {
            if (Detaliczny)
                labelSuma.Text = "Pozycji: " + dokD.IlePozycji.ToString() + "  Wartość: " + dokD.Wartosc.ToString("0.00");
            else
                labelSuma.Text = "Pozycji: " + dok.IlePozycji.ToString() + "  Sztuk: " + dok.SumaIlosci.ToString("0.##") + "  Wartość: " + dok.Wartosc.ToString("0.00");
        }

        /// <summary>
        /// If enabling the scanner fails the error is ignored, and the screen still works with
        /// typed codes.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                skaner.EnableInThread();
            }
            catch { }
            base.OnResume();
        }

        /// <summary>
        /// The scanner is deinitialised and disposed before the activity closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (skaner != null)
            {
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            SetResult(Result.Ok, new Intent());
            base.OnBackPressed();
        }
    }
}
