/*
 * Lists documents from the dokumenty table on Program.SqlConnZamowienia, filtered by type
 * (Standardowe or Promocyjne, chosen by the rbStandardowe radio button), and lets the user act on
 * one row through a popup menu. A row tap reads the row's idDok from its view tag and writes that
 * id into the hidden popup_id menu item's title. Popup_MenuItemClick reads the id back from that
 * title and dispatches on the chosen item's title. Each action loads the document with
 * ClassDokument.Wczytaj, then passes it as JSON to another activity, writes it to dokument.txt,
 * exports it to .xlsx, or deletes it after confirmation. Results for request codes 0 and 1 refresh
 * whichever list is currently selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;
using ListViewTools;
using Mono.Data.Sqlite;
using Jalvezo;
using Newtonsoft.Json;
using PriceChecker;



namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityZamowienia", ScreenOrientation = ScreenOrientation.Portrait)]

    public class ActivityZamowienia : Activity
    {

        private ListView listView;
        /// <summary>
        /// Column and direction spliced into the ORDER BY of the standard list; the _p pair below
        /// does the same for the Promocyjne list, so each list keeps its own order.
        /// </summary>
        private string SortColumn;
        private string SortOrder;
        private string SortColumn_p;
        private string SortOrder_p;
        private RadioButton rbStandardowe;
        private RadioButton rbPromocyjne;
        private Button buttonDodaj;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            // Either layout must define listView1, rbStandard, rbPromocyjne and buttonDodaj,
            // because the lookups below dereference each view without a null check.
            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.LayoutZamowienia40);
            }
            else
            {
                SetContentView(Resource.Layout.LayoutZamowienia);
            }

            listView = FindViewById<ListView>(Resource.Id.listView1);
            rbStandardowe = FindViewById<RadioButton>(Resource.Id.rbStandard);
            rbPromocyjne = FindViewById<RadioButton>(Resource.Id.rbPromocyjne);
            buttonDodaj = FindViewById<Button>(Resource.Id.buttonDodaj);

            // This looks up the same buttonDodaj view again and is used only to set its green
            // background.
            Button _btnDodaj = FindViewById<Button>(Resource.Id.buttonDodaj);
            _btnDodaj.SetBackgroundResource(Resource.Drawable.button_green);

            buttonDodaj.Click += ButtonDodaj_Click;

            listView.ItemClick += ListView_ItemClick;

            // Only this radio button is subscribed; the handler branches on its Checked state, so
            // this one subscription chooses between the two lists.
            rbStandardowe.CheckedChange += RbStandardowe_CheckedChange;

            // Both lists start sorted by idDok ascending; the shown code never changes these four
            // fields afterwards.
            SortColumn = "idDok";
            SortOrder = "asc";
            SortColumn_p = "idDok";
            SortOrder_p = "asc";

            // The first fill uses the standard query, whatever the radio buttons show.
            WypelnijListViewDokument();

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {

            // Request code 0 comes from ButtonDodaj_Click (ActivityNowyDokument for a new
            // document); after the refresh, the returned IdDok goes straight to scanning.
            if (requestCode == 0 && resultCode == Result.Ok)
            {
                if (rbStandardowe.Checked) { WypelnijListViewDokument(); }
                else { WypelnijListViewDokumentPromocyjne(); }

                // A missing extra yields -1, so only a positive id continues to
                // ActivitySkanowanie.
                int newdokId = data.GetIntExtra("IdDok", -1);
                if (newdokId > 0)
                {
                    Task.Run(async () =>
                    {
                        ButtonKontynuuj_Click(newdokId);
                    });
                }
            }

            // Request code 1 is used by both ButtonZmienDate_Click and ButtonViewDoc_Click; an OK
            // result only refreshes the current list. Codes 2 and 44 are not handled here.
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                if (rbStandardowe.Checked) { WypelnijListViewDokument(); }
                else { WypelnijListViewDokumentPromocyjne(); }
            }
        }

        private void ButtonDodaj_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ActivityNowyDokument));
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Reopens ActivityNowyDokument with the loaded document serialized into "DOK", DOKD null
        /// and DETALICZNY false, under request code 1 so an OK result refreshes the list.
        /// </summary>
        private async void ButtonZmienDate_Click(int idDok)
        {
            ClassDokument dokument = new ClassDokument();
            dokument.Wczytaj(idDok);

            Intent intent = new Intent(this, typeof(ActivityNowyDokument));
            Bundle bundle = new Bundle();
            bundle.PutString("DOK", JsonConvert.SerializeObject(dokument));
            bundle.PutString("DOKD", null);
            bundle.PutBoolean("DETALICZNY", false);
            intent.PutExtras(bundle);
            StartActivityForResult(intent, 1);
        }

        private async void ButtonViewDoc_Click(int idDok)
        {
            ClassDokument dokument = new ClassDokument();
            dokument.Wczytaj(idDok);

            // A document with no positions is not opened in ActivityDocView; a short toast is
            // shown instead.
            if (dokument.IlePozycji == 0)
            {
                Toast.MakeText(BaseContext, "Dokument nie zawiera pozycji...", ToastLength.Short).Show();
                return;
            }

            Intent intent = new Intent(this, typeof(ActivityDocView));
            Bundle bundle = new Bundle();
            bundle.PutString("DOK", JsonConvert.SerializeObject(dokument));
            bundle.PutString("DOKD", null);
            bundle.PutBoolean("DETALICZNY", false);
            intent.PutExtras(bundle);
            StartActivityForResult(intent, 1);
        }

        private void ButtonDelete_Click(int idDok)
        {
            try
            {

                // The deletion runs only inside the positive-button callback, so nothing is
                // removed until the user confirms.
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Ostrzeżenie");
                alert.SetMessage("Czy na pewno usunąć dokument?");
                alert.SetPositiveButton("Tak", (senderAlert, args) =>
                {

                    try
                    {
                        // When a deletion PIN is configured, cancelling the prompt, entering
                        // nothing or entering a different value each return without deleting.
                        if (Parametry.PinUsuwania != "")
                        {
                            InputBox box = new InputBox(this, "Podaj hasło do usuwania dokumentów.", "", true);
                            if (box.ShowDialog() != MessageBox.DialogResult.OK) return;
                            if (box.Tekst == "") return;
                            if (box.Tekst != Parametry.PinUsuwania)
                            {
                                try { Toast.MakeText(this, "Nieprawidłowe hasło !", ToastLength.Short).Show(); }
                                catch { }
                                return;
                            }
                        }
                    }
                    catch { }

                    // SqlFx.UsunDokument removes the document by id; the list is then rebuilt for
                    // the currently checked type so the deleted row disappears.
                    SqlFx fx = new SqlFx();
                    fx.UsunDokument(idDok);

                    Toast.MakeText(this, "Usunięto dokument...", ToastLength.Short).Show();

                    try
                    {
                        if (rbStandardowe.Checked) { WypelnijListViewDokument(); }
                        else { WypelnijListViewDokumentPromocyjne(); }
                    }
                    catch { }
                });
                alert.SetNegativeButton("Nie", (senderAlert, args) =>
                {

                });
                // Non-cancelable, so back or an outside tap cannot close the dialog; the user must
                // choose Tak or Nie.
                alert.SetCancelable(false);
                alert.Show();

            }
            catch { }

        }

        private void ButtonWyslij_Click(int idDok)
        {
            ClassDokument dokument = new ClassDokument();
            dokument.Wczytaj(idDok);

            // Empty documents are not written; the toast is wrapped so a failure to show it cannot
            // escape the handler.
            if (dokument.IlePozycji == 0)
            {
                try
                {
                    Toast.MakeText(this, "Dokument nie zawiera żadnych pozycji", ToastLength.Short).Show();
                }
                catch { }
                return;
            }

            try
            {

                // Any earlier dokument.txt in ApplicationPathExternal is removed before
                // ZapiszDoPliku writes this document to the same fixed name.
                if (System.IO.File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "dokument.txt")))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "dokument.txt"));
                }

                dokument.ZapiszDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "dokument.txt"));
                Toast.MakeText(this, "Wysłano dokument...", ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
                // Any file or write exception is reported by its message in a long toast instead
                // of propagating.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }

        /// <summary>
        /// Writes the same dokument.txt as ButtonWyslij_Click, then hands the transfer to
        /// ActivitySendOnline.
        /// </summary>
        private void ButtonWyslij_ClickOnline(int idDok)
        {
            ClassDokument dokument = new ClassDokument();
            dokument.Wczytaj(idDok);

            if (dokument.IlePozycji == 0)
            {
                try
                {
                    Toast.MakeText(this, "Dokument nie zawiera żadnych pozycji", ToastLength.Short).Show();
                }
                catch { }
                return;
            }

            try
            {

                if (System.IO.File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "dokument.txt")))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "dokument.txt"));
                }


                dokument.ZapiszDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "dokument.txt"));

                Intent fNext = new Intent(this, typeof(ActivitySendOnline));
                // Only the bare file name is passed, plus the type tag doc_zam and the creation
                // time formatted as yyyy-MM-dd HH:mm:ss; request code 44 has no branch in
                // OnActivityResult.
                fNext.PutExtra("plik", "dokument.txt");
                fNext.PutExtra("pliktyp", "doc_zam");
                fNext.PutExtra("datapliku", dokument.DataUtworzenia.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(fNext, 44);
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }

        /// <summary>
        /// Opens ActivitySkanowanie for the document under request code 2, with the same three
        /// extras as the other launchers; OnActivityResult does not handle that result.
        /// </summary>
        private async void ButtonKontynuuj_Click(int idDok)
        {

            ClassDokument dokument = new ClassDokument();
            dokument.Wczytaj(idDok);

            Intent intent = new Intent(this, typeof(ActivitySkanowanie));
            Bundle bundle = new Bundle();
            bundle.PutString("DOK", JsonConvert.SerializeObject(dokument));
            bundle.PutString("DOKD", null);
            bundle.PutBoolean("DETALICZNY", false);
            intent.PutExtras(bundle);
            StartActivityForResult(intent, 2);

        }

        private void RbStandardowe_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (rbStandardowe.Checked) WypelnijListViewDokument();
            else WypelnijListViewDokumentPromocyjne();
        }

        private void WypelnijListViewDokument()
        {

            SqliteCommand cmd = null;
            cmd = new SqliteCommand(@"", Program.SqlConnZamowienia);
            // The sort column and direction cannot be SQL parameters, so they are concatenated;
            // only the type filter is bound as @typ.
            string SqlLang = @"SELECT idDok,data_start as [Utworzony],data_end as [Realizacja],opis as [Opis] FROM dokumenty WHERE typ=@typ order by " + SortColumn + " " + SortOrder;

            cmd.CommandText = SqlLang;
            cmd.Parameters.AddWithValue("@typ", (int)enumTypZamowienia.Standardowe);

            var md = new JalvezoSQLite();
            DataTable dataTable = md.FillDataTableSQL(cmd);
            cmd.Dispose();

            // Prepare the data for the ListView
            List<ElementListaZamowien> elements = new List<ElementListaZamowien>();
            foreach (DataRow row in dataTable.Rows)
            {
                // DataTable column lookup falls back to a case-insensitive match, so "utworzony"
                // finds the [Utworzony] alias. ToString turns a DBNull value into an empty string.
                elements.Add(new ElementListaZamowien(row["idDok"].ToString(), row["utworzony"].ToString(), row["realizacja"].ToString(), row["opis"].ToString()));
            }

            // A new adapter replaces the old one on every refresh rather than updating it in
            // place.
            listView.Adapter = new SimpleListItemAdapterListaZamowien(this, elements);

        }

        void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            var tag = e.View.GetTag(Resource.Id.id_zamowienia);
            // The row's view tag is cast to int; every later action for this row gets its id from
            // the menu title set below, not from the list position.
            int idDok = (int)tag;

            PopupMenu menu = new PopupMenu(this, e.View, GravityFlags.Right);
            menu.MenuInflater.Inflate(Resource.Menu.popup_menu_dokument, menu.Menu);
            // The hidden popup_id item carries the document id as its title, which
            // Popup_MenuItemClick parses back into an int.
            menu.Menu.FindItem(Resource.Id.popup_id).SetTitle(idDok.ToString());
            // Online sending is hidden in demo mode, with an empty serial number, or when
            // RepozytoriumOnline is off; any one condition is enough.
            if ((Program.Demo == true) || (Program.SerialNumber == ""))
            {
                menu.Menu.FindItem(Resource.Id.popup_wyslij_online).SetVisible(false);
            }
            if (Parametry.RepozytoriumOnline == false)
            {
                menu.Menu.FindItem(Resource.Id.popup_wyslij_online).SetVisible(false);
            }
            // Reflection reaches the PopupMenu's private mPopup helper and calls its
            // setForceShowIcon(true) so item icons are drawn; if either member is absent, the
            // reflection call throws.
            Java.Lang.Reflect.Field mPopup = menu.Class.GetDeclaredField("mPopup");
            mPopup.Accessible = true;
            Java.Lang.Object mPopupMenu = mPopup.Get(menu);
            Java.Lang.Reflect.Method setForceIcons = mPopupMenu.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type);
            setForceIcons.Invoke(mPopupMenu, true);
            menu.MenuItemClick += Popup_MenuItemClick;
            menu.Show();

        }

        void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {

            int id = -1;
            string item = "";

            PopupMenu m = null;

            try
            {
                m = (PopupMenu)sender;
                // If the popup_id title is not an integer, the exception is swallowed and id stays
                // -1, so the method returns without acting.
                id = int.Parse(m.Menu.FindItem(Resource.Id.popup_id).ToString());
                item = e.Item.ToString();
            }
            catch { }

            if (id == -1) return;

            // Actions are chosen by comparing lowercased item titles, so items with equal titles
            // would all route to the first matching branch in this order.
            if (item.ToLower() == m.Menu.FindItem(Resource.Id.popup_zmien_date).ToString().ToLower())
            {
                // Changing the date and continuing are queued with Task.Run, while the other
                // actions are posted with RunOnUiThread; an unmatched item does nothing.
                Task.Run(async () =>
                {
                    ButtonZmienDate_Click(id);
                });

                return;
            }

            if (item.ToLower() == m.Menu.FindItem(Resource.Id.popup_usun).ToString().ToLower())
            {
                RunOnUiThread(() =>
                {
                    ButtonDelete_Click(id);
                });

                return;
            }

            if (item.ToLower() == m.Menu.FindItem(Resource.Id.popup_wyslij).ToString().ToLower())
            {
                RunOnUiThread(() =>
                {
                    ButtonWyslij_Click(id);
                });

                return;
            }

            if (item.ToLower() == m.Menu.FindItem(Resource.Id.popup_wyslij_online).ToString().ToLower())
            {
                RunOnUiThread(() =>
                {
                    ButtonWyslij_ClickOnline(id);
                });

                return;
            }

            if (item.ToLower() == m.Menu.FindItem(Resource.Id.popup_kontynuuj).ToString().ToLower())
            {
                Task.Run(async () =>
                {
                    ButtonKontynuuj_Click(id);
                });

                return;
            }

            if (item.ToLower() == m.Menu.FindItem(Resource.Id.popup_zobacz).ToString().ToLower())
            {
                RunOnUiThread(() =>
                {
                    ButtonViewDoc_Click(id);
                });

                return;
            }

            if (item.ToLower() == m.Menu.FindItem(Resource.Id.popup_eksport_excel).ToString().ToLower())
            {
                RunOnUiThread(() =>
                {
                    ButtonExportToExcel(id);
                });
                return;
            }

        }

        private void ButtonExportToExcel(int id)
        {
            ClassDokument dokument = new ClassDokument();
            dokument.Wczytaj(id);

            if (dokument.IlePozycji == 0)
            {
                try
                {
                    Toast.MakeText(this, "Dokument nie zawiera żadnych pozycji", ToastLength.Short).Show();
                }
                catch { }
                return;
            }

            // For idDok 15 the name is "zam15_" plus the creation date as eight digits yyyyMMdd
            // and ".xlsx", so exports of different documents do not collide.
            string filename = "zam" + dokument.IdDok.ToString() + "_" + dokument.DataUtworzenia.ToString("yyyyMMdd")+".xlsx";
            string path = System.IO.Path.Combine(Program.ApplicationPathDownload, filename);

            Common common = new Common();
            // The rows from WszystkiePozycjeDoExcela go into sheet Arkusz1 of a file in
            // ApplicationPathDownload.
            common.ZapiszTabeleDoExcel2(dokument.WszystkiePozycjeDoExcela(), path, "Arkusz1", true, filename, this);

        }

        private void WypelnijListViewDokumentPromocyjne()
        {
            SqliteCommand cmd = null;
            cmd = new SqliteCommand(@"", Program.SqlConnZamowienia);
            // Same query as the standard list, but it uses the Promocyjne type value and the
            // separate _p sort fields.
            string SqlLang = @"SELECT idDok,data_start as [Utworzony],data_end as [Realizacja],opis as [Opis] FROM dokumenty WHERE typ=@typ order by " + SortColumn_p + " " + SortOrder_p;

            cmd.CommandText = SqlLang;
            cmd.Parameters.AddWithValue("@typ", (int)enumTypZamowienia.Promocyjne);

            var md = new JalvezoSQLite();
            DataTable dataTable = md.FillDataTableSQL(cmd);
            cmd.Dispose();

            // Prepare the data for the ListView
            List<ElementListaZamowien> elements = new List<ElementListaZamowien>();
            foreach (DataRow row in dataTable.Rows)
            {
                elements.Add(new ElementListaZamowien(row["idDok"].ToString(), row["utworzony"].ToString(), row["realizacja"].ToString(), row["opis"].ToString()));
            }

            listView.Adapter = new SimpleListItemAdapterListaZamowien(this, elements);
        }
    }

}
