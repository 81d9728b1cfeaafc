/*
 * Lets the user enter a description and pick a date, then creates a new PZ document and returns
 * its id to the calling activity. OnCreate reuses the ActivityNowePz layout, hides the second date
 * button, the radio buttons and two labels, and relabels the rest. ButtonOK_Click rejects an empty
 * description, and also a date and description already present in dokumentysp. It then creates the
 * record through SqlFx().UtworzDokumentInw and puts IdDok in the result intent. The chosen date is
 * kept in data_start, which Ds_Click reads and Dlg_DateSet_start updates.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Ecadencier.Klasy;
using Mono.Data.Sqlite;
using Newtonsoft.Json;

using AutoCompleteTextView = Android.Widget.AutoCompleteTextView;


namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityNowePZ", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityNowePZ : Android.App.Activity
    {
        #region Members
        /// <summary>
        /// Starts as today at midnight and is used as both the start and the end date of the new
        /// document.
        /// </summary>
        private DateTime data_start = DateTime.Today;

        /// <summary>
        /// Filled from the DOK extra in OnCreate when that extra holds valid JSON, then replaced by
        /// the created document in ButtonOK_Click.
        /// </summary>
        public PriceChecker.ClassDokumentInw dok;
        public PriceChecker.ClassDokumentDetaliczny dokD;
        public bool TrybEdycji = false;

        EditText textBox1;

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

            dateTimePicker1.Text = data_start.ToString("yyyy-MM-dd");

            dateTimePicker1.Click += Ds_Click;

            textBox1 = FindViewById<EditText>(Resource.Id.textView1);

            buttonOK = FindViewById<Button>(Resource.Id.button1);

            buttonOK.Click += ButtonOK_Click;

            textBox1.KeyPress += TextBox1_KeyPress;           

            dateTimePicker2 = FindViewById<Button>(Resource.Id.bt2);
            dateTimePicker2.Visibility = ViewStates.Invisible;

            radioButton1 = FindViewById<RadioButton>(Resource.Id.radioButton1);
            radioButton2 = FindViewById<RadioButton>(Resource.Id.radioButton2);
            // Hidden with Invisible rather than Gone, so the controls still take their space and
            // the rest of the layout does not shift.
            radioButton1.Visibility= radioButton2.Visibility = ViewStates.Invisible;
            FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Invisible;
            FindViewById<TextView>(Resource.Id.textView4).Visibility = ViewStates.Invisible;

            buttonOK.Text = "Utwórz PZ";
            this.FindViewById<TextView>(Resource.Id.tv1).Text = "Nowy dokument PZ";
            this.FindViewById<TextView>(Resource.Id.textView5).Text = "Data utworzenia PZ";            

            try
            {
                // Any failure here, including a missing DOK extra, is swallowed and leaves dok
                // unchanged.
                dok = JsonConvert.DeserializeObject<PriceChecker.ClassDokumentInw>(Intent.GetStringExtra("DOK"));
            }
            catch { }

        }

        private void TextBox1_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Enter only hides the keyboard and is consumed; every other key stays unhandled so
            // the EditText still receives it.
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
            base.OnBackPressed();

            Intent intent = new Intent();

            // Reports Canceled with an empty intent so the caller can tell that no document was
            // created.
            SetResult(Result.Canceled, intent);

            Finish();
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // An empty description stops the creation and shows an error dialog.
            if (textBox1.Text == "")
            {
                new MessageBox().ShowDialog(this, "Uzupełnij opis dokumentu", "Błąd");
                return;
            }

            // A document with the same day and description blocks a second one.
            if (DokumentIstniejeInwentura(data_start, textBox1.Text))
            {
                new MessageBox().ShowDialog(this, "Istnieje już dokument z tą datą i opisem");
                return;
            }

            Intent intent;

            int IdBufor = 0;

            dok = new PriceChecker.ClassDokumentInw();

           
            // Start and end are both data_start, the type is Standardowe and the buffer id is 0.
            dok = new SqlFx().UtworzDokumentInw(data_start, data_start, enumTypZamowienia.Standardowe, textBox1.Text, IdBufor, true);
                
            // An IdDok below 1 counts as a failed insert, and dok is replaced by a new empty
            // document before its IdDok is returned.
            if (dok.IdDok < 1)
                dok = new PriceChecker.ClassDokumentInw();


            intent = new Intent();
            // The caller reads the new id from the IdDok extra.
            intent.PutExtra("IdDok", dok.IdDok);
            
            SetResult(Result.Ok, intent);

            Finish();
            
        }

        #endregion


        private void Dlg_DateSet_start(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            data_start = e.Date;
            dateTimePicker1.Text = data_start.ToString("yyyy-MM-dd");
        }

        void Ds_Click(object sender, EventArgs e)
        {
            DatePickerDialog dlg = new DatePickerDialog(this);
            // DatePicker months are zero-based while DateTime months start at 1, so March (3) is
            // passed as 2.
            dlg.DatePicker.Init(data_start.Year, data_start.Month - 1, data_start.Day, null);         
            dlg.DateSet += Dlg_DateSet_start;
            dlg.Show();
        }

        public bool DokumentIstniejeInwentura(DateTime data_start, string opis)
        {
            bool wyst = false;

            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            // date() then datetime() reduce the stored value to midnight of its day, and the
            // parameter is passed as .Date, so the time of day is ignored on both sides.
            cmd.CommandText = "SELECT COUNT(*) FROM dokumentysp " +
                "WHERE datetime(date(data_start))=@data_start AND opis=@opis";

            cmd.Parameters.AddWithValue("@data_start", data_start.Date);
            cmd.Parameters.AddWithValue("@opis", opis);

            // Any query error is swallowed and reported as false, meaning no such document.
            try
            {
                wyst = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
            catch { }

            // Disposed after the catch, so the command is released whether or not the query
            // failed.
            cmd.Dispose();
            return wyst;
        }

        /// <summary>
        /// Same day-and-description check, but against dokumenty, and it also matches typ stored as
        /// the enum's integer value.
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
        /// Like DokumentIstniejeNowy, but the end date must also match on the day.
        /// </summary>
        public bool DokumentIstnieje(DateTime data_start, DateTime data_end, enumTypZamowienia typ, string opis)
        {
            bool wyst = false;

            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT COUNT(*) FROM dokumenty " +
                "WHERE datetime(date(data_start))=@data_start AND datetime(date(data_end))=@data_end AND opis=@opis AND typ=@typ";

            cmd.Parameters.AddWithValue("@data_start", data_start.Date);
            cmd.Parameters.AddWithValue("@data_end", data_end.Date);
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

       
    }
}
