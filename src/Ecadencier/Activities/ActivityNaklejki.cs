/*
 * Shows the stored price-change labels in a checkable list and sends printer commands for either
 * the checked labels or all of them. PopulateView reads the rows from Common().NaklejkiOtworz(),
 * turns each one into an Element1Pole that holds the row id and a multi-line description, and
 * passes them to Adapter1Pole. The check state lives in each element's zaznaczony field:
 * Lista_ItemClick sets it, and GetView and the print handlers read it back. Both print handlers
 * re-read the same table, find each row by id, look up the product, join the command text returned
 * by PrintPrzecena, and send the whole string to the printer in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Ecadencier.Klasy;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityNaklejki")]
    public class ActivityNaklejki : Activity
    {
        #region Members
        Button btPrintAll;
        Button btPrintSelected;
        ListView Lista;

        /// <summary>
        /// One list row. id is the table row id, used later to find the row again. tresc is the
        /// text shown in the list. zaznaczony keeps the check state when Android recycles the row's
        /// view.
        /// </summary>
        public class Element1Pole
        {
            public string tresc;
            public string nazwa;
            public string ean;
            public int ilosc;
            public long id;
            public CheckedTextView ctv;
            public bool zaznaczony;

            public Element1Pole(string _id, string _tresc)
            {
                // long.Parse throws FormatException when the text is not a whole number, so
                // callers must pass the row id as text; GetItemWithId passes "-1" for its
                // placeholder.
                this.id = long.Parse(_id);
                this.tresc = _tresc;
            }
        }

        public class Adapter1Pole : BaseAdapter<Element1Pole>
        {
            public readonly List<Element1Pole> _items;
            private readonly Activity _activity;

            public Adapter1Pole(Activity activity, IEnumerable<Element1Pole> items)
            {
                // Copies the items into a list sorted by id, highest first, so position 0 holds
                // the largest id. Every position used by the indexer, GetView and the click
                // handler refers to this sorted order, not to the table order.
                _items = items.OrderByDescending(s => s.id).ToList();
                _activity = activity;
            }

            public Element1Pole GetItem2(int position)
            {
                return _items[position];
            }

            /// <summary>
            /// Falls back to the base implementation; typed access goes through the indexer or
            /// GetItem2.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                return base.GetItem(position);
            }
            /// <summary>
            /// Returns the position itself, not the element id; the element id comes from the
            /// indexer or from the view tag.
            /// </summary>
            public override long GetItemId(int position)
            {
                return position;
            }

            public override Element1Pole this[int index]
            {
                get { return _items[index]; }
            }

            public override int Count
            {
                get { return _items.Count; }
            }

            /// <summary>
            /// Pobiera record na podstawie jego id, niestety nie można tego zrobic inna drogą
            /// </summary>
            public Element1Pole GetItemWithId(long id)
            {
                // When no element matches, this placeholder with id -1 and empty text is returned
                // instead of null, so callers must compare the result's id with -1.
                Element1Pole item = new Element1Pole("-1", "");

                // Linear scan that stops at the first match, so with duplicate ids the one nearer
                // the top of the sorted list wins.
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].id == id)
                    {
                        item = _items[i];
                        break;
                    }
                }

                return item;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {               
                var view = convertView;
                // Inflates a new row only when Android passes no recycled view; the ET40 model
                // gets its own layout.
                if (view == null)
                {
                    if (Program.Model == "ET40")
                        view = _activity.LayoutInflater.Inflate(Resource.Layout.ListView1LineOtwarteET45, null);
                    else
                        view = _activity.LayoutInflater.Inflate(Resource.Layout.ListView1LineOtwarte, null);
                }

                var item = _items[position];

                TextView txtId = view.FindViewById<TextView>(Resource.Id.item_id);
                txtId.Text = item.id.ToString();

                CheckedTextView txtContent = view.FindViewById<CheckedTextView>(Resource.Id.item_content);
                txtContent.Text = item.tresc;
                // The check state is always restored from the element, because a recycled view may
                // still show the previous row's check mark.
                txtContent.Checked = item.zaznaczony;
                // Stores the element id on the row view under the item_id key, so the id can be
                // read from the view without the adapter.
                view.SetTag(Resource.Id.item_id, item.id); //ustawia id do elementu               

                return view;
            }
        }
        #endregion
       

        #region Events
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both layouts must provide lv_NaklejkiInw, bt1 and bt2, because the lookups below use
            // these ids on either layout.
            if (Program.Model == "ET40")
                SetContentView(Resource.Layout.ActivityNaklejkiET45);
            else
                SetContentView(Resource.Layout.ActivityNaklejki);

            Lista = FindViewById<ListView>(Resource.Id.lv_NaklejkiInw);
            // bt1 prints only the checked labels; bt2 prints every label in the list.
            btPrintSelected = FindViewById<Button>(Resource.Id.bt1);
            btPrintAll = FindViewById<Button>(Resource.Id.bt2);

            btPrintAll.Click += BtPrintAll_Click;
            btPrintSelected.Click += BtPrintSelected_Click;           
            Lista.ItemClick += Lista_ItemClick;            

            // Fills the list after the handlers are attached.
            PopulateView();
        }


       
        private void Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Toggles the check on the clicked row and copies the new state to the element at the
            // same position, so that GetView and BtPrintSelected_Click see it later.
            CheckedTextView ctv = e.View.FindViewById<CheckedTextView>(Resource.Id.item_content);
            ctv.Checked = !ctv.Checked;
            ((Adapter1Pole)Lista.Adapter)[e.Position].zaznaczony = ctv.Checked;
        }

        private void BtPrintSelected_Click(object sender, EventArgs e)
        {
            // Re-reads the label table so the printed values come from the current rows, not from
            // the text shown in the list.
            DataTable dt = new Common().NaklejkiOtworz();

            string komendy = "";

            // Walks every adapter position and handles only the elements marked zaznaczony.
            for (int i = 0; i < Lista.Adapter.Count; i++)
            {
                Element1Pole element = ((Adapter1Pole)Lista.Adapter)[i];

                if(element.zaznaczony)
                {                    
                    string id = element.id.ToString();

                    // Finds the row with a DataTable filter on id. Indexing [0] needs at least one
                    // match; when the row no longer exists, an IndexOutOfRangeException is thrown.
                    DataRow r = dt.Select("id='" + id + "'")[0];

                    decimal nowa_cena = Convert.ToDecimal(r["nowa_cena"]);
                    int ile = Convert.ToInt32(r["ile"]);
                    string przyczyna = r["przyczyna"].ToString();
                    DateTime data = Convert.ToDateTime(r["data"]);
                    string typ_naklejki = r["typ_naklejki"].ToString();
                    string barcode = r["barcode"].ToString();

                    bool bez_przeceny = Convert.ToBoolean(r["bez_przeceny"]);
                    bool bez_ceny = Convert.ToBoolean(r["bez_ceny"]);

                    PriceChecker.ClassItem item = new PriceChecker.ClassItem();

                    //normalny ean
                    string ean13 = barcode;
                    //wazony ean
                    if (ean13.Length == 13 && (ean13.StartsWith("21") || ean13.StartsWith("24") || ean13.StartsWith("29") || ean13.StartsWith("25") || ean13.StartsWith("27") || ean13.StartsWith("28")))
                    {
                        ean13 = ean13.Substring(0, (13 - 6)) + "000000";
                        ean13 = ean13 + Barcode.CreateChecksum(ean13);
                    }
                    // Looks the product up by the full barcode and falls back to SearchDodatkowe
                    // when the main search does not report Found.
                    item = ClassSearch.Search(barcode);

                    if (!item.Found)
                        item = ClassSearch.SearchDodatkowe(barcode);

                    // Each PrintPrzecena call returns command text that is appended here, so all
                    // labels go to the printer in one send.
                    komendy += new ClassWydrukEtykiet(this).PrintPrzecena(item.CenaSprzedazy, nowa_cena, item, ile,
                        przyczyna, data, typ_naklejki, barcode, bez_przeceny, bez_ceny);
                }
            }
            // Nothing is sent and no toast appears when no element was checked or every call
            // returned empty text.
            if(komendy!="")
            {
                // The Naklejki send path is used when BTPrinter2 is on and BTPrinterName2 is not
                // empty. Both paths receive the BTPrinterName, port and baud rate settings.
                if (Parametry.BTPrinter2 && Parametry.BTPrinterName2 != "")
                {
                    new ClassWydrukEtykiet(this).PrintAnyCommandNaklejki(komendy, Parametry.BTPrinterName,
                        Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);
                }
                else
                    new ClassWydrukEtykiet(this).PrintAnyCommand(komendy, Parametry.BTPrinterName, Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);

                Toast.MakeText(BaseContext, "Wydruk naklejek...", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Same steps as BtPrintSelected_Click, but for every element whatever its check state.
        /// </summary>
        private void BtPrintAll_Click(object sender, EventArgs e)
        {
            DataTable dt = new Common().NaklejkiOtworz();

            string komendy = "";

            for (int i = 0; i < Lista.Adapter.Count; i++)
            {
                string id = ((Adapter1Pole)Lista.Adapter)[i].id.ToString();

                // Expects the row to exist; with no match, [0] throws IndexOutOfRangeException.
                DataRow r = dt.Select("id='" + id + "'")[0];

                decimal nowa_cena = Convert.ToDecimal(r["nowa_cena"]);
                int ile = Convert.ToInt32(r["ile"]);
                string przyczyna = r["przyczyna"].ToString();
                DateTime data = Convert.ToDateTime(r["data"]);
                string typ_naklejki = r["typ_naklejki"].ToString();
                string barcode = r["barcode"].ToString();

                bool bez_przeceny = Convert.ToBoolean(r["bez_przeceny"]);
                bool bez_ceny = Convert.ToBoolean(r["bez_ceny"]);

                PriceChecker.ClassItem item = new PriceChecker.ClassItem();

                //normalny ean
                string ean13 = barcode;
                //wazony ean
                if (ean13.Length == 13 && (ean13.StartsWith("21") || ean13.StartsWith("24") || ean13.StartsWith("29") || ean13.StartsWith("25") || ean13.StartsWith("27") || ean13.StartsWith("28")))
                {
                    ean13 = ean13.Substring(0, (13 - 6)) + "000000";
                    ean13 = ean13 + Barcode.CreateChecksum(ean13);
                }
                // Product lookup by the full barcode, with SearchDodatkowe as the fallback when
                // nothing is found.
                item = ClassSearch.Search(barcode);

                if (!item.Found)
                    item = ClassSearch.SearchDodatkowe(barcode);

                komendy += new ClassWydrukEtykiet(this).PrintPrzecena(item.CenaSprzedazy, nowa_cena, item, ile,
                    przyczyna, data, typ_naklejki, barcode, bez_przeceny, bez_ceny);

            }
            // Skips the send and the toast when the joined command text is empty.
            if (komendy != "")
            {
                if (Parametry.BTPrinter2 && Parametry.BTPrinterName2 != "")
                {
                    new ClassWydrukEtykiet(this).PrintAnyCommandNaklejki(komendy, Parametry.BTPrinterName,
                        Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);
                }
                else
                    new ClassWydrukEtykiet(this).PrintAnyCommand(komendy, Parametry.BTPrinterName, Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);

                Toast.MakeText(BaseContext, "Wydruk naklejek...", ToastLength.Short).Show();
            }
        }

        #endregion

        #region Functions

        private void PopulateView()
        {
            DataTable dt=new Common().NaklejkiOtworz();

            List<Element1Pole> lista1pole = new List<Element1Pole>();

            foreach (DataRow r in dt.Rows)
            {              
                string opis ="";

                // Example: a row with nazwa "Mleko", stara_cena 4.5, nowa_cena 3.99 and ile 2
                // gives four lines. They are the name; the barcode padded to 20 characters
                // followed by marka; "4.50 -> 3.99"; and the reason padded to 30, the date as
                // yyyy-MM-dd padded to 15, then "ile:2".
                opis = r["nazwa"].ToString() + "\n" +
                    r["barcode"].ToString().PadRight(20, ' ') + r["marka"].ToString() + "\n" +
                    Convert.ToDecimal(r["stara_cena"]).ToString("0.00") + " -> " + Convert.ToDecimal(r["nowa_cena"]).ToString("0.00") + "\n" +
                    r["przyczyna"].ToString().PadRight(30, ' ') + Convert.ToDateTime(r["data"]).ToString("yyyy-MM-dd").PadRight(15, ' ')+
                    "ile:" + r["ile"].ToString();

                // Keeps the row id as text, which the Element1Pole constructor parses back to a
                // long.
                lista1pole.Add(new Element1Pole(r["id"].ToString(),opis));
            }

            // The adapter re-sorts by id descending, so the list order can differ from the table
            // order.
            Lista.Adapter = new Adapter1Pole(this, lista1pole);

        }
        #endregion
    }
}
