/*
 * Lists the PZ documents from the dokumentysp table, newest first, and sends each row's popup-menu
 * choice to a handler that views, continues, deletes or exports that document. A document is
 * loaded by id into a ClassDokumentInw and handed to the next activity as JSON in the "DOK" extra.
 * Request codes link the started activities back to OnActivityResult: 0 for a new document, 1 for
 * viewing and 2 for scanning. The list is rebuilt from the database after a document is created,
 * after viewing returns OK, and after a deletion.
 */
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using System;
using Android.Widget;
using Android.OS;
using Android.Views;
using System.Threading.Tasks;
using Android.Content.PM;
using Ecadencier.Klasy;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using Java.Lang.Reflect;

using System.Data;
using Jalvezo;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityListaSP", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityListaSP : Activity
    {
        private ListView listView;
        private Button buttonDodaj;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The ET40 model gets its own layout variant. Both variants must define
            // listView_Produkty and buttonDodaj, or the lookups below return null.
            if (Program.Model == "ET40") { SetContentView(Resource.Layout.activity_listafaktur_et40); } else { SetContentView(Resource.Layout.activity_listafaktur); }

            listView = FindViewById<ListView>(Resource.Id.listView_Produkty);
            buttonDodaj = FindViewById<Button>(Resource.Id.buttonDodaj);
            // The layout's add button is relabelled at run time, so the label set in the layout is
            // not the one shown.
            buttonDodaj.Text = "Nowy dokument PZ";
            buttonDodaj.Click += ButtonDodaj_Click;
            listView.ItemClick += ListView_ItemClick;

            WypelnijListViewDokument();
        }

        /// <summary>
        /// Request code 0 comes back from ActivityNowePZ and 1 from ActivityInwView. Request code
        /// 2, from scanning, matches neither check, so the list is not reloaded after scanning.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == 0 && resultCode == Result.Ok)
            {
                WypelnijListViewDokument();
                // A result without the "IdDok" extra gives -1, and so does any id of 0 or less. In
                // that case the new document is only listed. Otherwise it is opened for scanning
                // straight away.
                var newdokId = data.GetIntExtra("IdDok", -1);
                if (newdokId > 0)
                {
                    Task.Run(async () => { ButtonKontynuuj_Click(newdokId); });
                }
            }
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                WypelnijListViewDokument();
            }
        }

        private void WypelnijListViewDokument()
        {
            // The column aliases only rename the columns for the DataTable. Sorting by idDok
            // descending puts the most recently inserted document first.
            SqliteCommand sqlcmd = new SqliteCommand("SELECT idDok,data_start as [Utworzony],data_end as [Realizacja],opis as [Opis] FROM dokumentysp order by idDok desc", Program.SqlConnZamowienia);
            var dataTable = new JalvezoSQLite().FillDataTableSQL(sqlcmd);
            // Only the command is disposed here. The shared connection Program.SqlConnZamowienia
            // is left as it is.
            sqlcmd.Dispose();

            List<ListViewTools.ElementListaZamowien> items = new List<ListViewTools.ElementListaZamowien>();
            foreach (DataRow row in dataTable.Rows)
            {
                // The columns are read as "utworzony" and "realizacja" although the aliases are
                // capitalised. DataTable column lookup falls back to a case-insensitive match, so
                // the names still resolve.
                items.Add(new ListViewTools.ElementListaZamowien(row["idDok"].ToString(), row["utworzony"].ToString(), row["realizacja"].ToString(), row["opis"].ToString()));
            }
            listView.Adapter = new ListViewTools.SimpleListItemAdapterListaInwentur(this, items);
        }

        private void ButtonDodaj_Click(object sender, EventArgs e)
        {
            Intent intentNowy = new Intent(this, typeof(ActivityNowePZ));
            this.StartActivityForResult(intentNowy, 0);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The document id comes from the row view's tag under the id_zamowienia key, stored as
            // an int.
            int IdDok = (int)e.View.GetTag(Resource.Id.id_zamowienia);

            PopupMenu menu = new PopupMenu(this, e.View, GravityFlags.Right);
            menu.MenuInflater.Inflate(Resource.Menu.popUp_menu_inw, menu.Menu);
            // The document id is carried as the title of the id_idDok menu item.
            // Popup_MenuItemClick parses that title back, because the click handler receives only
            // the menu, not the row.
            menu.Menu.FindItem(Resource.Id.id_idDok).SetTitle(IdDok.ToString());
            // This popup menu is shared with inventory documents, so the entries that do not apply
            // to PZ documents are hidden.
            menu.Menu.FindItem(Resource.Id.menu_zmien_date).SetVisible(false);
            menu.Menu.FindItem(Resource.Id.menu_wyslij_online).SetVisible(false);
            menu.Menu.FindItem(Resource.Id.menu_weryfikuj).SetVisible(false);

            {
                // The platform PopupMenu exposes no public switch for showing icons. Reflection
                // therefore reads its private mPopup field and calls setForceShowIcon(true) on it
                // so that menu entries are drawn with their icons.
                Field field = menu.Class.GetDeclaredField("mPopup");
                field.Accessible = true;
                Java.Lang.Object popup = field.Get(menu);
                Method method = popup.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type);
                method.Invoke(popup, true);
            }

            menu.MenuItemClick += Popup_MenuItemClick;
            menu.Show();
        }

        private void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // -1 is a marker meaning "no document". If the cast or the parse throws, the empty
            // catch leaves it at -1 and the handler returns without acting.
            int idDok = -1;
            string itemclicked = "";

            PopupMenu pop = null;
            try
            {
                pop = (PopupMenu)sender;
                idDok = int.Parse(pop.Menu.FindItem(Resource.Id.id_idDok).ToString());
                itemclicked = e.Item.ToString();
            }
            catch
            {
            }

            if (idDok == -1) return;

            // The clicked item is identified by comparing its text with each known item's text,
            // ignoring case, and the first match wins. Delete, send and view run through
            // RunOnUiThread, while continue is started with Task.Run.
            if (itemclicked.ToLower() == pop.Menu.FindItem(Resource.Id.menu_usun).ToString().ToLower())
            {
                this.RunOnUiThread(() => { ButtonDelete_Click(idDok); });
                return;
            }
            if (itemclicked.ToLower() == pop.Menu.FindItem(Resource.Id.menu_wyslij).ToString().ToLower())
            {
                this.RunOnUiThread(() => { ButtonWyslij_Click(idDok); });
                return;
            }
            if (itemclicked.ToLower() == pop.Menu.FindItem(Resource.Id.menu_pokaz).ToString().ToLower())
            {
                Task.Run(async () => { ButtonKontynuuj_Click(idDok); });
                return;
            }
            if (itemclicked.ToLower() == pop.Menu.FindItem(Resource.Id.menu_viewDok).ToString().ToLower())
            {
                this.RunOnUiThread(() => { ButtonViewDoc_Click(idDok); });
                return;
            }
        }

        private void ButtonViewDoc_Click(int idDok)
        {
            PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw(true);
            dok.Wczytaj(idDok);

            // A document with no positions is not opened for viewing. A toast is shown instead.
            if (dok.IlePozycji == 0)
            {
                Toast.MakeText(BaseContext, "Dokument nie zawiera pozycji...", ToastLength.Short).Show();
                return;
            }

            Intent intentView = new Intent(this, typeof(ActivityInwView));
            intentView.PutExtra("DOK", JsonConvert.SerializeObject(dok));
            // Request code 1 makes OnActivityResult reload the list when the view activity returns
            // OK.
            this.StartActivityForResult(intentView, 1);
        }

        private void ButtonDelete_Click(int idDok)
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle("Ostrzeżenie");
            alert.SetMessage("Czy na pewno usunąć dokument PZ?");

            alert.SetPositiveButton("Tak", (senderAlert, args) =>
            {
                // The password prompt only appears when a deletion PIN is configured. Cancelling
                // it, leaving it empty or entering a wrong PIN all leave the document in place;
                // only the wrong PIN shows a message.
                if (Parametry.PinUsuwania != "")
                {
                    InputBox box = new InputBox(this, "Podaj hasło do usuwania dokumentów.", "", true);
                    if (box.ShowDialog() != Klasy.MessageBox.DialogResult.OK) return;
                    if (box.Tekst == "") { return; }
                    if (box.Tekst != Parametry.PinUsuwania)
                    {
                        Toast.MakeText(this, "Nieprawidłowe hasło !", ToastLength.Short).Show();
                        return;
                    }
                }

                // The list is reloaded only after the deletion call returns, so the removed row
                // disappears from the view.
                new SqlFx().UsunDokumentInw(idDok, true);
                Toast.MakeText(this, "Usunięto dokument PZ...", ToastLength.Short).Show();
                WypelnijListViewDokument();
            });

            alert.SetNegativeButton("Nie", (senderAlert, args) =>
            {
                return;
            });
            // With cancel disabled, the dialog can only be closed with "Tak" or "Nie". The "Nie"
            // handler does nothing beyond that.
            alert.SetCancelable(false);
            alert.Show();
        }

        /// <summary>
        /// Zapis dokumentu PZ do pliku pz.txt w formacie wg Parametry.StacjaPaliwTyp (0 XML, 1 TXT, 2 TXT Market)
        /// </summary>
        private void ButtonWyslij_Click(int idDok)
        {
            PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw(true);
            dok.Wczytaj(idDok);
            if (dok.IlePozycji == 0)
            {
                Toast.MakeText(this, "Dokument PZ nie zawiera żadnych pozycji", ToastLength.Short).Show();
                return;
            }

            try
            {
                // Every export format writes to the same file name, pz.txt, in the external
                // application folder. Any previous file is deleted first, so the writer always
                // starts from an empty target.
                string plik = System.IO.Path.Combine(Program.ApplicationPathExternal, "pz.txt");
                if (System.IO.File.Exists(plik))
                {
                    System.IO.File.Delete(plik);
                }

                // Any value other than 1 or 2 falls through to the XML writer. For example, a
                // stored 3 or -1 produces XML, just as 0 does. The values match the positions of
                // the settings spinner.
                if (Parametry.StacjaPaliwTyp == 1) { dok.ZapiszDoPlikuStacjaTxt(plik); }
                else if (Parametry.StacjaPaliwTyp == 2) { dok.ZapiszDoPlikuStacjaTxtMarket(plik); }
                else { dok.ZapiszDoPlikuStacja(plik); }

                // This toast only means the local file was written. An exception from deleting or
                // writing is shown as a long toast with its message.
                Toast.MakeText(this, "Wysłano dokument PZ...", ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Unlike view and send, this handler has no check for an empty document, so a document
        /// with no positions can still be opened to add positions. It is started with request code
        /// 2.
        /// </summary>
        private void ButtonKontynuuj_Click(int idDok)
        {
            PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw(true);
            dok.Wczytaj(idDok);

            Intent intentView = new Intent(this, typeof(ActivitySkanowanieInw));
            intentView.PutExtra("DOK", JsonConvert.SerializeObject(dok));
            this.StartActivityForResult(intentView, 2);
        }
    }
}
