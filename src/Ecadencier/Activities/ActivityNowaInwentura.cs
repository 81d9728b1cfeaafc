/*
 * Creates an inventory document, or edits one passed as JSON in the DOK extra. It reuses the
 * ActivityNowePz layout with the second date button, the radio buttons and two labels hidden. The
 * form holds a description and a single date, data_start, chosen through a DatePickerDialog. On OK
 * it rejects an empty description and any other inventory that has the same date and description.
 * It then creates the document through SqlFx.UtworzDokumentInw, or updates the existing one's
 * dates and description, and returns its IdDok with Ok.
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
    [Activity(Label = "ActivityNowaInwentura", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityNowaInwentura : Android.App.Activity
    {
        #region Members
        /// <summary>
        /// Defaults to today; edit mode replaces it with the document's creation date, without the
        /// time.
        /// </summary>
        private DateTime data_start = DateTime.Today;

        public PriceChecker.ClassDokumentInw dok;

        EditText textBox1;
        //dodatkowa kontrolka
        Button dateTimePicker1;

        Button buttonOK;
        #endregion


        #region Events
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityNowePz);

            dateTimePicker1 = FindViewById<Button>(Resource.Id.bt1);
            dateTimePicker1.Click += Ds_Click;

            textBox1 = FindViewById<EditText>(Resource.Id.textView1);

            buttonOK = FindViewById<Button>(Resource.Id.button1);
            buttonOK.Click += ButtonOK_Click;

            textBox1.KeyPress += TextBox1_KeyPress;

            FindViewById<Button>(Resource.Id.bt2).Visibility = ViewStates.Invisible;
            FindViewById<RadioButton>(Resource.Id.radioButton1).Visibility = FindViewById<RadioButton>(Resource.Id.radioButton2).Visibility = ViewStates.Invisible;
            FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Invisible;
            FindViewById<TextView>(Resource.Id.textView4).Visibility = ViewStates.Invisible;

            buttonOK.Text = "Utwórz inwenturę";
            this.FindViewById<TextView>(Resource.Id.tv1).Text = "Nowa inwentura";
            this.FindViewById<TextView>(Resource.Id.textView5).Text = "Data inwentury";

            try
            {
                // A missing or unreadable extra leaves dok null, which selects create mode.
                dok = JsonConvert.DeserializeObject<PriceChecker.ClassDokumentInw>(Intent.GetStringExtra("DOK"));
            }
            catch { }

            if (dok != null)
            {
                //edycja istniejącej inwentury
                data_start = dok.DataUtworzenia.Date;
                textBox1.Text = dok.Opis;
                buttonOK.Text = "Zapisz";
                this.FindViewById<TextView>(Resource.Id.tv1).Text = "Zmiana inwentury";
            }
            dateTimePicker1.Text = data_start.ToString("yyyy-MM-dd");
        }

        private void TextBox1_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Enter is consumed and only hides the keyboard; all other keys pass to the field.
            if (e.KeyCode == Keycode.Enter)
            {
                e.Handled = true;
                new Common().HideKeyboard(this);
            }
            else
                e.Handled = false;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            if (textBox1.Text == "")
            {
                new MessageBox().ShowDialog(this, "Uzupełnij opis dokumentu", "Błąd");
                return;
            }

            // Passing the document's own id excludes it from the count, so saving an inventory
            // without changing its date or description does not report it as a duplicate of
            // itself.
            if (DokumentIstniejeInwentura(data_start, textBox1.Text, dok == null ? -1 : dok.IdDok))
            {
                new MessageBox().ShowDialog(this, "Istnieje już dokument z tą datą i opisem");
                return;
            }

            if (dok == null)
            {
                // The chosen date is used as both the creation and the realization date, and the
                // type is always Standardowe.
                dok = new SqlFx().UtworzDokumentInw(data_start, data_start, enumTypZamowienia.Standardowe, textBox1.Text, 0, false);
            }
            else
            {
                // Both dates of an existing inventory are moved to the chosen date.
                dok.SetDataUtworzenia(data_start);
                dok.SetDataRealizacji(data_start);
                dok.SetOpis(textBox1.Text);
            }

            Intent intent = new Intent();
            // IdDok is returned in both create and edit mode.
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
            // Android's DatePicker counts months from 0, so the .NET month 1 to 12 is reduced by
            // one; March, month 3, is passed as 2.
            dlg.DatePicker.Init(data_start.Year, data_start.Month - 1, data_start.Day, null);
            dlg.DateSet += Dlg_DateSet_start;
            dlg.Show();
        }

        /// <summary>
        /// The stored date is cut to midnight before the comparison, so any time on the same day
        /// matches. If the query fails it returns false, and saving goes ahead.
        /// </summary>
        public bool DokumentIstniejeInwentura(DateTime data_start, string opis, int idDok)
        {
            bool wyst = false;

            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT COUNT(*) FROM dokumentyinw " +
                "WHERE datetime(date(data_start))=@data_start AND opis=@opis AND IdDok<>@IdDok";

            cmd.Parameters.AddWithValue("@data_start", data_start.Date);
            cmd.Parameters.AddWithValue("@opis", opis);
            cmd.Parameters.AddWithValue("@IdDok", idDok);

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
