/*
 * Shows the lines of a retail document and lets the user change a line's quantity or delete it.
 * The document arrives as JSON in the "DOKD" intent extra and is deserialized in OnCreate. Its
 * rows are then read from the pozycje_detal table and bound to the list. Tapping a row opens a
 * popup menu whose hidden title carries the row id. Popup_MenuItemClick reads that id back and
 * sends it to the quantity or delete handler. A deletion reloads the whole list, while a quantity
 * change patches only the matching adapter item.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Threading;

using Mono.Data.Sqlite;
using Jalvezo;

using System.Timers;
using Timer = System.Timers.Timer;
using System.Data.Common;
using Newtonsoft.Json;
using PriceChecker;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityDetalicznyView", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class ActivityDetalicznyView : Activity
    {
        /// <summary>
        /// Document whose lines are shown; it is set only from the intent JSON, and every query and
        /// edit goes through its IdDok and methods.
        /// </summary>
        ClassDokumentDetaliczny DokD;
        private ListView listView;
        string SortColumn;
        string SortOrder;
        string SortColumn_p;
        string SortOrder_p;

        protected override void OnCreate(Bundle savedInstanceState)
        {            
            base.OnCreate(savedInstanceState);

            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.ListaTowarowZamowieniaDetalicznyview_ET40);
            }
            else
            {
                SetContentView(Resource.Layout.ListaTowarowZamowieniaDetalicznyview);
            }

            listView = FindViewById<ListView>(Resource.Id.listViewPozycjeZamDetal);
            listView.ItemClick += ListView_ItemClick;

            try
            {
                string Json = Intent.GetStringExtra("DOKD");
                // If the extra is missing or cannot be parsed, the exception is swallowed and DokD
                // stays null.
                DokD = JsonConvert.DeserializeObject<ClassDokumentDetaliczny>(Json);
            }
            catch { }

            SortColumn = "id";
            SortOrder = "asc";
            SortColumn_p = "id";
            SortOrder_p = "asc";

            WypelnijListViewDokument();
        }

        void WypelnijListViewDokument()
        {
            SqliteCommand Zapytanie = new SqliteCommand();
            Zapytanie.Connection = Program.SqlConnZamowienia;
            // Rows come back in insertion order of id; the adapter is rebuilt from scratch on
            // every call, so any earlier in-place edits are replaced by database values.
            Zapytanie.CommandText = "SELECT id,ean as [EAN],nazwa as [Nazwa],ilosc FROM pozycje_detal WHERE idDok=@iddok order by id ASC";
            Zapytanie.Parameters.AddWithValue("@idDok", DokD.IdDok);
            DataTable Lista = new JalvezoSQLite().FillDataTableSQL(Zapytanie);
            Zapytanie.Dispose();

            var mItems = new List<ListViewTools.ElementListaPozycjiZamowieniaDetal>();
            foreach (System.Data.DataRow row in Lista.Rows)
            {
                mItems.Add(new ListViewTools.ElementListaPozycjiZamowieniaDetal(row["id"].ToString(), row["nazwa"].ToString(), row["ean"].ToString(), row["ilosc"].ToString()));
            }
            listView.Adapter = new ListViewTools.SimpleListItemAdapterListaPozycjiZamowieniaDetal(this, mItems);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The row's id is read from the view tag stored under the id_zamowienia key, so the
            // menu acts on the tapped row's id, not its position.
            int id = (int)e.View.GetTag(Resource.Id.id_zamowienia);

            PopupMenu menu = new PopupMenu(this, e.View, GravityFlags.Left);
            menu.Inflate(Resource.Menu.menuDokumentEdytujDetalicznyView);
            // The id is stored as this item's title because the menu click handler gets only the
            // menu, and it parses the title back into the id.
            menu.Menu.FindItem(Resource.Id.itemMenuPozycjaID).SetTitle(id.ToString());

            // Reaches PopupMenu's private mPopup helper by field name through Java reflection and
            // calls setForceShowIcon(true), so the menu shows its item icons.
            Java.Lang.Reflect.Field field = menu.Class.GetDeclaredField("mPopup");
            field.Accessible = true;
            Java.Lang.Object menuPopupHelper = field.Get(menu);
            var setForceIcons = menuPopupHelper.Class.GetDeclaredMethod("setForceShowIcon", new Java.Lang.Class[] { Java.Lang.Boolean.Type });
            setForceIcons.Invoke(menuPopupHelper, new Java.Lang.Object[] { true });

            menu.MenuItemClick += Popup_MenuItemClick;
            menu.Show();
        }

        void ButtonDelete_Click(int id)
        {
            try
            {
                Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);

                alert.SetTitle("Ostrzeżenie");
                alert.SetMessage("Czy na pewno usunąć pozycję?");
                alert.SetPositiveButton("Tak", (senderAlert, args) =>
                {
                    // After the confirmed delete the list is reloaded from the database, and a
                    // failed reload is ignored, leaving the old list on screen.
                    DokD.UsunPozycje(id);
                    Android.Widget.Toast.MakeText(this, "Usunięto pozycję...", Android.Widget.ToastLength.Short).Show();
                    try { WypelnijListViewDokument(); } catch { }
                });
                alert.SetNegativeButton("Nie", (senderAlert, args) =>
                {
                });
                alert.SetCancelable(false);
                alert.Show();
            }
            catch { }
        }

        async void ButtonZmienIlosc_Click(int id)
        {
            try
            {
                string OpisTowaru = "";
                string EAN = "";
                decimal IloscAktualna = 0;
                // Fills EAN, current quantity and description by ref for this id, so the prompt
                // can show what is being edited.
                DokD.ZnajdzPozycje(ref EAN, id, ref IloscAktualna, ref OpisTowaru);


                Ecadencier.Klasy.InputBox Dialog = new Ecadencier.Klasy.InputBox(this, EAN + "\nAktualna ilość:" + IloscAktualna.ToString() + "\nPodaj nową ilosć dla tej pozycji", "", false);
                Dialog.NumericOnly = true;
                Dialog.ZeZnakiem = false;

                if (Dialog.ShowDialog() != Ecadencier.Klasy.MessageBox.DialogResult.OK)
                {
                    return;
                }

                // An empty answer cancels quietly, without the invalid-quantity toast.
                if (Dialog.Tekst == "")
                {
                    return;
                }
                try
                {
                    // Only positive whole numbers pass: "5" is accepted, while "0", "-3", "2.5" or
                    // "abc" all end up at the toast below.
                    int iloscnowa = int.Parse(Dialog.Tekst);
                    if (iloscnowa <= 0)
                    {
                        throw new Exception();
                    }
                }
                catch
                {
                    Toast.MakeText(this, "Nieprawidłowa ilość COLI", ToastLength.Short).Show();
                    return;
                }

                try
                {
                    DokD.ZMienIloscPozycji(id, Int32.Parse(Dialog.Tekst));

                    listView.Invalidate();
                    ListViewTools.SimpleListItemAdapterListaPozycjiZamowieniaDetal Adapter = (ListViewTools.SimpleListItemAdapterListaPozycjiZamowieniaDetal)listView.Adapter;
                    int IndeksItemu = Adapter._items.FindIndex(x => x.id == id);

                    // Re-reads the stored quantity after the update, so the patched adapter item
                    // shows what DokD now holds and not the raw input.
                    DokD.ZnajdzPozycje(ref EAN, id, ref IloscAktualna, ref OpisTowaru);
                    Adapter._items[IndeksItemu].ilosc = IloscAktualna;

                    // Only the one item is patched and redrawn, avoiding a full database reload.
                    Adapter.NotifyDataSetChanged();
                }
                catch { }

                return;
            }
            catch { }
        }


        void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // -1 marks that the id could not be recovered from the menu, and the handler then does
            // nothing.
            int IDPozycjaDokD = -1;
            string mode = "";
            PopupMenu menu = null;
            try
            {
                menu = (PopupMenu)sender;
                IDPozycjaDokD = Int32.Parse(menu.Menu.FindItem(Resource.Id.itemMenuPozycjaID).ToString());
                // The chosen action is identified by comparing item titles case-insensitively, not
                // by resource id.
                mode = (e.Item).ToString();
            }
            catch { }
            if (IDPozycjaDokD == -1)
            {
                return;
            }

            if (mode.ToLower() == menu.Menu.FindItem(Resource.Id.itemMenuEdytujilosc).ToString().ToLower())      //Edytuj
            {
                RunOnUiThread(() =>
                {
                    ButtonZmienIlosc_Click(IDPozycjaDokD);
                });
                return;
            }

            if (mode.ToLower() == menu.Menu.FindItem(Resource.Id.itemMenuUsun).ToString().ToLower())        //Usuń
            {
                RunOnUiThread(() =>
                {
                    ButtonDelete_Click(IDPozycjaDokD);
                });
                return;
            }

        }

    }
}
