/*
 * Shows the positions of one order document, passed as JSON in the DOK extra, and lets the user
 * change a position's carton count or delete it. WypelnijListViewDokument queries the pozycje
 * table on the shared Program.SqlConnZamowienia connection and rebuilds the adapter. It runs at
 * start and again after every change. Tapping a row opens a popup menu whose hidden ID item
 * carries the position id in its title, and the menu handler reads it back and dispatches on the
 * clicked item's title. Leaving with back always returns Ok.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Mono.Data.Sqlite;
using Jalvezo;
using Newtonsoft.Json;
using PriceChecker;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityDocView", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class ActivityDocView : Activity
    {
        ClassDokument Dok;
        private ListView listView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ListaTowarowZamowieniaView);

            listView = FindViewById<ListView>(Resource.Id.listViewPozycjeZam);
            listView.ItemClick += ListView_ItemClick;

            try
            {
                // A missing or unreadable extra is swallowed here and leaves Dok null.
                Dok = JsonConvert.DeserializeObject<ClassDokument>(Intent.GetStringExtra("DOK"));
            }
            catch { }

            WypelnijListViewDokument();
        }

        void WypelnijListViewDokument()
        {
            SqliteCommand Zapytanie = new SqliteCommand();
            Zapytanie.Connection = Program.SqlConnZamowienia;
            // Ordering by id keeps the rows in the same order across refreshes.
            Zapytanie.CommandText = "SELECT id,ean,nazwa,ilecoli,ilosc FROM pozycje WHERE idDok=@iddok order by id ASC";
            Zapytanie.Parameters.AddWithValue("@idDok", Dok.IdDok);
            DataTable Lista = new JalvezoSQLite().FillDataTableSQL(Zapytanie);
            Zapytanie.Dispose();

            var mItems = new List<ListViewTools.ElementListaPozycjiZamowienia>();
            foreach (System.Data.DataRow row in Lista.Rows)
            {
                // The carton count goes in the fourth argument and the quantity in the fifth, both
                // as text.
                mItems.Add(new ListViewTools.ElementListaPozycjiZamowienia(row["id"].ToString(), row["nazwa"].ToString(), row["ean"].ToString(), row["ilecoli"].ToString(), row["ilosc"].ToString()));
            }
            listView.Adapter = new ListViewTools.SimpleListItemAdapterListaPozycjiZamowienia(this, mItems);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The cast needs the adapter to have stored the position id as an int tag under
            // id_zamowienia on each row view.
            int id = (int)e.View.GetTag(Resource.Id.id_zamowienia);

            PopupMenu menu = new PopupMenu(this, e.View, GravityFlags.Left);
            menu.Inflate(Resource.Menu.menuDokumentEdytujDetalicznyView);
            // The title of this menu item carries the position id to Popup_MenuItemClick, which
            // parses it back.
            menu.Menu.FindItem(Resource.Id.itemMenuPozycjaID).SetTitle(id.ToString());
            menu.MenuItemClick += Popup_MenuItemClick;
            menu.Show();
        }

        void ButtonDelete_Click(int id)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle("Ostrzeżenie");
            alert.SetMessage("Czy na pewno usunąć pozycję?");
            alert.SetPositiveButton("Tak", (senderAlert, args) =>
            {
                // The delete happens only on "Tak", and the list is then reloaded from the
                // database.
                Dok.UsunPozycje(id);
                Toast.MakeText(this, "Usunięto pozycję...", ToastLength.Short).Show();
                WypelnijListViewDokument();
            });
            alert.SetNegativeButton("Nie", (senderAlert, args) =>
            {
            });
            alert.SetCancelable(false);
            alert.Show();
        }

        void ButtonZmienIlosc_Click(int id)
        {
            string EAN = "";
            string Nazwa = "";
            int IleColi = 0;
            decimal Ilosc = 0;
            // ZnajdzPozycje fills the EAN, carton count, quantity and name by ref; the quantity is
            // not shown in the prompt.
            Dok.ZnajdzPozycje(ref EAN, id, ref IleColi, ref Ilosc, ref Nazwa);

            Ecadencier.Klasy.InputBox Dialog = new Ecadencier.Klasy.InputBox(this, EAN + "\n" + Nazwa + "\nAktualna ilość COLI: " + IleColi.ToString() + "\nPodaj nową ilość COLI", "", false);
            Dialog.NumericOnly = true;
            Dialog.ZeZnakiem = false;

            // Cancelling or leaving the field empty keeps the position unchanged.
            if (Dialog.ShowDialog() != Ecadencier.Klasy.MessageBox.DialogResult.OK || Dialog.Tekst == "")
            {
                return;
            }

            int iloscnowa = 0;
            // Text that does not parse leaves 0, so "abc", "0" and an overflowing number all end
            // at the toast below.
            try { iloscnowa = int.Parse(Dialog.Tekst); } catch { }
            if (iloscnowa <= 0)
            {
                Toast.MakeText(this, "Nieprawidłowa ilość COLI", ToastLength.Short).Show();
                return;
            }

            Dok.ZMienIloscPozycji(id, iloscnowa);
            WypelnijListViewDokument();
        }

        void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            PopupMenu menu = (PopupMenu)sender;
            // The menu item's ToString gives its title, which holds the id set in
            // ListView_ItemClick.
            int IDPozycja = Int32.Parse(menu.Menu.FindItem(Resource.Id.itemMenuPozycjaID).ToString());
            // Items are matched by title without regard to case, so the edit and delete titles
            // must differ.
            string mode = e.Item.ToString().ToLower();

            if (mode == menu.Menu.FindItem(Resource.Id.itemMenuEdytujilosc).ToString().ToLower())
            {
                RunOnUiThread(() => ButtonZmienIlosc_Click(IDPozycja));
                return;
            }

            if (mode == menu.Menu.FindItem(Resource.Id.itemMenuUsun).ToString().ToLower())
            {
                RunOnUiThread(() => ButtonDelete_Click(IDPozycja));
            }
        }

        public override void OnBackPressed()
        {
            // Ok is returned even if nothing changed, so the caller can refresh unconditionally.
            SetResult(Result.Ok, new Intent());
            base.OnBackPressed();
        }
    }
}
