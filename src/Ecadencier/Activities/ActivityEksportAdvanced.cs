/*
 * Exports, previews, prints, sends online or clears one kind of collected data, and the kind is
 * picked by the "akcja" string read once in OnCreate. WyswietlContent relabels the five buttons,
 * shows or hides them and fills the count label for that kind. Every click handler branches on the
 * same string. Database kinds are exported by closing the shared Program.SqlConnZamowienia,
 * copying zamowienia.db to the external folder under a kind-specific name and reopening the
 * connection; list kinds are written to text files through Common. Online sends start
 * ActivitySendOnline with request code 44, previews use request code 1, and OnActivityResult
 * refreshes the screen for code 1 only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mono.Data.Sqlite;
using Ecadencier.Klasy;
namespace Ecadencier.Activities
{
    /// <summary>
    /// Locked to portrait. Both layouts chosen in OnCreate must define button1 to button5,
    /// textViewInfo and textViewResult, because the FindViewById results are used with no null
    /// check and a missing view would throw when its Click handler is attached or its text is set.
    /// </summary>
    [Activity(Label = "ActivityEksportAdvanced", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityEksportAdvanced : Activity
    {
        /// <summary>
        /// In WyswietlContent this button exports the current kind to the external folder without
        /// starting a send. It is hidden only for naklejki.
        /// </summary>
        private Android.Widget.Button bt01;
        /// <summary>
        /// For zamowienia this button exports only unsent orders; for etykiety, straty,
        /// kompletacje, przeceny and naklejki it opens a preview. It is hidden for inwentury,
        /// stacja paliw and ilosci, and nothing in this class sets it back to Visible, so in every
        /// other case its shown state comes from the layout.
        /// </summary>
        private Android.Widget.Button bt02;
        /// <summary>
        /// Clears all data of the current kind, but only after the user answers YES to a
        /// confirmation dialog.
        /// </summary>
        private Android.Widget.Button bt03;
        /// <summary>
        /// Hidden on every refresh. It is shown as the print button for etykiety and as the
        /// send-all-online button for zamowienia, and for zamowienia only under the same conditions
        /// that govern bt05.
        /// </summary>
        private Android.Widget.Button bt04;
        /// <summary>
        /// Online send button. WyswietlContent hides it in demo mode, when the serial number is
        /// empty or when the online repository is off, and it always hides it for naklejki.
        /// </summary>
        private Android.Widget.Button bt05;
        /// <summary>
        /// Receives the per-kind counts built in WyswietlContent. Those counts are read from the
        /// database again on each refresh.
        /// </summary>
        private Android.Widget.TextView labelInfo;
        /// <summary>
        /// Nothing in this class writes to this label except WyswietlContent, which empties it on
        /// each refresh.
        /// </summary>
        private Android.Widget.TextView labelResult;
        /// <summary>
        /// Selects the branch in every handler. It starts empty and is replaced in OnCreate by the
        /// "akcja" extra, which is null when the extra is absent. In both of those cases no branch
        /// matches, so the buttons keep their layout texts and no click does any work.
        /// </summary>
        private string Akcja = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The ET40 model gets its own layout. Every id looked up below has to exist in both
            // layouts.
            if (Program.Model == "ET40") SetContentView(Resource.Layout.layout_eksport_et_40);
            else SetContentView(Resource.Layout.layout_eksport);
            try
            {
                // A missing extra gives null rather than an exception. Any exception thrown here
                // is swallowed and leaves the empty default in place.
                Akcja = Intent.GetStringExtra("akcja");
            }
            catch { }
            bt01 = FindViewById<Android.Widget.Button>(Resource.Id.button1);
            bt02 = FindViewById<Android.Widget.Button>(Resource.Id.button2);
            bt03 = FindViewById<Android.Widget.Button>(Resource.Id.button3);
            bt04 = FindViewById<Android.Widget.Button>(Resource.Id.button4);
            bt05 = FindViewById<Android.Widget.Button>(Resource.Id.button5);
            labelInfo = FindViewById<Android.Widget.TextView>(Resource.Id.textViewInfo);
            labelResult = FindViewById<Android.Widget.TextView>(Resource.Id.textViewResult);
            // The handlers are attached once per creation of the activity. All of them read Akcja
            // at click time, not at attach time.
            bt01.Click += Bt01_Click;
            bt02.Click += Bt02_Click;
            bt03.Click += Bt03_Click;
            bt04.Click += Bt04_Click;
            bt05.Click += Bt05_Click;
            // Fills labels, visibility and counts before the user can click anything.
            WyswietlContent();
        }

        /// <summary>
        /// Sends the current kind online. After a non-zero count check it builds the export file,
        /// then starts ActivitySendOnline with the file name as "plik", a type code as "pliktyp"
        /// and the current local time as "datapliku". The result comes back under request code 44,
        /// which OnActivityResult ignores. Unlike the other click handlers, this one does not call
        /// WyswietlContent at the end.
        /// </summary>
        private void Bt05_Click(object sender, EventArgs e)
        {
            if (Akcja == "zamowienia")
            {
                // This counts only the documents still to be sent, so a database whose documents
                // have all been sent is rejected here even though it is not empty.
                if (new SqlFx().IleDokumentyDoWyslania() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak nowych zamówień do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // The shared connection is closed so that no connection is open on zamowienia.db
                // while it is copied. Every path below reopens it, including the copy-failure
                // path, before the method leaves this branch.
                Program.SqlConnZamowienia.Close();
                try
                {
                    // The whole database file is copied with overwrite set to true, so a
                    // z_kolektora.db left from an earlier export is replaced. The copy includes
                    // the tables of the other kinds as well.
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "z_kolektora.db"), true);
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                // UsunDokumentyWyslane runs on the external copy through its own connection.
                // Whatever it changes is changed in z_kolektora.db, not in the live zamowienia.db.
                SqliteConnection SqlConnKlient = null;
                try
                {
                    SqlConnKlient = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPathExternal, "z_kolektora.db") + ";");
                    SqlConnKlient.Open();
                    new SqlFx().UsunDokumentyWyslane(SqlConnKlient, true);
                    SqlConnKlient.Close();
                    SqlConnKlient.Dispose();
                }
                catch
                {
                    try
                    {
                        SqlConnKlient.Close();
                        SqlConnKlient.Dispose();
                    }
                    catch { }
                }
                // The shared connection is reopened only after the separate connection on the copy
                // has been closed.
                Program.SqlConnZamowienia.Open();
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "z_kolektora.db");
                intentSend.PutExtra("pliktyp", "all_zam");
                // The format uses the 24-hour clock, so a quarter past two in the afternoon is
                // written with the time part 14:15:00.
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // Request code 44 is not handled in OnActivityResult, so coming back from the send
                // does not refresh the counts on this screen.
                StartActivityForResult(intentSend, 44);
            }
            if (Akcja == "inwentury")
            {
                if (new SqlFx().IleInwentury() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak inwentur do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // Same close, copy and reopen sequence as for orders. The copy is sent as a whole,
                // with no pruning and no dropped tables.
                Program.SqlConnZamowienia.Close();
                try
                {
                    // The target name inwentury.db and the type code all_inw below are what tell
                    // the send screen which kind this file holds.
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentury.db"), true);
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                Program.SqlConnZamowienia.Open();
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "inwentury.db");
                intentSend.PutExtra("pliktyp", "all_inw");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
            if (Akcja == "stacja paliw")
            {
                if (new SqlFx().IlePezetki() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak dokumentów PZ do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // Same sequence again, with target pezetki.db and type code all_stp.
                Program.SqlConnZamowienia.Close();
                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "pezetki.db"), true);
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                Program.SqlConnZamowienia.Open();
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "pezetki.db");
                intentSend.PutExtra("pliktyp", "all_stp");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
            if (Akcja == "etykiety")
            {
                // The count is a property here, whereas the orders, inventory and PZ counts above
                // are method calls.
                if (new SqlFx().IleEtykiet == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak etykiet do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    // Any exception from this delete is swallowed, so the export goes on whatever
                    // happens here.
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "etykiety.txt"));
                }
                catch { }
                // Common writes the list to the external text file. Any result other than
                // Powodzenie is shown to the user by its enum name, and the send does not start.
                enumRezultatZapisu rez = new Common().ZapiszEtykietyDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "etykiety.txt"));
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "etykiety.txt");
                intentSend.PutExtra("pliktyp", "lst_ety");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
            if (Akcja == "straty")
            {
                if (new SqlFx().IleStraty == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak listy strat do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "straty.txt"));
                }
                catch { }
                // Same pattern as the label list, with straty.txt and type code lst_str.
                enumRezultatZapisu rez = new Common().ZapiszStratyDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "straty.txt"));
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "straty.txt");
                intentSend.PutExtra("pliktyp", "lst_str");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
            if (Akcja == "ilosci")
            {
                if (new SqlFx().IleIlosciDodatkowe == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak listy MinMaxOpt do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // The MinMaxOpt export starts as a full copy of zamowienia.db and is then trimmed
                // below.
                Program.SqlConnZamowienia.Close();
                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "minmaxopt.db"), true);
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                // Unlike the orders path, the shared connection is reopened before the copy is
                // edited. The edits go through a separate connection opened on minmaxopt.db.
                Program.SqlConnZamowienia.Open();
                SqliteConnection SqlConnKlient = null;
                try
                {
                    SqlConnKlient = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPathExternal, "minmaxopt.db") + ";");
                    SqlConnKlient.Open();
                    SqliteCommand SqlCommand0 = new SqliteCommand("", SqlConnKlient);
                    // The DROP statements remove from the copy the tables that hold the other
                    // kinds, so the file sent keeps only what is left. All of them run as one
                    // command, so an error in any of them, such as a table that does not exist,
                    // skips the rest of the try block, including VACUUM, and the exception is
                    // swallowed.
                    SqlCommand0.CommandText = "DROP TABLE dokumenty;DROP TABLE pozycje;DROP TABLE etykiety;DROP TABLE straty;DROP TABLE dokumentyinw;DROP TABLE pozycjeinw;DROP TABLE dokumentysp;DROP TABLE pozycjesp";
                    SqlCommand0.ExecuteNonQuery();
                    // VACUUM rebuilds the SQLite file, which releases the pages of the dropped
                    // tables and shrinks the copy before it is sent.
                    SqlCommand0.CommandText = "VACUUM";
                    SqlCommand0.ExecuteNonQuery();
                    SqlCommand0.Dispose();
                    SqlConnKlient.Close();
                }
                catch { }
                // Disposed outside the try, so the connection is released even when a statement
                // failed before Close was reached.
                if (SqlConnKlient != null) SqlConnKlient.Dispose();
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "minmaxopt.db");
                intentSend.PutExtra("pliktyp", "lst_mmo");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
            if (Akcja == "kompletacje")
            {
                if (new SqlFx().IleKompletacja == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak kompletacji do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    // Unlike etykiety and straty, this deletes the same external path that the
                    // export writes to next.
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "kompletacja.txt"));
                }
                catch { }
                // A failed write stops the send and shows the enum name of the result.
                enumRezultatZapisu rez = new Common().ZapiszKompletacjaDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "kompletacja.txt"));
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "kompletacja.txt");
                intentSend.PutExtra("pliktyp", "lst_kpl");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
            if (Akcja == "przeceny")
            {
                if (new SqlFx().IlePrzeceny == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak przecen do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "przecena.txt"));
                }
                catch { }
                // Same pattern with przecena.txt and type code lst_prz.
                enumRezultatZapisu rez = new Common().ZapiszPrzecenyDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "przecena.txt"));
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "przecena.txt");
                intentSend.PutExtra("pliktyp", "lst_prz");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
        }

        /// <summary>
        /// Acts as the print button for etykiety and as the send-everything-online button for
        /// zamowienia; these are the two kinds for which WyswietlContent shows this button. The
        /// handler ends with a refresh, except on the early returns.
        /// </summary>
        private void Bt04_Click(object sender, EventArgs e)
        {
            if (Akcja == "etykiety")
            {
                // Printing needs a configured label printer. Without one the handler stops before
                // it reads anything from the database.
                if (!Program.JestDrukarka)
                {
                    Android.Widget.Toast.MakeText(this, "Brak zdefiniowanej drukarki etykiet...", Android.Widget.ToastLength.Short).Show();
                    return;
                }
                if (new SqlFx().IleEtykiet == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak etykiet do wydruku", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // cenas is cast to text in the query, so the price arrives as a string.
                // Convert.ToDecimal later parses it using the current culture.
                SqliteCommand SqlCommand0 = new SqliteCommand("select ean,nazwa,rodzaj,CAST (cenas as nvarchar) as [cenas],ilosc from etykiety", Program.SqlConnZamowienia);
                DataTable dt = new DataTable();
                dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(SqlCommand0);
                SqlCommand0.Dispose();
                // Overwrites each row's cenas in the in-memory table with the selling price found
                // by EAN: the main lookup first, then the additional barcodes. If the stored text
                // cannot be converted, the exception is swallowed and the row stays as read. The
                // table is never written back to the database.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    PriceChecker.ClassItem res = ClassSearch.Search(dt.Rows[i]["ean"].ToString());
                    if (!res.Found) res = ClassSearch.SearchDodatkowe(dt.Rows[i]["ean"].ToString());    //sprawdzam w dodatkowych kodach kreskowych
                    if (res.Found)
                    {
                        try
                        {
                            if (res.CenaSprzedazy != Convert.ToDecimal(dt.Rows[i]["cenas"])) dt.Rows[i]["cenas"] = res.CenaSprzedazy;
                        }
                        catch { }
                    }
                }
                // Four parallel lists with one entry per row at the same index: the item, its
                // promo data, the label type and the number of copies. PrintPolka receives all
                // four together.
                List<PriceChecker.ClassItem> ci = new List<PriceChecker.ClassItem>();
                List<PriceChecker.ClassItemPromo> cp = new List<PriceChecker.ClassItemPromo>();
                List<enumRodzajEtykiety> rodz = new List<enumRodzajEtykiety>();
                List<int> il = new List<int>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string EAN = dt.Rows[i]["ean"].ToString();
                    PriceChecker.ClassItem res = ClassSearch.Search(EAN);
                    // When the main lookup misses, the additional barcodes are searched and the
                    // EAN from the list is written into the result. CheckPromo is then called with
                    // that code and not with whatever EAN the fallback lookup returned.
                    if (!res.Found)
                    {
                        res = ClassSearch.SearchDodatkowe(EAN);
                        res.EAN = EAN;
                    }
                    PriceChecker.ClassItemPromo resPromo = ClassSearch.CheckPromo(res.EAN, res.ITM8);
                    // Standardowa is the default. It stays when there is no promo or when the
                    // current selling price differs from the promo price. For example, with stara
                    // 5.99, promocyjna 4.99 and a selling price of 4.99 the label is Promocyjna.
                    // With stara 4.99 and promocyjna 4.99 it is PromocyjnaTaSamaCena, because
                    // promocyjna >= stara. With a selling price of 5.49 it stays Standardowa.
                    enumRodzajEtykiety rodzaj = enumRodzajEtykiety.Standardowa;
                    if (resPromo.IsPromo)
                    {
                        if (res.CenaSprzedazy == resPromo.promocyjna)
                        {
                            if (resPromo.stara > resPromo.promocyjna) rodzaj = enumRodzajEtykiety.Promocyjna;
                            if (resPromo.promocyjna >= resPromo.stara) rodzaj = enumRodzajEtykiety.PromocyjnaTaSamaCena;
                        }
                        else
                        {
                            rodzaj = enumRodzajEtykiety.Standardowa;
                        }
                    }
                    ci.Add(res);
                    cp.Add(resPromo);
                    rodz.Add(rodzaj);
                    // ilosc is converted outside any try, so a value that is not an integer throws
                    // out of the click handler.
                    il.Add(Convert.ToInt32(dt.Rows[i]["ilosc"]));
                }
                // PrintPolka is called only when at least one row was read.
                if (ci.Count > 0)
                {
                    new ClassWydrukEtykiet(this).PrintPolka(ci, cp, rodz, il);
                }
                // Blocks the calling thread for 1500 ms before the clear question is shown.
                System.Threading.Thread.Sleep(1500);
                // Any answer other than YES returns here, which also skips the WyswietlContent
                // call at the end of the handler. After YES the label list is cleared, and the
                // refresh then shows the new count.
                if (new MessageBox().ShowDialog(this, "Czy wyczyścić listę etykiet?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                new Common().WyczyscEtykiety();
            }
            if (Akcja == "straty")
            {
                if (!Program.JestDrukarka)
                {
                    Android.Widget.Toast.MakeText(this, "Brak zdefiniowanej drukarki etykiet...", Android.Widget.ToastLength.Short).Show();
                    return;
                }
                if (new SqlFx().IleStraty == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak strat do wydruku", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
            }
            // Sends all orders online. The check counts every document, not just unsent ones, and
            // unlike Bt05 the copy is sent without UsunDokumentyWyslane being run on it, under the
            // same all_zam type code.
            if (Akcja == "zamowienia")
            {
                if (new SqlFx().IleDokumenty() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak zamówień do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // The same rule applies here: close before copying and reopen on every path out of
                // the branch.
                Program.SqlConnZamowienia.Close();
                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "z_kolektora.db"), true);
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                Program.SqlConnZamowienia.Open();
                Android.Content.Intent intentSend = new Android.Content.Intent(this, typeof(ActivitySendOnline));
                intentSend.PutExtra("plik", "z_kolektora.db");
                intentSend.PutExtra("pliktyp", "all_zam");
                intentSend.PutExtra("datapliku", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                StartActivityForResult(intentSend, 44);
            }
            // Runs as soon as StartActivityForResult returns, before the started screen has
            // finished, so it shows the counts as they were at launch.
            WyswietlContent();
        }

        /// <summary>
        /// Exports the current kind to the external folder without starting a send. Database kinds
        /// go out as a full copy of zamowienia.db under their own file name, and list kinds as a
        /// text file from Common. There is no branch for naklejki, and its button is hidden.
        /// </summary>
        private void Bt01_Click(object sender, EventArgs e)
        {
            if (Akcja == "zamowienia")
            {
                // This counts all documents, so this button exports every order, sent or not,
                // without pruning the copy.
                if (new SqlFx().IleDokumenty() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak  zamówień do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // Close before copying; both the failure path and the success path reopen the
                // connection.
                Program.SqlConnZamowienia.Close();
                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "z_kolektora.db"), true);
                    // The toast uses the base context and is shown only after the copy returned
                    // without an exception.
                    Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano zamówienia...", Android.Widget.ToastLength.Short).Show();
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                Program.SqlConnZamowienia.Open();
            }
            if (Akcja == "inwentury")
            {
                if (new SqlFx().IleInwentury() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak inwentur do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                Program.SqlConnZamowienia.Close();
                try
                {
                    // The whole database is copied to inwentury.db in the external folder and left
                    // there; no send screen is started.
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "inwentury.db"), true);
                    Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano inwentury...", Android.Widget.ToastLength.Short).Show();
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                Program.SqlConnZamowienia.Open();
            }
            if (Akcja == "stacja paliw")
            {
                if (new SqlFx().IlePezetki() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak dokumentów PZ do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                Program.SqlConnZamowienia.Close();
                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "pezetki.db"), true);
                    Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano dokumenty PZ...", Android.Widget.ToastLength.Short).Show();
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                Program.SqlConnZamowienia.Open();
            }
            if (Akcja == "etykiety")
            {
                if (new SqlFx().IleEtykiet == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak etykiet do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "etykiety.txt"));
                }
                catch { }
                // The same Common writer as in the online path, with the result checked after the
                // toast.
                enumRezultatZapisu rez = new Common().ZapiszEtykietyDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "etykiety.txt"));
                Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano etykiety...", Android.Widget.ToastLength.Short).Show();
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
            }
            if (Akcja == "straty")
            {
                if (new SqlFx().IleStraty == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak listy strat do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPath, "straty.txt"));
                }
                catch { }
                enumRezultatZapisu rez = new Common().ZapiszStratyDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "straty.txt"));
                Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano straty...", Android.Widget.ToastLength.Short).Show();
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
            }
            if (Akcja == "ilosci")
            {
                if (new SqlFx().IleIlosciDodatkowe == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak listy MinMaxOpt do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // Same copy, reopen and DROP-plus-VACUUM trimming as the online MinMaxOpt path,
                // except that no send screen is started at the end.
                Program.SqlConnZamowienia.Close();
                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "minmaxopt.db"), true);
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                Program.SqlConnZamowienia.Open();
                SqliteConnection SqlConnKlient = null;
                try
                {
                    SqlConnKlient = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPathExternal, "minmaxopt.db") + ";");
                    SqlConnKlient.Open();
                    SqliteCommand SqlCommand0 = new SqliteCommand("", SqlConnKlient);
                    SqlCommand0.CommandText = "DROP TABLE dokumenty;DROP TABLE pozycje;DROP TABLE etykiety;DROP TABLE straty;DROP TABLE dokumentyinw;DROP TABLE pozycjeinw;DROP TABLE dokumentysp;DROP TABLE pozycjesp";
                    SqlCommand0.ExecuteNonQuery();
                    SqlCommand0.CommandText = "VACUUM";
                    SqlCommand0.ExecuteNonQuery();
                    SqlCommand0.Dispose();
                    SqlConnKlient.Close();
                }
                catch { }
                // The connection to the copy is disposed whatever happened in the try above.
                if (SqlConnKlient != null) SqlConnKlient.Dispose();
                Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano ilosci dodatkowe MinMaxOpt...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "kompletacje")
            {
                if (new SqlFx().IleKompletacja == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak kompletacji do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    // Deletes the same external file that is written next, so a stale
                    // kompletacja.txt does not survive a failed write unnoticed.
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "kompletacja.txt"));
                }
                catch { }
                enumRezultatZapisu rez = new Common().ZapiszKompletacjaDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "kompletacja.txt"));
                Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano kompletację...", Android.Widget.ToastLength.Short).Show();
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
            }
            if (Akcja == "przeceny")
            {
                if (new SqlFx().IlePrzeceny == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak przecen do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Program.ApplicationPathExternal, "przecena.txt"));
                }
                catch { }
                enumRezultatZapisu rez = new Common().ZapiszPrzecenyDoPliku(System.IO.Path.Combine(Program.ApplicationPathExternal, "przecena.txt"));
                Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano przeceny...", Android.Widget.ToastLength.Short).Show();
                if (rez != enumRezultatZapisu.Powodzenie)
                {
                    new MessageBox().ShowDialog(this, rez.ToString());
                    return;
                }
            }
            WyswietlContent();
        }

        /// <summary>
        /// For zamowienia, exports only unsent orders the same way Bt05 does, but without sending.
        /// For etykiety, straty, kompletacje and przeceny it opens ActivityPodglad with the kind
        /// passed as "AKCJA". For naklejki it opens ActivityNaklejki instead. Previews use request
        /// code 1, so the counts refresh when the preview returns.
        /// </summary>
        private void Bt02_Click(object sender, EventArgs e)
        {
            if (Akcja == "zamowienia")
            {
                // The same unsent-only count as Bt05, so a database whose orders have all been
                // sent gets a toast instead of a file.
                if (new SqlFx().IleDokumentyDoWyslania() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak nowych zamówień do wysłania", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // Close, copy, then UsunDokumentyWyslane on the copy through its own connection;
                // the shared connection is reopened only at the end.
                Program.SqlConnZamowienia.Close();
                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(Program.ApplicationPath, "zamowienia.db"), System.IO.Path.Combine(Program.ApplicationPathExternal, "z_kolektora.db"), true);
                    Android.Widget.Toast.MakeText(this.BaseContext, "Wysłano zamówienia...", Android.Widget.ToastLength.Short).Show();
                }
                catch (Exception ex)
                {
                    new MessageBox().ShowDialog(this, ex.Message);
                    Program.SqlConnZamowienia.Open();
                    return;
                }
                SqliteConnection SqlConnKlient = null;
                try
                {
                    SqlConnKlient = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPathExternal, "z_kolektora.db") + ";");
                    SqlConnKlient.Open();
                    // Runs on z_kolektora.db, not on the live database, so the local orders are
                    // not changed by this step.
                    new SqlFx().UsunDokumentyWyslane(SqlConnKlient, true);
                    SqlConnKlient.Close();
                    SqlConnKlient.Dispose();
                }
                catch
                {
                    // Also covers a null connection when the constructor threw. Failures are
                    // swallowed, and the copy stays as it is.
                    try
                    {
                        SqlConnKlient.Close();
                        SqlConnKlient.Dispose();
                    }
                    catch { }
                }
                Program.SqlConnZamowienia.Open();
            }
            if (Akcja == "etykiety")
            {
                if (new SqlFx().IleEtykiet == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak etykiet do podglądu", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // Request code 1 is the one OnActivityResult reacts to, so whatever the preview
                // changes shows up here afterwards.
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(ActivityPodglad));
                Bundle param = new Bundle();
                param.PutString("AKCJA", Akcja);
                intent.PutExtras(param);
                StartActivityForResult(intent, 1);
            }
            if (Akcja == "straty")
            {
                if (new SqlFx().IleStraty == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak strat do podglądu", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(ActivityPodglad));
                Bundle param = new Bundle();
                param.PutString("AKCJA", Akcja);
                intent.PutExtras(param);
                StartActivityForResult(intent, 1);
            }
            if (Akcja == "kompletacje")
            {
                if (new SqlFx().IleKompletacja == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak kompletacji do podglądu", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(ActivityPodglad));
                Bundle param = new Bundle();
                param.PutString("AKCJA", Akcja);
                intent.PutExtras(param);
                StartActivityForResult(intent, 1);
            }
            if (Akcja == "przeceny")
            {
                if (new SqlFx().IlePrzeceny == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak przecen do podglądu", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(ActivityPodglad));
                Bundle param = new Bundle();
                param.PutString("AKCJA", Akcja);
                intent.PutExtras(param);
                StartActivityForResult(intent, 1);
            }
            if (Akcja == "naklejki")
            {
                // The naklejki count comes from Common, not SqlFx, as do the naklejki clear and
                // label text below.
                if (new Common().NaklejkiIle() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak naklejek do podglądu", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                // Naklejki open a different screen from the other list kinds but use the same
                // "AKCJA" key and request code.
                Android.Content.Intent intent = new Android.Content.Intent(this, typeof(ActivityNaklejki));
                Bundle param = new Bundle();
                param.PutString("AKCJA", Akcja);
                intent.PutExtras(param);
                StartActivityForResult(intent, 1);
            }
            WyswietlContent();
        }

        /// <summary>
        /// Clears the current kind after a YES confirmation. When the kind is empty, a toast says
        /// so and no question is asked. Database kinds are cleared with DELETE statements on the
        /// shared connection, and list kinds through the matching Common method. Answering anything
        /// but YES returns before the final refresh.
        /// </summary>
        private void Bt03_Click(object sender, EventArgs e)
        {
            if (Akcja == "zamowienia")
            {
                if (new SqlFx().IleDokumenty() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak zamówień do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy na pewno usunąć wszystkie zamówienia?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                // Both tables of the kind are emptied through the shared connection, which must be
                // open at this point. These two statements are not wrapped in a try, so a failure
                // throws out of the handler.
                SqliteCommand SqlCommand0 = new SqliteCommand("", Program.SqlConnZamowienia);
                SqlCommand0.CommandText = "Delete from dokumenty";
                SqlCommand0.ExecuteNonQuery();
                SqlCommand0.CommandText = "Delete from pozycje";
                SqlCommand0.ExecuteNonQuery();
                try
                {
                    // COMMIT is attempted in case a transaction is open on the shared connection.
                    // When none is active, SQLite rejects it and the exception is swallowed.
                    SqlCommand0.CommandText = "COMMIT";
                    SqlCommand0.ExecuteNonQuery();
                }
                catch { }
                try
                {
                    // SQLite refuses VACUUM inside an open transaction, so it has to come after
                    // the COMMIT. VACUUM compacts zamowienia.db, and any failure is swallowed.
                    SqlCommand0.CommandText = "VACUUM";
                    SqlCommand0.ExecuteNonQuery();
                }
                catch { }
                SqlCommand0.Dispose();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto zamówienia...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "inwentury")
            {
                if (new SqlFx().IleInwentury() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak inwentur do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy na pewno usunąć wszystkie inwentury?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                SqliteCommand SqlCommand0 = new SqliteCommand("", Program.SqlConnZamowienia);
                // The inventory tables are emptied the same way, through the shared connection on
                // the live zamowienia.db.
                SqlCommand0.CommandText = "Delete from dokumentyinw";
                SqlCommand0.ExecuteNonQuery();
                SqlCommand0.CommandText = "Delete from pozycjeinw";
                SqlCommand0.ExecuteNonQuery();
                try
                {
                    SqlCommand0.CommandText = "COMMIT";
                    SqlCommand0.ExecuteNonQuery();
                }
                catch { }
                try
                {
                    SqlCommand0.CommandText = "VACUUM";
                    SqlCommand0.ExecuteNonQuery();
                }
                catch { }
                SqlCommand0.Dispose();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto inwentury...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "stacja paliw")
            {
                if (new SqlFx().IlePezetki() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak dokumentów PZ do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy na pewno usunąć wszystkie dokumenty PZ?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                SqliteCommand SqlCommand0 = new SqliteCommand("", Program.SqlConnZamowienia);
                // The PZ tables are emptied the same way.
                SqlCommand0.CommandText = "Delete from dokumentysp";
                SqlCommand0.ExecuteNonQuery();
                SqlCommand0.CommandText = "Delete from pozycjesp";
                SqlCommand0.ExecuteNonQuery();
                try
                {
                    SqlCommand0.CommandText = "COMMIT";
                    SqlCommand0.ExecuteNonQuery();
                }
                catch { }
                try
                {
                    SqlCommand0.CommandText = "VACUUM";
                    SqlCommand0.ExecuteNonQuery();
                }
                catch { }
                SqlCommand0.Dispose();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto dokumenty PZ...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "etykiety")
            {
                if (new SqlFx().IleEtykiet == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak etykiet do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy wyczyścić listę etykiet?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                // The same Common call that runs after a confirmed print in Bt04.
                new Common().WyczyscEtykiety();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto listę etykiet...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "straty")
            {
                if (new SqlFx().IleStraty == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak strat do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy wyczyścić listę strat?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                new Common().WyczyscStraty();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto listę strat...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "ilosci")
            {
                if (new SqlFx().IleIlosciDodatkowe == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak ilości MinMaxOpt do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy wyczyścić ilości dodatkowe MinMaxOpt?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                // The MinMaxOpt data is cleared through Common, not through direct SQL as for the
                // document kinds.
                new Common().WyczyscMinMaxOpt();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto ilosci dodatkowe MinMaxOpt...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "kompletacje")
            {
                if (new SqlFx().IleKompletacja == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak kompletacji do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy wyczyścić listę kompletacji?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                new Common().WyczyscKompletacja();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto listę kompletacji...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "przeceny")
            {
                if (new SqlFx().IlePrzeceny == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak przecen do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy wyczyścić listę przecen?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                new Common().WyczyscPrzeceny();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto listę przecen...", Android.Widget.ToastLength.Short).Show();
            }
            if (Akcja == "naklejki")
            {
                if (new Common().NaklejkiIle() == 0)
                {
                    try
                    {
                        Android.Widget.Toast.MakeText(this, "Brak naklejek do usunięcia", Android.Widget.ToastLength.Short).Show();
                    }
                    catch { }
                    return;
                }
                if (new MessageBox().ShowDialog(this, "Czy wyczyścić listę naklejek?", "Ostrzeżenie",
                    Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
                // Naklejki are cleared through their own Common method, matching the Common count
                // used in the check above.
                new Common().NaklejkiWyczysc();
                Android.Widget.Toast.MakeText(this.BaseContext, "Usunięto listę naklejek...", Android.Widget.ToastLength.Short).Show();
            }
            WyswietlContent();
        }
        /// <summary>
        /// Rebuilds the button labels, button visibility and count text for the current kind. The
        /// counts are read fresh each time, with a new SqlFx per count. It is called from OnCreate,
        /// at the end of Bt01 to Bt04 (except on their early returns), and when a preview returns.
        /// </summary>
        private void WyswietlContent()
        {
            // The online button needs all three conditions: not demo, a non-empty serial number
            // and Parametry.RepozytoriumOnline. Failing any one of them hides the button.
            // Invisible keeps its space in the layout, so the other buttons do not move.
            if (Program.Demo || Program.SerialNumber == "")
            {
                bt05.Visibility = Android.Views.ViewStates.Invisible;
            }
            else if (!Parametry.RepozytoriumOnline)
            {
                bt05.Visibility = Android.Views.ViewStates.Invisible;
            }
            else
            {
                bt05.Visibility = Android.Views.ViewStates.Visible;
            }
            // Emptied on every refresh.
            labelResult.Text = "";
            // Reset on every refresh so that a kind which does not use bt04 never shows it.
            bt04.Visibility = Android.Views.ViewStates.Invisible;
            // Reset to visible here; the naklejki branch hides it again below.
            bt01.Visibility = Android.Views.ViewStates.Visible;
            if (Akcja == "zamowienia")
            {
                bt01.Text = "Wyślij wszystkie zamówienia";
                bt02.Text = "Wyślij tylko nowe zamówienia";
                bt03.Text = "Usuń wszystkie zamówienia";
                bt04.Text = "Wyślij wszystkie zamówienia ONLINE";
                // The same three conditions as bt05, applied to the send-all-online button for
                // orders.
                if (Program.Demo || Program.SerialNumber == "")
                {
                    bt04.Visibility = Android.Views.ViewStates.Invisible;
                }
                else if (!Parametry.RepozytoriumOnline)
                {
                    bt04.Visibility = Android.Views.ViewStates.Invisible;
                }
                else
                {
                    bt04.Visibility = Android.Views.ViewStates.Visible;
                }
                bt05.Text = "Wyślij tylko nowe zamówienia ONLINE";
                // Four SQL counts are joined into three lines. With 5 documents, 3 standard, 2
                // promo and 1 unsent, the text reads Zamówienia:5, then Standardowe:3   Promo:2,
                // then Do wysłania:1.
                labelInfo.Text = "Zamówienia:" + new SqlFx().IleDokumenty().ToString() +
                    "\nStandardowe:" + new SqlFx().IleDokumentyStandardowe().ToString() + "   Promo:" + new SqlFx().IleDokumentyPromo().ToString() +
                    "\nDo wysłania:" + new SqlFx().IleDokumentyDoWyslania().ToString();
            }
            if (Akcja == "inwentury")
            {
                bt01.Text = "Wyślij wszystkie inwentury";
                // Hidden here and never set back to Visible in this class; Akcja does not change
                // after OnCreate, so the state stays consistent.
                bt02.Visibility = Android.Views.ViewStates.Invisible;
                bt03.Text = "Usuń wszystkie inwentury";
                bt05.Text = "Wyślij wszystkie inwentury ONLINE";
                labelInfo.Text = "Inwentury:" + new SqlFx().IleInwentury().ToString();
            }
            if (Akcja == "stacja paliw")
            {
                bt01.Text = "Wyślij wszystkie PZ";
                bt02.Visibility = Android.Views.ViewStates.Invisible;
                bt03.Text = "Usuń wszystkie PZ";
                bt05.Text = "Wyślij wszystkie PZ ONLINE";
                labelInfo.Text = "Dokumenty PZ:" + new SqlFx().IlePezetki().ToString();
            }
            if (Akcja == "etykiety")
            {
                // For etykiety the print button is shown whatever the demo, serial number or
                // repository state. Bt04 itself checks for a printer.
                bt04.Visibility = Android.Views.ViewStates.Visible;
                bt01.Text = "Wyślij listę etykiet";
                bt02.Text = "Podgląd listy etykiet";
                bt03.Text = "Usuń listę etykiet";
                bt04.Text = "Wydruk etykiet";
                bt05.Text = "Wyślij listę etykiet ONLINE";
                labelInfo.Text = "Etykiety:" + new SqlFx().IleEtykiet.ToString();
            }
            if (Akcja == "straty")
            {
                bt01.Text = "Wyślij listę strat";
                bt02.Text = "Podgląd listy strat";
                bt03.Text = "Usuń listę strat";
                bt05.Text = "Wyślij listę strat ONLINE";
                labelInfo.Text = "Straty:" + new SqlFx().IleStraty.ToString();
            }
            if (Akcja == "ilosci")
            {
                bt01.Text = "Wyślij ilości dodatkowe MinMaxOpt";
                bt02.Visibility = Android.Views.ViewStates.Invisible;
                bt03.Text = "Usuń ilości dodatkowe MinMaxOpt";
                bt05.Text = "Wyślij ilości dodatkowe MinMaxOpt ONLINE";
                labelInfo.Text = "Ilość dodatkowe:" + new SqlFx().IleIlosciDodatkowe.ToString();
            }
            if (Akcja == "kompletacje")
            {
                bt01.Text = "Wyślij listę kompletacji";
                bt02.Text = "Podgląd listy kompletacji";
                bt03.Text = "Usuń listę kompletacji";
                bt05.Text = "Wyślij listę kompletacji ONLINE";
                labelInfo.Text = "Kompletacja:" + new SqlFx().IleKompletacja.ToString();
            }
            if (Akcja == "przeceny")
            {
                bt01.Text = "Wyślij listę przecen";
                bt02.Text = "Podgląd listy przecen";
                bt03.Text = "Usuń listę przecen";
                bt05.Text = "Wyślij listę przecen ONLINE";
                labelInfo.Text = "Przecena:" + new SqlFx().IlePrzeceny.ToString();
            }
            if (Akcja == "naklejki")
            {
                bt01.Text = "Wyślij listę naklejek";
                // Naklejki keep only preview and clear. bt01 and bt05 are hidden, and bt04 was
                // already hidden above.
                bt01.Visibility = Android.Views.ViewStates.Invisible;
                bt02.Text = "Podgląd listy naklejek";
                bt03.Text = "Usuń listę naklejek";
                bt05.Visibility = Android.Views.ViewStates.Invisible;
                labelInfo.Text = "Naklejki:" + new Common().NaklejkiIle().ToString();
            }
        }
        /// <summary>
        /// Only request code 1, which the preview screens use, triggers a refresh. Code 44 from the
        /// online send and the result code are both ignored, and the base implementation is not
        /// called.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            if (requestCode == 1)
            {
                WyswietlContent();
            }
        }
    }
}
