/*
 * Shows the inventory documents stored in the SQLite table dokumentyinw as a list, newest id
 * first, and routes each user action to another screen or to a local operation. The add button and
 * the popup menu on each row start other activities with request codes 0, 1, 2 and 44.
 * OnActivityResult reloads the list only for codes 0 and 1. Every row action first loads the
 * document by id through ClassDokumentInw.Wczytaj, then serializes it into an intent, writes it to
 * a file, or deletes it. SortColumn and SortOrder are shared state and must be set before the
 * first list fill.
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

namespace Ecadencier
{
     /// <summary>
     /// The screen is locked to portrait orientation.
     /// </summary>
     [Activity(Label = "ActivityListaInwentury", ScreenOrientation = ScreenOrientation.Portrait)]
     public class ActivityListaInwentury : Activity
     {
          private ListView listView;
          /// <summary>
          /// Both values are pasted as raw text into the ORDER BY clause in
          /// WypelnijListViewDokument, so they must hold a column name and a sort keyword.
          /// </summary>
          private string SortColumn, SortOrder;
          private Button buttonDodaj;
          private ListViewTools.SimpleListItemAdapterListaZamowien adapter;

          protected override void OnCreate(Bundle savedInstanceState)
          {
               base.OnCreate(savedInstanceState);
               // Both layouts must define listView_Produkty and buttonDodaj. If either is missing,
               // FindViewById returns null and the event wiring below throws.
               if (Program.Model == "ET40") { SetContentView(Resource.Layout.activity_listafaktur_et40); } else { SetContentView(Resource.Layout.activity_listafaktur); }

               listView = FindViewById<ListView>(Resource.Id.listView_Produkty);
               buttonDodaj = FindViewById<Button>(Resource.Id.buttonDodaj);
               FindViewById(Resource.Id.buttonDodaj).SetBackgroundResource(Resource.Drawable.layout_selector);
               buttonDodaj.Click += ButtonDodaj_Click;
               listView.ItemClick += ListView_ItemClick;

               // Sorting by idDok in descending order puts the most recently created document at
               // the top.
               SortColumn = "idDok";
               SortOrder = "desc";
               WypelnijListViewDokument();
          }

          protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
          {
               // Code 0 comes back from ButtonDodaj_Click. The list is refreshed first. If the new
               // screen returned a positive IdDok, scanning opens straight away for that document.
               // A missing extra gives -1 and is skipped.
               if (requestCode == 0 && resultCode == Result.Ok)
               {
                    WypelnijListViewDokument();
                    var newdokId = data.GetIntExtra("IdDok", -1);
                    if (newdokId > 0)
                    {
                         Task.Run(async () => { ButtonKontynuuj_Click(newdokId); });
                    }
               }
               // Code 1 comes back from ButtonViewDoc_Click and ButtonZmienDate_Click. Codes 2 and
               // 44 are not handled here, so returning from scanning or online sending does not
               // reload the list.
               if (requestCode == 1 && resultCode == Result.Ok)
               {
                    WypelnijListViewDokument();
               }
          }

          /// <summary>
          /// Reads all rows, turns each into an ElementListaZamowien holding the id, start date,
          /// end date and description, and replaces the list adapter. The aliases Utworzony and
          /// Realizacja are read back in lowercase. This works because DataTable column lookup
          /// falls back to a case-insensitive match.
          /// </summary>
          private void WypelnijListViewDokument()
          {
               SqliteCommand sqlcmd = null;

               sqlcmd = new SqliteCommand("", Program.SqlConnZamowienia);
               sqlcmd.CommandText = "SELECT idDok,data_start as [Utworzony],data_end as [Realizacja],opis as [Opis] FROM dokumentyinw order by " + SortColumn + " " + SortOrder;
               sqlcmd.Parameters.AddWithValue("@typ", 0);

               var dataTable = new JalvezoSQLite().FillDataTableSQL(sqlcmd);
               sqlcmd.Dispose();

               List<ListViewTools.ElementListaZamowien> items = new List<ListViewTools.ElementListaZamowien>();
               foreach (DataRow row in dataTable.Rows)
               {
                    items.Add(new ListViewTools.ElementListaZamowien(row["idDok"].ToString(), row["utworzony"].ToString(), row["realizacja"].ToString(), row["opis"].ToString()));
               }

               ListViewTools.SimpleListItemAdapterListaInwentur adapter = new ListViewTools.SimpleListItemAdapterListaInwentur(this, items);
               listView.Adapter = new ListViewTools.SimpleListItemAdapterListaInwentur(this, items);
          }

          private void ButtonDodaj_Click(object sender, EventArgs e)
          {
               Intent intentNowaInwentura = new Intent(this, typeof(Activities.ActivityNowaInwentura));
               this.StartActivityForResult(intentNowaInwentura, 0);
          }

          private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
          {
               // The adapter stores the document id on each row view under the id_zamowienia tag.
               // The cast expects that tag to hold an integer.
               int IdDok = (int)e.View.GetTag(Resource.Id.id_zamowienia);

               PopupMenu menu = new PopupMenu(this, e.View, GravityFlags.Right);
               menu.MenuInflater.Inflate(Resource.Menu.popUp_menu_inw, menu.Menu);
               // The document id is written into the title of the id_idDok menu item. This is how
               // Popup_MenuItemClick recovers which row the menu belongs to.
               menu.Menu.FindItem(Resource.Id.id_idDok).SetTitle(IdDok.ToString());

               // Online sending is hidden in demo mode, when no serial number is set, and again
               // below when the online repository option is off. The verify item is always hidden.
               if (Program.Demo || Program.SerialNumber == "")
               {
                    menu.Menu.FindItem(Resource.Id.menu_wyslij_online).SetVisible(false);
               }

               menu.Menu.FindItem(Resource.Id.menu_weryfikuj).SetVisible(false);

               if (!Parametry.RepozytoriumOnline)
               {
                    menu.Menu.FindItem(Resource.Id.menu_wyslij_online).SetVisible(false);
               }

               {
                    // Uses reflection to reach PopupMenu's private mPopup field and call
                    // setForceShowIcon(true), so the menu icons are drawn. If these internal names
                    // do not exist, a Java exception is thrown before Show is reached.
                    Field field = menu.Class.GetDeclaredField("mPopup");
                    field.Accessible = true;
                    Java.Lang.Object popup = field.Get(menu);
                    Method method = popup.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type);
                    method.Invoke(popup, true);
               }

               menu.MenuItemClick += Popup_MenuItemClick;
               menu.Show();
          }

          /// <summary>
          /// Parses the document id back from the id_idDok item text. Any failure while reading the
          /// sender, id or clicked item leaves idDok at -1 and the handler returns. The clicked
          /// item is then matched by comparing lowercase titles against each menu entry in a fixed
          /// order. If two entries shared a title, the earlier branch would win.
          /// </summary>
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

               if (idDok == -1) return;

               if (itemclicked.ToLower() == pop.Menu.FindItem(Resource.Id.menu_zmien_date).ToString().ToLower())
               {
                    // Changing the date and continuing run through Task.Run. The other actions are
                    // posted to the UI thread.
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
               if (itemclicked.ToLower() == pop.Menu.FindItem(Resource.Id.menu_wyslij_online).ToString().ToLower())
               {
                    this.RunOnUiThread(() => { ButtonWyslij_ClickOnline(idDok); });
                    return;
               }

          }

          /// <summary>
          /// A document with zero positions only shows a short toast. Otherwise the document is
          /// passed as JSON under DOK, with DOKD set to null and DETALICZNY set to false. Request
          /// code 1 makes the list reload after the viewer returns OK.
          /// </summary>
          private async void ButtonViewDoc_Click(int idDok)
          {
               PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw();
               dok.Wczytaj(idDok);

               if (dok.IlePozycji == 0)
               {
                    Toast.MakeText(BaseContext, "Dokument nie zawiera pozycji...", ToastLength.Short).Show();
                    return;
               }

               Intent intentView = new Intent(this, typeof(Activities.ActivityInwView));
               Bundle bundle = new Bundle();
               bundle.PutString("DOK", JsonConvert.SerializeObject(dok));
               bundle.PutString("DOKD", null);
               bundle.PutBoolean("DETALICZNY", false);
               intentView.PutExtras(bundle);
               this.StartActivityForResult(intentView, 1);
          }

          private void ButtonDelete_Click(int idDok)
          {
               try
               {
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                    alert.SetTitle("Ostrzeżenie");//tytuł komunikatu
                    alert.SetMessage("Czy na pewno usunąć inwenturę?"); //treść komunikatu

                    // When PinUsuwania is non-empty, deletion needs the typed text to match it
                    // exactly. Cancelling the input box, leaving it empty or entering a different
                    // value stops before anything is deleted.
                    alert.SetPositiveButton("Tak", (senderAlert, args) =>
                    {
                         try
                         {
                              if (Parametry.PinUsuwania != "")
                              {
                                   InputBox box = new InputBox(this, "Podaj hasło do usuwania dokumentów.", "", true);
                                   if (box.ShowDialog() != Klasy.MessageBox.DialogResult.OK) return;
                                   if (box.Tekst == "") { return; }
                                   if (box.Tekst != Parametry.PinUsuwania)
                                   {
                                        try
                                        {
                                             Toast.MakeText(this, "Nieprawidłowe hasło !", ToastLength.Short).Show();
                                        }
                                        catch { }
                                        return;
                                   }
                              }
                         }
                         catch { }

                         // The list is rebuilt after deletion so the removed row disappears.
                         new SqlFx().UsunDokumentInw(idDok, false);
                         Toast.MakeText(this, "Usunięto inwenturę...", ToastLength.Short).Show();
                         try
                         {
                              WypelnijListViewDokument();
                         }
                         catch { }
                    });

                    alert.SetNegativeButton("Nie", (senderAlert, args) =>
                    {
                         return; //na razie nie mamy nic do roboty
                    });
                    // The dialog is not cancelable, so only Tak or Nie closes it.
                    alert.SetCancelable(false);
                    alert.Show();
               }
               catch (Exception)
               {
               }
          }

          /// <summary>
          /// Exports the document to inwentura.txt under ApplicationPathExternal. Any existing file
          /// is deleted first, so the file holds only this document. The online send uses the same
          /// file name, so each export replaces the previous one. Any exception is shown as a long
          /// toast with its message.
          /// </summary>
          private void ButtonWyslij_Click(int idDok)
          {
               PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw();
               dok.Wczytaj(idDok);
               if (dok.IlePozycji == 0)
               {
                    try
                    {
                         Toast.MakeText(this, "Inwentura nie zawiera żadnych pozycji", ToastLength.Short).Show();
                         return;
                    }
                    catch (Exception)
                    {
                         return;
                    }
               }

               try
               {
                    if (System.IO.File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentura.txt")))
                    {
                         System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentura.txt"));
                    }

                    dok.ZapiszDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentura.txt"));

                    Toast.MakeText(this, "Wysłano inwenturę...", ToastLength.Short).Show();
               }
               catch (Exception ex)
               {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
               }
          }

          /// <summary>
          /// Writes inwentura.txt in the same way as ButtonWyslij_Click, then hands the file name
          /// and the type doc_inw to ActivitySendOnline. Empty documents are rejected before the
          /// file is touched.
          /// </summary>
          private void ButtonWyslij_ClickOnline(int idDok)
          {
               PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw();
               dok.Wczytaj(idDok);
               if (dok.IlePozycji == 0)
               {
                    try
                    {
                         Toast.MakeText(this, "Dokument nie zawiera żadnych pozycji", ToastLength.Short).Show();
                    }
                    catch (Exception)
                    {
                    }
                    return;
               }

               try
               {
                    if (System.IO.File.Exists(System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentura.txt")))
                    {
                         System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentura.txt"));
                    }

                    dok.ZapiszDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentura.txt"));
                    Intent intent = new Intent(this, typeof(Activities.ActivitySendOnline));
                    intent.PutExtra("plik", "inwentura.txt");
                    intent.PutExtra("pliktyp", "doc_inw");
                    // The creation time is sent as a 24-hour, zero-padded yyyy-MM-dd HH:mm:ss
                    // string, which is always 19 characters long.
                    intent.PutExtra("datapliku", dok.DataUtworzenia.ToString("yyyy-MM-dd HH:mm:ss"));
                    StartActivityForResult(intent, 44);
                    return;
               }
               catch (Exception ex)
               {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    return;
               }
          }
          /// <summary>
          /// Opens the scanning screen with the same bundle keys as ButtonViewDoc_Click but without
          /// the empty-document check, so a new inventory with no positions can still be scanned.
          /// This method is also reached from OnActivityResult right after a document is created.
          /// </summary>
          private async void ButtonKontynuuj_Click(int idDok)
          {
               PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw();
               dok.Wczytaj(idDok);

               Intent intentView = new Intent(this, typeof(Activities.ActivitySkanowanieInw));
               Bundle bundle = new Bundle();
               bundle.PutString("DOK", JsonConvert.SerializeObject(dok));
               bundle.PutString("DOKD", null);
               bundle.PutBoolean("DETALICZNY", false);
               intentView.PutExtras(bundle);
               this.StartActivityForResult(intentView, 2);
          }

          /// <summary>
          /// Reuses ActivityNowaInwentura, passing the loaded document under DOK only. Request code
          /// 1 tells OnActivityResult to just reload the list. Code 0 from the add button also
          /// expects a new IdDok back.
          /// </summary>
          private async void ButtonZmienDate_Click(int idDok)
          {
               PriceChecker.ClassDokumentInw dok = new PriceChecker.ClassDokumentInw();
               dok.Wczytaj(idDok);


               Intent intentNowaInwentura = new Intent(this, typeof(Activities.ActivityNowaInwentura));
               Bundle bundle = new Bundle();
               bundle.PutString("DOK", JsonConvert.SerializeObject(dok));
               intentNowaInwentura.PutExtras(bundle);
               this.StartActivityForResult(intentNowaInwentura, 1);
          }
     }
}
