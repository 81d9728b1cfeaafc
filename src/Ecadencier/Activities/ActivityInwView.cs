/*
 * Lists the positions of an inventory document, passed as JSON in the DOK extra, and lets the user
 * change a position's quantity or delete it through a popup menu. The layout depends on
 * Program.Model. The rows come from Dok.WszystkiePozycje rather than from a query in this class,
 * and the list is rebuilt after each change. The menu handling matches the order view, except that
 * icons are forced on through reflection and quantities are decimals rather than whole carton
 * counts.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;
using PriceChecker;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityInwView", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class ActivityInwView : Activity
    {
        ClassDokumentInw Dok;
        private ListView listView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both layouts must define listViewPozycjeZamDetal, because the same id is looked up
            // right after.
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

            // No try/catch here, so a missing or invalid DOK extra makes OnCreate throw.
            Dok = JsonConvert.DeserializeObject<ClassDokumentInw>(Intent.GetStringExtra("DOK"));

            WypelnijListViewDokument();
        }

        void WypelnijListViewDokument()
        {
            DataTable Lista = Dok.WszystkiePozycje();

            var mItems = new List<ListViewTools.ElementListaPozycjiZamowienia>();
            foreach (System.Data.DataRow row in Lista.Rows)
            {
                // Inventory rows have no carton count, so "0" fills that slot of the shared list
                // element.
                mItems.Add(new ListViewTools.ElementListaPozycjiZamowienia(row["id"].ToString(), row["nazwa"].ToString(), row["ean"].ToString(), "0", row["ilosc"].ToString()));
            }
            listView.Adapter = new ListViewTools.SimpleListItemAdapterListaPozycjiInwentury(this, mItems);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int id = (int)e.View.GetTag(Resource.Id.id_zamowienia);

            PopupMenu menu = new PopupMenu(this, e.View, GravityFlags.Left);
            menu.Inflate(Resource.Menu.menuDokumentEdytujDetalicznyView);
            menu.Menu.FindItem(Resource.Id.itemMenuPozycjaID).SetTitle(id.ToString());

            // Reflection reaches PopupMenu's private mPopup helper and calls its
            // setForceShowIcon(true) so item icons are drawn; GetDeclaredField throws if the
            // platform class lacks that field.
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
            Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);

            alert.SetTitle("Ostrzeżenie");
            alert.SetMessage("Czy na pewno usunąć pozycję?");
            alert.SetPositiveButton("Tak", (senderAlert, args) =>
            {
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
            string OpisTowaru = "";
            int IleColi = 0;
            decimal IloscAktualna = 0;
            // IleColi is filled by ZnajdzPozycje but not used on this screen.
            Dok.ZnajdzPozycje(ref EAN, id, ref IleColi, ref IloscAktualna, ref OpisTowaru);

            // The "0.###" format shows at most three decimals without trailing zeros, so 2.500 is
            // shown as 2.5 and 3.000 as 3.
            Ecadencier.Klasy.InputBox Dialog = new Ecadencier.Klasy.InputBox(this, OpisTowaru + "\n" + EAN + "\nAktualna ilość:" + IloscAktualna.ToString("0.###") + "\nPodaj nową ilość dla tej pozycji", "", false);
            Dialog.NumericOnly = true;
            Dialog.ZeZnakiem = false;

            if (Dialog.ShowDialog() != Ecadencier.Klasy.MessageBox.DialogResult.OK || Dialog.Tekst == "")
            {
                return;
            }

            decimal iloscnowa = 0;
            try
            {
                // Convert.ToDecimal follows the device culture, so on a Polish locale "1,5" reads
                // as 1.5; values of zero or less are sent to the same catch as parse failures.
                iloscnowa = Convert.ToDecimal(Dialog.Tekst);
                if (iloscnowa <= 0)
                {
                    throw new Exception();
                }
            }
            catch
            {
                Toast.MakeText(this, "Nieprawidłowa ilość", ToastLength.Short).Show();
                return;
            }

            Dok.ZMienIloscPozycji(id, iloscnowa);
            WypelnijListViewDokument();
        }

        void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // The -1 marks a failed cast or parse, and the check below returns before menu, which
            // may still be null, is used.
            int IDPozycja = -1;
            string mode = "";
            PopupMenu menu = null;
            try
            {
                menu = (PopupMenu)sender;
                IDPozycja = Int32.Parse(menu.Menu.FindItem(Resource.Id.itemMenuPozycjaID).ToString());
                mode = (e.Item).ToString();
            }
            catch { }
            if (IDPozycja == -1)
            {
                return;
            }

            // The clicked item is identified by comparing titles without regard to case.
            if (mode.ToLower() == menu.Menu.FindItem(Resource.Id.itemMenuEdytujilosc).ToString().ToLower())      //Edytuj
            {
                RunOnUiThread(() => { ButtonZmienIlosc_Click(IDPozycja); });
                return;
            }

            if (mode.ToLower() == menu.Menu.FindItem(Resource.Id.itemMenuUsun).ToString().ToLower())        //Usuń
            {
                RunOnUiThread(() => { ButtonDelete_Click(IDPozycja); });
                return;
            }
        }
    }
}
