/*
 * Lets the user add an account or, when started with the EDYCJA extra set, change an existing
 * account's PIN. In edit mode OnCreate fills the form from a classUser passed as JSON in the USER
 * extra and locks the name and administrator fields. The save handler checks the name and PIN
 * first. It then either calls ChangePin, or appends a row to the shared Program.ListaUzytkownikow
 * table and rewrites users.txt from it. It reports Ok to the caller, while the back key reports
 * Canceled.
 */
using System;
using System.Data;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Ecadencier.Klasy;
using Newtonsoft.Json;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityAddUser", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ActivityAddUser : Activity
    {
        EditText textBoxNazwa;
        CheckBox checkBoxAdministrator;
        EditText textBoxPin;
        Button buttonZapisz;
        /// <summary>
        /// Read once from the intent in OnCreate; the save handler uses it to choose between a PIN
        /// change and a new account.
        /// </summary>
        bool Edycja = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityAddUser);
            textBoxNazwa = FindViewById<EditText>(Resource.Id.textBoxNazwa);
            checkBoxAdministrator = FindViewById<CheckBox>(Resource.Id.checkBoxAdministrator);
            textBoxPin = FindViewById<EditText>(Resource.Id.textBoxPin);
            buttonZapisz = FindViewById<Button>(Resource.Id.buttonZapisz);
            buttonZapisz.Click += ButtonZapisz_Click;

            Edycja = Intent.GetBooleanExtra("EDYCJA", false);
            if (Edycja)
            {
                classUser user = JsonConvert.DeserializeObject<classUser>(Intent.GetStringExtra("USER"));
                textBoxNazwa.Text = user.Nazwa;
                // Only Typ 1 checks the box; the save path writes back 1 for checked and 0
                // otherwise.
                checkBoxAdministrator.Checked = user.Typ == 1;
                textBoxNazwa.Enabled = false;
                checkBoxAdministrator.Enabled = false;
            }
        }

        void ButtonZapisz_Click(object sender, EventArgs e)
        {
            if (textBoxNazwa.Text == "")
            {
                new MessageBox().ShowDialog(this, "Wpisz nazwę użytkownika", "Błąd");
                return;
            }
            try
            {
                // The parsed number is discarded and only checks the format, so "0042" passes and
                // "12a", an empty field or a value too large for Int32 are rejected; the PIN text
                // itself is what gets stored.
                Int32.Parse(textBoxPin.Text);
            }
            catch
            {
                new MessageBox().ShowDialog(this, "PIN musi składać się z cyfr", "Błąd");
                return;
            }

            if (Edycja)
            {
                new classUser().ChangePin(textBoxNazwa.Text, textBoxPin.Text);
            }
            else
            {
                classUser user = new classUser();
                // The duplicate test depends on Nazwa staying empty when no account has this name.
                user.ZNajdzPoNazwie(textBoxNazwa.Text);
                if (user.Nazwa != "")
                {
                    new MessageBox().ShowDialog(this, "Istnieje już taki użytkownik", "Błąd");
                    return;
                }
                var dr = Program.ListaUzytkownikow.NewRow();
                dr["nazwa"] = textBoxNazwa.Text;
                dr["typ"] = checkBoxAdministrator.Checked ? 1 : 0;
                // The hash column gets the result of Common.getMd5Hash on the PIN text, not the
                // PIN itself.
                dr["hash"] = new Common().getMd5Hash(textBoxPin.Text);
                Program.ListaUzytkownikow.Rows.Add(dr);
                // The whole table is rewritten with its schema after the row is added, so the file
                // includes the new account.
                Program.ListaUzytkownikow.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "users.txt"), XmlWriteMode.WriteSchema);
            }

            // Both the edit and the add path end here, so the caller gets Ok after any successful
            // save.
            SetResult(Result.Ok, new Intent());
            Finish();
        }

        public override void OnBackPressed()
        {
            SetResult(Result.Canceled, new Intent());
            base.OnBackPressed();
        }
    }
}
