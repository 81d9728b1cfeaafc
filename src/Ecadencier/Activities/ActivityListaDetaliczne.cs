/*
 * Lists the retail documents from dokumenty_detal, newest first, and routes the actions on each
 * one: create, change date and description, continue scanning, view, delete and write to a file.
 * New documents are created in ActivityNowyDokument under request 0, and the IdDok it returns
 * opens scanning at once. A row tap opens a popup menu that carries the document id in the title
 * of its id_idDok item, and the handler dispatches on the clicked title. StartDokument loads the
 * document and passes it as JSON, using request 1 for view and edit and request 2 for scanning.
 * OnActivityResult refreshes the list only for requests 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;
using Jalvezo;
using Java.Lang.Reflect;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using PriceChecker;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityListaDetaliczne", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityListaDetaliczne : Activity
    {
        private ListView listView;
        private Button buttonDodaj;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // ET40 devices get their own layout, and both must provide listView_Produkty and
            // buttonDodaj.
            if (Program.Model == "ET40") { SetContentView(Resource.Layout.activity_listafaktur_et40); } else { SetContentView(Resource.Layout.activity_listafaktur); }

            listView = FindViewById<ListView>(Resource.Id.listView_Produkty);
            buttonDodaj = FindViewById<Button>(Resource.Id.buttonDodaj);
            buttonDodaj.SetBackgroundResource(Resource.Drawable.layout_selector);
            buttonDodaj.Text = "Nowy dokument";
            buttonDodaj.Click += ButtonDodaj_Click;
            listView.ItemClick += ListView_ItemClick;

            WypelnijListViewDokument();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request 0 comes only from ButtonDodaj, so a positive IdDok means a new document was
            // just created and scanning opens for it; a missing extra gives -1 and nothing opens.
            if (requestCode == 0 && resultCode == Result.Ok)
            {
                WypelnijListViewDokument();
                var newdokId = data.GetIntExtra("IdDok", -1);
                if (newdokId > 0)
                {
                    // The scanning screen is started from a thread-pool thread rather than the UI
                    // thread.
                    Task.Run(async () => { ButtonKontynuuj_Click(newdokId); });
                }
            }
            // Request 1 covers both viewing and the date change; results of request 2, the
            // scanning screen, are not handled.
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                WypelnijListViewDokument();
            }
        }

        private void WypelnijListViewDokument()
        {
            // The aliases Utworzony and Opis are read below as "utworzony" and "opis", which works
            // because DataRow column lookup by name ignores case when the name is unique.
            SqliteCommand sqlcmd = new SqliteCommand("SELECT idDok,data_start as [Utworzony],opis as [Opis] FROM dokumenty_detal order by idDok desc", Program.SqlConnZamowienia);
            var dataTable = new JalvezoSQLite().FillDataTableSQL(sqlcmd);
            sqlcmd.Dispose();

            List<ListViewTools.ElementListaZamowien> items = new List<ListViewTools.ElementListaZamowien>();
            foreach (DataRow row in dataTable.Rows)
            {
                // The same creation date fills both date arguments of the list element.
                items.Add(new ListViewTools.ElementListaZamowien(row["idDok"].ToString(), row["utworzony"].ToString(), row["utworzony"].ToString(), row["opis"].ToString()));
            }
            listView.Adapter = new ListViewTools.SimpleListItemAdapterListaInwentur(this, items);
        }

        private void ButtonDodaj_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ActivityNowyDokument));
            intent.PutExtra("DETALICZNY", true);
            StartActivityForResult(intent, 0);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int IdDok = (int)e.View.GetTag(Resource.Id.id_zamowienia);

            PopupMenu menu = new PopupMenu(this, e.View, GravityFlags.Right);
            // The hidden id_idDok item carries the document id; the online-send and verify items
            // are hidden on this list.
            menu.MenuInflater.Inflate(Resource.Menu.popUp_menu_inw, menu.Menu);
            menu.Menu.FindItem(Resource.Id.id_idDok).SetTitle(IdDok.ToString());
            menu.Menu.FindItem(Resource.Id.menu_wyslij_online).SetVisible(false);
            menu.Menu.FindItem(Resource.Id.menu_weryfikuj).SetVisible(false);

            {
                // Forces icons on the popup through the private mPopup helper, as in
                // ActivityInwView; this throws if the field or method is absent.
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

            // -1 means the cast or parse failed, and returning here avoids using pop, which may be
            // null.
            if (idDok == -1) return;

            if (itemclicked.ToLower() == pop.Menu.FindItem(Resource.Id.menu_zmien_date).ToString().ToLower())
            {
                // Date change and continue go through Task.Run, while delete, write and view run
                // on the UI thread.
                Task.Run(async () => { ButtonZmienDate_Click(idDok); });
                return;
            }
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

        /// <summary>
        /// The document is loaded by id and sent as JSON in DOKD with DETALICZNY true; DOK is set
        /// to null, so a target that deserializes DOK in a try, as ActivityNowyDokument does,
        /// leaves its order document unset.
        /// </summary>
        private void StartDokument(Type activity, int idDok, int requestCode)
        {
            ClassDokumentDetaliczny dokD = new ClassDokumentDetaliczny();
            dokD.Wczytaj(idDok);

            Intent intent = new Intent(this, activity);
            Bundle bundle = new Bundle();
            bundle.PutString("DOK", null);
            bundle.PutString("DOKD", JsonConvert.SerializeObject(dokD));
            bundle.PutBoolean("DETALICZNY", true);
            intent.PutExtras(bundle);
            StartActivityForResult(intent, requestCode);
        }

        private void ButtonViewDoc_Click(int idDok)
        {
            ClassDokumentDetaliczny dokD = new ClassDokumentDetaliczny();
            dokD.Wczytaj(idDok);

            // A document with no positions is not opened for viewing; a toast is shown instead.
            if (dokD.IlePozycji == 0)
            {
                Toast.MakeText(BaseContext, "Dokument nie zawiera pozycji...", ToastLength.Short).Show();
                return;
            }
            StartDokument(typeof(ActivityDetalicznyView), idDok, 1);
        }

        private void ButtonKontynuuj_Click(int idDok)
        {
            StartDokument(typeof(ActivitySkanowanie), idDok, 2);
        }

        private void ButtonZmienDate_Click(int idDok)
        {
            StartDokument(typeof(ActivityNowyDokument), idDok, 1);
        }

        private void ButtonDelete_Click(int idDok)
        {
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Ostrzeżenie");
                alert.SetMessage("Czy na pewno usunąć dokument?");

                alert.SetPositiveButton("Tak", (senderAlert, args) =>
                {
                    try
                    {
                        // If a delete password is configured, the user must enter it exactly;
                        // cancelling, an empty entry or a mismatch leaves the document in place.
                        if (Parametry.PinUsuwania != "")
                        {
                            InputBox box = new InputBox(this, "Podaj hasło do usuwania dokumentów.", "", true);
                            if (box.ShowDialog() != Klasy.MessageBox.DialogResult.OK) return;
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

                    // Errors from refreshing the list after the delete are ignored.
                    new SqlFx().UsunDokumentDetaliczny(idDok);
                    Toast.MakeText(this, "Usunięto dokument...", ToastLength.Short).Show();
                    try
                    {
                        WypelnijListViewDokument();
                    }
                    catch { }
                });

                alert.SetNegativeButton("Nie", (senderAlert, args) =>
                {
                });
                alert.SetCancelable(false);
                alert.Show();
            }
            catch (Exception)
            {
            }
        }

        private void ButtonWyslij_Click(int idDok)
        {
            ClassDokumentDetaliczny dokD = new ClassDokumentDetaliczny();
            dokD.Wczytaj(idDok);
            if (dokD.IlePozycji == 0)
            {
                Toast.MakeText(this, "Dokument nie zawiera żadnych pozycji", ToastLength.Short).Show();
                return;
            }

            try
            {
                // The file is removed first, so after the write it holds only what ZapiszDoPliku
                // writes now.
                if (System.IO.File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "detaliczny.txt")))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "detaliczny.txt"));
                }

                dokD.ZapiszDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "detaliczny.txt"));

                // Any exception from deleting or writing the file is shown in a long toast instead
                // of this message.
                Toast.MakeText(this, "Wysłano dokument...", ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
