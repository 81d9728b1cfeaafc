/*
 * Edits the extra quantity settings of one item that arrives as JSON in the "ITEM" extra: the
 * minimum, maximum and optimal quantity, a free-text description and a colour picked from six
 * radio buttons. OnCreate binds the views, deserializes the item into Item and fills the form
 * through LoadStartState. The OK button runs SaveEndState, which validates the input, writes it
 * into Item, calls ZapiszDodatkowe and returns the item as JSON with Result.Ok. Back returns
 * Result.Canceled with no item.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;
using Newtonsoft.Json;
using System;
using static Ecadencier.Klasy.MessageBox;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityIlosciDodatkowe", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ActivityIlosciDodatkowe : Activity
    {
        /// <summary>
        /// The only state LoadStartState and SaveEndState share: the form is filled from it, edits
        /// are written into it, and it is serialized back to the caller.
        /// </summary>
        PriceChecker.ClassItem Item;

        EditText textBox1;
        EditText textBox2;
        EditText textBox3;
        EditText textBox4;

        RadioButton radioButton1;
        RadioButton radioButton2;
        RadioButton radioButton3;
        RadioButton radioButton4;
        RadioButton radioButton5;
        RadioButton radioButton6;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityIlosciDodatkowe);

            textBox1 = FindViewById<EditText>(Resource.Id.ActivityIlosciDodatkoweEditText1);
            textBox2 = FindViewById<EditText>(Resource.Id.ActivityIlosciDodatkoweEditText2);
            textBox3 = FindViewById<EditText>(Resource.Id.ActivityIlosciDodatkoweEditText3);
            textBox4 = FindViewById<EditText>(Resource.Id.ActivityIlosciDodatkoweEditText4);

            radioButton1 = FindViewById<RadioButton>(Resource.Id.ActivityIlosciDodatkoweRadioButton1);
            radioButton2 = FindViewById<RadioButton>(Resource.Id.ActivityIlosciDodatkoweRadioButton2);
            radioButton3 = FindViewById<RadioButton>(Resource.Id.ActivityIlosciDodatkoweRadioButton3);
            radioButton4 = FindViewById<RadioButton>(Resource.Id.ActivityIlosciDodatkoweRadioButton4);
            radioButton5 = FindViewById<RadioButton>(Resource.Id.ActivityIlosciDodatkoweRadioButton5);
            radioButton6 = FindViewById<RadioButton>(Resource.Id.ActivityIlosciDodatkoweRadioButton6);

            FindViewById<Button>(Resource.Id.OkButton).Click += ActivityIlosciDodatkowe_Click;

            // This must run before LoadStartState, which reads Item.
            Item = JsonConvert.DeserializeObject<PriceChecker.ClassItem>(Intent.GetStringExtra("ITEM"));

            LoadStartState();
        }

        private void ActivityIlosciDodatkowe_Click(object sender, EventArgs e)
        {
            SaveEndState();
        }

        /// <summary>
        /// Only an empty intent is attached, so the caller gets no item back and none of the edits.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            Intent returnIntent = new Intent();
            SetResult(Result.Canceled, returnIntent);
            Finish();
        }

        private void LoadStartState()
        {
            // "0.##" shows at most two decimals without trailing zeros, for example 5.000 shows as
            // "5" and 1.236 as "1.24". A value with more decimals is therefore saved rounded even
            // if the user changes nothing.
            textBox1.Text = Item.IloscMin.ToString("0.##");
            textBox2.Text = Item.IloscMax.ToString("0.##");
            textBox3.Text = Item.IloscOpt.ToString("0.##");
            textBox4.Text = Item.IlosciOpis;

            FindViewById<TextView>(Resource.Id.ActivityIlosciDodatkoweTextView1).Text = Item.Nazwa + "\r\n" + Item.EAN;

            // If Kolor matches none of the six Program colours, no button is checked here, and
            // SaveEndState then leaves Kolor as it was.
            if (Item.Kolor == Program.ColorGreen)
                radioButton1.Checked = true;
            if (Item.Kolor == Program.ColorYellow)
                radioButton2.Checked = true;
            if (Item.Kolor == Program.ColorRed)
                radioButton3.Checked = true;
            if (Item.Kolor == Program.ColorBlue)
                radioButton4.Checked = true;
            if (Item.Kolor == Program.ColorGray)
                radioButton5.Checked = true;
            if (Item.Kolor == Program.ColorBlack)
                radioButton6.Checked = true;
        }

        private void SaveEndState()
        {
            // Checks run in a fixed order, and the first failure shows a dialog and returns, so
            // the screen stays open for correction.
            if (textBox1.Text == "")
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Podaj ilość minimalną", "Błąd", MessageBoxButtons.OK);
                return;
            }
            if (textBox2.Text == "")
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Podaj ilość maksymalną", "Błąd", MessageBoxButtons.OK);
                return;
            }
            if (textBox3.Text == "")
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Podaj ilość optymalną", "Błąd", MessageBoxButtons.OK);
                return;
            }

            // Each parse only tests the text, and x is discarded. decimal.Parse follows the
            // current culture, so whether "2,5" or "2.5" is accepted depends on the device locale.
            try
            {
                var x = decimal.Parse(textBox1.Text);
            }
            catch
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Nieprawidłowa ilość minimalna", "Błąd", MessageBoxButtons.OK);
                return;
            }
            try
            {
                var x = decimal.Parse(textBox2.Text);
            }
            catch
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Nieprawidłowa ilość maksymalna", "Błąd", MessageBoxButtons.OK);
                return;
            }
            try
            {
                var x = decimal.Parse(textBox3.Text);
            }
            catch
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Nieprawidłowa ilość optymalna", "Błąd", MessageBoxButtons.OK);
                return;
            }

            // The boxes are parsed again here and the values go straight into Item, before the
            // range checks below.
            Item.IloscMin = decimal.Parse(textBox1.Text);
            Item.IloscMax = decimal.Parse(textBox2.Text);
            Item.IloscOpt = decimal.Parse(textBox3.Text);

            // When this or the next check fails, Item already holds the rejected values but is
            // neither saved nor returned. The next OK press overwrites them from the boxes.
            if (Item.IloscMin < 0 || Item.IloscMax < 0 || Item.IloscOpt < 0)
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Ilości nie mogą być mniejsze niż zero.", "Błąd", MessageBoxButtons.OK);
                return;
            }

            // Only max ≥ min is enforced, and equal values pass. Optimal is not compared with
            // either, so min 2, max 10, opt 15 is accepted.
            if (Item.IloscMax < Item.IloscMin)
            {
                MessageBox c = new MessageBox();
                c.ShowDialog(this, "Ilość maksymalna nie może być mniejsza niż minimalna.", "Błąd", MessageBoxButtons.OK);
                return;
            }

            Item.IlosciOpis = textBox4.Text;

            // If more than one button were checked, the last match wins. If none is checked, Kolor
            // keeps its loaded value.
            if (radioButton1.Checked)
                Item.Kolor = Program.ColorGreen;
            if (radioButton2.Checked)
                Item.Kolor = Program.ColorYellow;
            if (radioButton3.Checked)
                Item.Kolor = Program.ColorRed;
            if (radioButton4.Checked)
                Item.Kolor = Program.ColorBlue;
            if (radioButton5.Checked)
                Item.Kolor = Program.ColorGray;
            if (radioButton6.Checked)
                Item.Kolor = Program.ColorBlack;

            // This is reached only after every check has passed.
            Item.ZapiszDodatkowe();

            Intent returnIntent = new Intent();
            // The item goes back under Intent.ExtraText, not under the "ITEM" key it arrived with.
            returnIntent.PutExtra(Intent.ExtraText, JsonConvert.SerializeObject(Item));
            SetResult(Result.Ok, returnIntent);
            Finish();
        }
    }
}
