/*
 * Login screen: the spinner lists user names sorted by "nazwa" from Program.ListaUzytkownikow. On
 * OK the code must be a non-empty integer, and then classUser.Loguj checks the selected name with
 * that code. On success the user is stored in Program.Uzytkownik and Result.Ok is returned. A
 * failed check shows an error and clears the code, and back returns Result.Canceled.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using System.Threading;

using Ecadencier.Klasy;

using System.Data;
using Mono.Data.Sqlite;

using Jalvezo;
using System.Data.SqlClient;
using System.Data.Common;

using Android.Util;
using Java.IO;
using Android.Provider;
using Android.Media;

using Javax.Net.Ssl;

using System.Security.Cryptography.X509Certificates;
using System.Timers;
using Timer = System.Timers.Timer;
using static Android.Widget.ExpandableListView;

using IListAdapter = Android.Widget.IListAdapter;
using AlertDialog = Android.App.AlertDialog;
using Newtonsoft.Json;
using PriceChecker;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityLogowanie", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ActivityLogowanie : Activity
    {
        Spinner comboBox1;
        EditText textBox1;
        Button btOK;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EkranLogowaniaScanner);
            comboBox1 = FindViewById<Spinner>(Resource.Id.comboBox1);
            textBox1 = FindViewById<EditText>(Resource.Id.textBox1);
            btOK = FindViewById<Button>(Resource.Id.btOk);

            btOK.Click += BtOK_Click;


            List<string> users = new List<string>();

            // Copy keeps the sort off the shared user table. ToTable is needed because setting
            // DefaultView.Sort alone does not reorder Rows.
            DataTable lista = Program.ListaUzytkownikow.Copy();
            lista.DefaultView.Sort = "nazwa asc";
            lista = lista.DefaultView.ToTable();


            foreach (DataRow row in lista.Rows)
            {
                users.Add(row["nazwa"].ToString());
            }

            ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, users);
            dataAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerItem);
            // Apply the adapter to the spinner
            comboBox1.Adapter = dataAdapter;
        }

        void BtOK_Click(object sender, EventArgs e)
        {
            if (textBox1.Text == "")
            {
                textBox1.RequestFocus();
                return;
            }

            try
            {
                // The parsed value is discarded; this only rejects text such as "12a" or numbers
                // beyond Int32, and the code is still passed on as the original string.
                Int32.Parse(textBox1.Text);
            }
            catch
            {
                textBox1.RequestFocus();
                return;
            }

            classUser user = new classUser();


            if (user.Loguj(comboBox1.SelectedItem.ToString(), textBox1.Text))
            {
                // Callers read the logged-in user from Program.Uzytkownik; the returned intent
                // carries no data.
                Program.Uzytkownik = user;
            }
            else
            {
                Ecadencier.Klasy.MessageBox Dialog = new Ecadencier.Klasy.MessageBox();
                // On a wrong code the screen stays open with the field cleared, so the user can
                // retry without choosing the name again.
                Dialog.ShowDialog(this, "Nieprawidłowy kod autoryzacji", "Błąd", Ecadencier.Klasy.MessageBox.MessageBoxButtons.OK);
                textBox1.Text = "";
                textBox1.RequestFocus();
                return;
            }

            Intent returnIntent = new Intent();
            SetResult(Result.Ok, returnIntent);

            Finish();
        }


        public override void OnBackPressed()
        {
            Intent returnIntent = new Intent();
            SetResult(Result.Canceled, returnIntent);
            base.OnBackPressed();
            Finish();
        }
    }
}
