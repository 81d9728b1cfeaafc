/*
 * Creates or edits either an order document, passed as JSON in DOK, or a retail document, passed
 * as JSON in DOKD; the DETALICZNY extra decides which. OnCreate reads both extras, ignores
 * failures, and switches to edit mode when the document for the current mode is present. Retail
 * mode hides the end date, the type radio buttons and two labels. On OK it checks the description,
 * and checks for duplicates only when the document is new or its description or date changed. It
 * then creates the document through SqlFx or updates the one it was given; only new documents
 * return their IdDok. Back finishes with Canceled.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;
using Mono.Data.Sqlite;
using Newtonsoft.Json;


namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityNowyDokument", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityNowyDokument : Android.App.Activity
    {
        #region Members
        private DateTime data_start = DateTime.Today;
        private DateTime data_end = DateTime.Today;

        public PriceChecker.ClassDokument dok;
        public PriceChecker.ClassDokumentDetaliczny dokD;
        /// <summary>
        /// Set only when the document matching the mode was passed in; it decides between create
        /// and update and sets the title and button text.
        /// </summary>
        public bool TrybEdycji = false;

        EditText textBox1;

        /// <summary>
        /// Read from the DETALICZNY extra, and it selects which document, table and duplicate check
        /// are used.
        /// </summary>
        public bool Detaliczny = false;

        RadioButton radioButton1;
        RadioButton radioButton2;
        //dodatkowa kontrolka
        Button dateTimePicker1;
        //dodatkowa kontrolka
        Button dateTimePicker2;

        Button buttonOK;

        #endregion


        #region Events
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityNowePz);

            dateTimePicker1 = FindViewById<Button>(Resource.Id.bt1);
            dateTimePicker2 = FindViewById<Button>(Resource.Id.bt2);
            textBox1 = FindViewById<EditText>(Resource.Id.textView1);
            buttonOK = FindViewById<Button>(Resource.Id.button1);
            radioButton1 = FindViewById<RadioButton>(Resource.Id.radioButton1);
            radioButton2 = FindViewById<RadioButton>(Resource.Id.radioButton2);

            dateTimePicker1.Click += Ds_Click;
            dateTimePicker2.Click += De_Click;
            buttonOK.Click += ButtonOK_Click;
            textBox1.KeyPress += TextBox1_KeyPress;

            Detaliczny = Intent.GetBooleanExtra("DETALICZNY", false);

            try
            {
                // A null or invalid DOK throws inside the try and leaves dok null.
                dok = JsonConvert.DeserializeObject<PriceChecker.ClassDokument>(Intent.GetStringExtra("DOK"));
            }
            catch { }
            try
            {
                // A null or invalid DOKD likewise leaves dokD null; both extras are read whatever
                // the mode.
                dokD = JsonConvert.DeserializeObject<PriceChecker.ClassDokumentDetaliczny>(Intent.GetStringExtra("DOKD"));
            }
            catch { }

            buttonOK.Text = "Utwórz dokument";
            this.FindViewById<TextView>(Resource.Id.tv1).Text = "Nowe zamówienie";
            this.FindViewById<TextView>(Resource.Id.textView5).Text = "Data utworzenia";

            // In retail mode a passed order document is ignored.
            if (Detaliczny)
            {
                dateTimePicker2.Visibility = ViewStates.Invisible;
                radioButton1.Visibility = radioButton2.Visibility = ViewStates.Invisible;
                FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Invisible;
                FindViewById<TextView>(Resource.Id.textView4).Visibility = ViewStates.Invisible;
                this.FindViewById<TextView>(Resource.Id.tv1).Text = "Nowy dokument detaliczny";
                if (dokD != null)
                {
                    TrybEdycji = true;
                    data_start = dokD.DataUtworzenia.Date;
                    textBox1.Text = dokD.Opis;
                }
            }
            else if (dok != null)
            {
                TrybEdycji = true;
                data_start = dok.DataUtworzenia.Date;
                data_end = dok.DataRealizacji.Date;
                textBox1.Text = dok.Opis;
                // The type is shown but locked in edit mode, because the save path for an existing
                // document changes only its dates and description.
                radioButton2.Checked = dok.TypEnum == enumTypZamowienia.Promocyjne;
                radioButton1.Checked = !radioButton2.Checked;
                radioButton1.Enabled = radioButton2.Enabled = false;
            }

            if (TrybEdycji)
            {
                this.FindViewById<TextView>(Resource.Id.tv1).Text = "Zmiana dokumentu";
                buttonOK.Text = "Zapisz";
            }

            dateTimePicker1.Text = data_start.ToString("yyyy-MM-dd");
            dateTimePicker2.Text = data_end.ToString("yyyy-MM-dd");
        }

        private void TextBox1_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.KeyCode == Keycode.Enter)
            {
                e.Handled = true;
                new Common().HideKeyboard(this);
            }
            else
                e.Handled = false;

        }

        public override void OnBackPressed()
        {
            // Finishes without calling the base handler, so the caller always gets Canceled with
            // an empty intent.
            Intent intent = new Intent();

            SetResult(Result.Canceled, intent);

            Finish();
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            if (textBox1.Text == "")
            {
                new MessageBox().ShowDialog(this, "Uzupełnij opis dokumentu", "Błąd");
                return;
            }

            // In retail mode the radio buttons are hidden and this value is not used.
            enumTypZamowienia typ = radioButton2.Checked ? enumTypZamowienia.Promocyjne : enumTypZamowienia.Standardowe;

            Intent intent = new Intent();

            if (Detaliczny)
            {
                // For example, editing a document and saving the same description and date gives
                // false, so the duplicate check is skipped and the document does not clash with
                // itself; a new document is always checked.
                bool zmiana = !TrybEdycji || dokD.Opis != textBox1.Text || dokD.DataUtworzenia.Date != data_start;
                if (zmiana && DokumentIstniejeDetaliczny(data_start, textBox1.Text))
                {
                    new MessageBox().ShowDialog(this, "Istnieje już dokument z tą datą i opisem");
                    return;
                }

                if (TrybEdycji)
                {
                    dokD.SetDataUtworzenia(data_start);
                    dokD.SetOpis(textBox1.Text);
                }
                else
                {
                    // Returning IdDok lets ActivityListaDetaliczne open scanning for the new
                    // document at once.
                    dokD = new SqlFx().UtworzDokumentDetaliczny(data_start, textBox1.Text, 0);
                    intent.PutExtra("IdDok", dokD.IdDok);
                }
            }
            else
            {
                // For orders the duplicate check also compares the type, so a Standardowe and a
                // Promocyjne order may share a date and description.
                bool zmiana = !TrybEdycji || dok.Opis != textBox1.Text || dok.DataUtworzenia.Date != data_start;
                if (zmiana && DokumentIstniejeNowy(data_start, typ, textBox1.Text))
                {
                    new MessageBox().ShowDialog(this, "Istnieje już dokument z tą datą i opisem");
                    return;
                }

                if (TrybEdycji)
                {
                    // Both the start and the end date are passed in this one call.
                    dok.SetDataRealizacji(data_start, data_end);
                    dok.SetOpis(textBox1.Text);
                }
                else
                {
                    dok = new SqlFx().UtworzDokumnt(data_start, data_end, typ, textBox1.Text, 0);
                    intent.PutExtra("IdDok", dok.IdDok);
                }
            }

            // In edit mode the intent carries no IdDok, so a caller reading it with a default gets
            // that default.
            SetResult(Result.Ok, intent);

            Finish();

        }

        #endregion


        private void Dlg_DateSet_start(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            data_start = e.Date;
            dateTimePicker1.Text = data_start.ToString("yyyy-MM-dd");
        }

        private void Dlg_DateSet_end(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            data_end = e.Date;
            dateTimePicker2.Text = data_end.ToString("yyyy-MM-dd");
        }

        void Ds_Click(object sender, EventArgs e)
        {
            DatePickerDialog dlg = new DatePickerDialog(this);
            // Months are reduced by one for Android's zero-based DatePicker; the picked date comes
            // back as a DateTime in Dlg_DateSet_start.
            dlg.DatePicker.Init(data_start.Year, data_start.Month - 1, data_start.Day, null);
            dlg.DateSet += Dlg_DateSet_start;
            dlg.Show();
        }

        void De_Click(object sender, EventArgs e)
        {
            DatePickerDialog dlg = new DatePickerDialog(this);
            // The same month offset applies to the end date picker.
            dlg.DatePicker.Init(data_end.Year, data_end.Month - 1, data_end.Day, null);
            dlg.DateSet += Dlg_DateSet_end;
            dlg.Show();
        }

        /// <summary>
        /// Unlike the inventory check, no id is excluded here; ButtonOK_Click avoids self-matches
        /// by skipping the check when nothing changed. The stored date is cut to midnight, and a
        /// failed query counts as no duplicate.
        /// </summary>
        public bool DokumentIstniejeNowy(DateTime data_start, enumTypZamowienia typ, string opis)
        {
            bool wyst = false;

            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT COUNT(*) FROM dokumenty " +
                "WHERE datetime(date(data_start))=@data_start AND opis=@opis AND typ=@typ";

            cmd.Parameters.AddWithValue("@data_start", data_start.Date);
            cmd.Parameters.AddWithValue("@opis", opis);
            cmd.Parameters.AddWithValue("@typ", (int)typ);

            try
            {
                wyst = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
            catch { }

            cmd.Dispose();
            return wyst;
        }

        /// <summary>
        /// Retail documents are matched on date and description only, with no type; a failed query
        /// counts as no duplicate.
        /// </summary>
        public bool DokumentIstniejeDetaliczny(DateTime data_start, string opis)
        {
            bool wyst = false;

            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT COUNT(*) FROM dokumenty_detal " +
                "WHERE datetime(date(data_start))=@data_start AND opis=@opis";

            cmd.Parameters.AddWithValue("@data_start", data_start.Date);
            cmd.Parameters.AddWithValue("@opis", opis);

            try
            {
                wyst = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
            catch { }

            cmd.Dispose();
            return wyst;
        }
    }
}
