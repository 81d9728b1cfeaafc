/*
 * Shows the document history of one item. A code from the scanner or the text box goes to
 * Searchitem, which tries ClassSearch.Search and then ClassSearch.SearchDodatkowe. It fetches the
 * entries with ClassSearch.SearchH and lists each one with its date range, promotion mark,
 * document description and quantity. The scanner is enabled in OnResume and released on back.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySkanowanieHistoria")]
    public class ActivitySkanowanieHistoria : Activity
    {
        ClassBarcode skaner;
        EditText textBox1;
        TextView labelNazwa;
        ListView Lista;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivitySkanowanieHistoria);

            textBox1 = FindViewById<EditText>(Resource.Id.editText1);
            labelNazwa = FindViewById<TextView>(Resource.Id.textViewNazwa);
            Lista = FindViewById<ListView>(Resource.Id.listViewHistoria);
            FindViewById<Button>(Resource.Id.button1).Click += Button_search_Click;
            textBox1.KeyPress += TextBox1_KeyPress;

            skaner = new ClassBarcode();
            skaner.OnScan += Skaner_OnScan;

            textBox1.RequestFocus();
        }

        private void TextBox1_KeyPress(object sender, View.KeyEventArgs e)
        {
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
            // Unlike the add screen, every label type is cut at the first ';', not only
            // DataMatrix.
            string _barcode = data.Data.Replace("\r", "").Replace("\n", "").Split(';')[0];
            if (_barcode == "") return;
            RunOnUiThread(() =>
            {
                textBox1.Text = _barcode;
                Searchitem(_barcode);
            });
        }

        private void Searchitem(string code)
        {
            // When the main lookup finds nothing, the additional lookup is tried.
            PriceChecker.ClassItem item = ClassSearch.Search(code);
            if (!item.Found)
                item = ClassSearch.SearchDodatkowe(code);
            // History is looked up by the found item's EAN. If neither search finds the item, the
            // raw scanned code is used instead.
            List<PriceChecker.ClassItemHistoria> historia = ClassSearch.SearchH(item.Found ? item.EAN : code);

            List<string> wiersze = new List<string>();
            foreach (PriceChecker.ClassItemHistoria h in historia)
            {
                // An entry of 24 pieces in 2 COLI of 12 reads "Ilość: 24 szt. (2 x 12)".
                wiersze.Add(h.DataStart.ToString("yyyy-MM-dd") + " - " + h.DataEnd.ToString("yyyy-MM-dd") + (h.Promocyjne ? "  PROMOCJA" : "") + "\n" +
                    h.OpisDok + "\n" +
                    "Ilość: " + h.Ilesztuk.ToString("0.##") + " szt. (" + h.Ilecoli + " x " + h.Ilewcoli + ")");
            }
            Lista.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, wiersze);

            // The name comes from the found item, else from the first history entry, else the
            // "unknown item" text.
            if (item.Found)
                labelNazwa.Text = item.Nazwa;
            else if (historia.Count > 0)
                labelNazwa.Text = historia[0].Nazwa;
            else
                labelNazwa.Text = "Nieznany towar";
            // The field is cleared after each search so the next scan or typed code starts from
            // empty.
            textBox1.Text = "";
        }

        public override void OnBackPressed()
        {
            if (skaner != null)
            {
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// If enabling the scanner fails the error is ignored, and manual entry still works.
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
    }
}
