/*
 * Shows the saved rows of one local SQLite table, chosen by the "AKCJA" intent extra, and lets the
 * user delete a row or, in "kompletacje" mode, change its quantity. OnCreate reads the extra,
 * hooks up the tap handler and fills the list through WypelnijListe. Lista_ItemClick maps the
 * tapped position to a row id, calls the matching Common method and then calls WypelnijListe again
 * so the list shows the change. In "przeceny" mode the ids come from the custom adapter. Every
 * other mode reads them from pozycje, so pozycje must stay in the same order as the adapter rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Mono.Data.Sqlite;
using Ecadencier.Klasy;
using ListViewTools;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityPodglad", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityPodglad : Activity
    {
        private ListView lista;
        private string Akcja = "";
        private List<Element4Pola> pozycje = new List<Element4Pola>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_podglad);
            try
            {
                Akcja = Intent.GetStringExtra("AKCJA");
            }
            catch { }
            lista = FindViewById<ListView>(Resource.Id.listViewPodglad);
            lista.ItemClick += Lista_ItemClick;
            WypelnijListe();
        }

        void WypelnijListe()
        {
            // Price-reduction rows go into a separate row type that keeps the id next to the
            // display text, so a tap can read the id back from the adapter.
            if (Akcja == "przeceny")
            {
                DataTable dtp = new Jalvezo.JalvezoSQLite().FillDataTableSQL(new SqliteCommand("SELECT id,ean,nazwa,ilosc,cenas,cenasprz FROM przeceny", Program.SqlConnZamowienia));
                List<ElementListaPrzecena> przeceny = new List<ElementListaPrzecena>();
                foreach (DataRow r in dtp.Rows)
                {
                    przeceny.Add(new ElementListaPrzecena(Convert.ToInt32(r["id"]), r["nazwa"].ToString() + "\n" + r["ean"].ToString() + "   ilość: " + Convert.ToDecimal(r["ilosc"]).ToString("0.##") +
                        "\n" + Convert.ToDecimal(r["cenas"]).ToString("0.00") + " -> " + Convert.ToDecimal(r["cenasprz"]).ToString("0.00")));
                }
                lista.Adapter = new SimpleListItemAdapterListaPrzecen(this, przeceny);
                return;
            }
            // "kompletacje" reads the table "uzupelnienie". Any other mode name is used directly
            // as the table name, so "straty" reads the table straty.
            string tabela = Akcja == "kompletacje" ? "uzupelnienie" : Akcja;
            DataTable dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(new SqliteCommand("SELECT id,nazwa,ean,ilosc FROM " + tabela + " ORDER BY id", Program.SqlConnZamowienia));
            // The list is rebuilt on every refill so that, after a delete, position N still
            // matches adapter row N.
            pozycje = new List<Element4Pola>();
            foreach (DataRow r in dt.Rows)
            {
                pozycje.Add(new Element4Pola(r["id"].ToString(), r["nazwa"].ToString(), r["ean"].ToString(), r["ilosc"].ToString()));
            }
            // The "0.##" format drops trailing zeros, so a quantity of 2.50 shows as "2.5" and
            // 3.00 shows as "3".
            lista.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, pozycje.Select(p => p.nazwa + "\n" + p.ean + "   ilość: " + p.ilosc.ToString("0.##")).ToList());
        }

        private void Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The id is resolved before any dialog opens, from whichever source the current mode
            // filled.
            int id = Akcja == "przeceny" ? ((SimpleListItemAdapterListaPrzecen)lista.Adapter)[e.Position].id : pozycje[e.Position].id;
            if (Akcja == "kompletacje")
            {
                // Choosing "Usuń" skips the quantity branch below and falls through to the shared
                // delete confirmation.
                WyborLista w = new WyborLista(this, new List<string> { "Zmień ilość", "Usuń" }, pozycje[e.Position].nazwa);
                if (w.ShowDialog() != MessageBox.DialogResult.OK) return;
                if (w.Nazwa == "Zmień ilość")
                {
                    InputBox Dialog = new InputBox(this, pozycje[e.Position].ean + "\nAktualna ilość:" + pozycje[e.Position].ilosc.ToString("0.##") + "\nPodaj nową ilość dla tej pozycji", "", false);
                    Dialog.NumericOnly = true;
                    Dialog.ZeZnakiem = false;
                    // Cancelling or leaving the text empty exits with nothing changed.
                    if (Dialog.ShowDialog() != MessageBox.DialogResult.OK || Dialog.Tekst == "") return;
                    int iloscnowa;
                    // Only whole numbers above zero pass, so "0" and "1.5" both show the error
                    // toast.
                    if (!int.TryParse(Dialog.Tekst, out iloscnowa) || iloscnowa <= 0)
                    {
                        Toast.MakeText(this, "Nieprawidłowa ilość", ToastLength.Short).Show();
                        return;
                    }
                    new Common().ZmienIloscWKompletacji(id, iloscnowa);
                    WypelnijListe();
                    return;
                }
            }
            // Every delete path, in every mode, goes through this yes/no prompt first.
            if (new MessageBox().ShowDialog(this, "Czy na pewno usunąć pozycję?", "Ostrzeżenie", MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES) return;
            // Akcja equals at most one of these strings, so at most one delete runs. An
            // unrecognised mode deletes nothing, but the list is still reloaded.
            if (Akcja == "etykiety") new Common().UsunEtykiete(id);
            if (Akcja == "straty") new Common().UsunStrate(id);
            if (Akcja == "kompletacje") new Common().UsunZKompletacji(id);
            if (Akcja == "przeceny") new Common().UsunPrzecene(id);
            WypelnijListe();
        }
    }
}
