/*
 * Defines row records for lists of orders, order lines, inventories, markdowns and product
 * searches, plus Android ListView adapters that bind them to row layouts. Several record
 * constructors take strings and parse them into ints, decimals and dates, so malformed input
 * throws while the record is being built, before any adapter sees it. Each adapter copies its
 * input into a sorted List when constructed and serves Count, the indexer and GetView from that
 * list. GetView reuses or inflates a row view and fills its TextViews by resource id. Most
 * adapters pick an ET40 layout variant when Program.Model equals "ET40" and tag the row with the
 * record's id under Resource.Id.id_zamowienia, and the markdown adapter also wires a delete button
 * that edits both the data source and its own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.App;
using Android.Graphics;
using Android.Views;
using Ecadencier;
using Ecadencier.Klasy;

namespace ListViewTools
{
    /// <summary>
    /// Klasa elementu listy przechowująca tekst i dodatkowe ID lub inny tekst
    /// </summary>
    public class SimpleListItemElementClass2Cols
    {
        /// <summary>
        /// Shown in the top line (Text1) of the platform's two-line row by SimpleListItem2Adapter.
        /// </summary>
        public String id;
        /// <summary>
        /// Shown in the bottom line (Text2) and used as the sort key when SimpleListItem2Adapter is
        /// constructed.
        /// </summary>
        public String name;

        /// <summary>
        /// Takes the id first and the name second, the reverse of the assignment order below; both
        /// strings are stored as given, with no parsing or checks.
        /// </summary>
        public SimpleListItemElementClass2Cols(string _id, string _name)
        {
            name = _name;
            id = _id;
        }
    }

    /// <summary>
    /// Klasa elementu listy przechowująca tekst i dodatkowe ID lub inny tekst
    /// </summary>
    public class SimpleListItemElementClass1Cols
    {
        /// <summary>
        /// Displayed in Text1 of the one-line row and also stored as that row's tag.
        /// </summary>
        public String id;
        /// <summary>
        /// Used only as the sort key in SimpleListItem1Adapter; its GetView never displays it.
        /// </summary>
        public String name;

        public SimpleListItemElementClass1Cols(string _id, string _name)
        {
            name = _name;
            id = _id;
        }
    }

    /// <summary>
    /// Klasa do wykorzystania ( Binding ) w liscie
    /// </summary>
    public class SimpleListItem2Adapter : BaseAdapter<SimpleListItemElementClass2Cols>
    {
        /// <summary>
        /// Sorted snapshot made by ToList, so later changes to the source sequence passed in are
        /// not seen by the adapter.
        /// </summary>
        private readonly List<SimpleListItemElementClass2Cols> _items;
        private readonly Activity _activity;

        public SimpleListItem2Adapter(Activity activity, IEnumerable<SimpleListItemElementClass2Cols> items)
        {
            // OrderBy is a stable sort, so records with equal names keep their input order; e.g.
            // names "b", "a", "b" with ids 1, 2, 3 are listed as 2, 1, 3.
            _items = items.OrderBy(s => s.name).ToList();
            _activity = activity;
        }

        /// <summary>
        /// Zwraca ID w gridzie
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            // The row id is just the position in the sorted list, not the record's id, so it
            // changes whenever rows shift.
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override SimpleListItemElementClass2Cols this[int index]
        {
            // Plain List indexing, so an index outside 0..Count-1 throws
            // ArgumentOutOfRangeException.
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            // The ListView asks for rows 0..Count-1 based on this value, read live from the list.
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
                view = _activity.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem2, null);

            // Both fields are reassigned on every call because a recycled view still shows
            // whatever row it last displayed.
            SimpleListItemElementClass2Cols tmpItem = _items[position];
            // Text1 and Text2 are the two TextViews of the platform's SimpleListItem2 layout; the
            // id goes in the top line and the name in the bottom one.
            TextView tvId = view.FindViewById<TextView>(Android.Resource.Id.Text1);
            tvId.Text = tmpItem.id;
            TextView tvName = view.FindViewById<TextView>(Android.Resource.Id.Text2);
            tvName.Text = tmpItem.name;
            return view;
        }
    }


    /// <summary>
    /// Klasa do wykorzystania ( Binding ) w liscie
    /// </summary>
    public class SimpleListItem1Adapter : BaseAdapter<SimpleListItemElementClass1Cols>
    {
        /// <summary>
        /// Sorted copy of the input, taken once in the constructor.
        /// </summary>
        private readonly List<SimpleListItemElementClass1Cols> _items;
        private readonly Activity _activity;

        public SimpleListItem1Adapter(Activity activity, IEnumerable<SimpleListItemElementClass1Cols> items)
        {
            // Sorted by name even though only the id is shown, so visible ids follow name order;
            // e.g. (id 7, name "a") is listed before (id 2, name "b").
            _items = items.OrderBy(s => s.name).ToList();
            _activity = activity;
        }

        /// <summary>
        /// Zwraca ID w gridzie
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override SimpleListItemElementClass1Cols this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
                view = _activity.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);

            // The single-line platform layout has only Text1, which receives the id.
            SimpleListItemElementClass1Cols tmpItem = _items[position];
            TextView tvId = view.FindViewById<TextView>(Android.Resource.Id.Text1);
            tvId.Text = tmpItem.id;
            // The tag value here is the string id, whereas the order-related adapters below store
            // the numeric id under the same key.
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }
    }
    /// <summary>
    /// Order record with a numeric id, start and end dates and a description; every value except
    /// the description is parsed from text.
    /// </summary>
    public class ElementListaZamowien
    {
        public string opis;
        public DateTime data_start;
        public DateTime data_end;
        public int id;

        /// <summary>
        /// Arguments come as id, start, end, description. Int32.Parse and DateTime.Parse throw on
        /// null or unparseable text, and DateTime.Parse reads the text using the current culture.
        /// </summary>
        public ElementListaZamowien(string _id, string _od, string _do, string _opis)
        {
            opis = _opis;
            id = Int32.Parse(_id);
            data_start = DateTime.Parse(_od);
            data_end = DateTime.Parse(_do);
        }
    }
    /// <summary>
    /// Inventory record built from an id, one date and a description; the inventory list adapter
    /// below takes ElementListaZamowien rows rather than this type.
    /// </summary>
    public class ElementListaInwentur
    {
        public string opis;
        public DateTime data_start;
        public DateTime data_end;
        public int id;

        /// <summary>
        /// Parses the id and start date the same way as ElementListaZamowien, so the same
        /// exceptions apply.
        /// </summary>
        public ElementListaInwentur(string _id, string _od, string _opis)
        {
            opis = _opis;
            id = Int32.Parse(_id);
            data_start = DateTime.Parse(_od);
        }

        
    }
    /// <summary>
    /// Order line record: product name, EAN text, an integer coli count, a decimal quantity and a
    /// numeric id.
    /// </summary>
    public class ElementListaPozycjiZamowienia
    {
        public string nazwa;
        public string ean;
        public int coli;
        public decimal ilosc;
        public int id;

        /// <summary>
        /// Decimal.Parse uses the current culture, so the quantity text must use its decimal
        /// separator; e.g. "2,5" under a culture with a comma separator gives 2.5. The EAN stays a
        /// string, which keeps leading zeros.
        /// </summary>
        public ElementListaPozycjiZamowienia(string _id, string _nazwa, string _ean, string _coli, string _ilosc)
        {
            nazwa = _nazwa;
            id = Int32.Parse(_id);
            coli = Int32.Parse(_coli); ;
            ean = _ean;
            ilosc = Decimal.Parse(_ilosc);
        }
    }
    /// <summary>
    /// Markdown record; unlike most records here it takes an already numeric id, so building it
    /// involves no parsing.
    /// </summary>
    public class ElementListaPrzecena
    {
        public int id;
        public string opis;


        public ElementListaPrzecena(int _id,string _opis)
        {
            id = _id;
            opis = _opis;
        }
    }
    /// <summary>
    /// Order line record for the detail adapter, which leaves the coli column blank.
    /// </summary>
    public class ElementListaPozycjiZamowieniaDetal
    {
        public string nazwa;
        public string ean;
        public int coli;
        public decimal ilosc;
        public int id;

        /// <summary>
        /// Takes no coli argument; id and quantity follow the same parsing rules as
        /// ElementListaPozycjiZamowienia.
        /// </summary>
        public ElementListaPozycjiZamowieniaDetal(string _id, string _nazwa, string _ean, string _ilosc)
        {
            nazwa = _nazwa;
            id = Int32.Parse(_id);
            ean = _ean;
            ilosc = Decimal.Parse(_ilosc);
        }
    }
    /// <summary>
    /// Search result record: name, brand, stock, price, numeric id and two flags that GetView turns
    /// into text colour and a border.
    /// </summary>
    public class ElementListaWyszukiwania
    {
        public string nazwa;
        public string marka;
        public decimal stan;
        public decimal cena;
        public int id;
        public bool wplanogramie;
        public bool wzamowieniu;

        /// <summary>
        /// The two flags arrive as bools, while stock and price are parsed from strings by
        /// Decimal.Parse, which throws FormatException on non-numeric text.
        /// </summary>
        public ElementListaWyszukiwania(string _id, string _nazwa, string _marka, string _stan, string _cena, bool _wplanogramie, bool _wzamowieniu)
        {
            nazwa = _nazwa;
            id = Int32.Parse(_id);
            stan = Decimal.Parse(_stan);
            marka = _marka;
            cena = Decimal.Parse(_cena);
            wplanogramie = _wplanogramie;
            wzamowieniu = _wzamowieniu;
        }
    }
    /// <summary>
    /// Klasa do wykorzystania ( Binding ) w liscie
    /// </summary>
    public class SimpleListItemAdapterListaZamowien : BaseAdapter<ElementListaZamowien>
    {
        /// <summary>
        /// Public and mutable; Count, the indexer and GetView read it live, so edits show once the
        /// ListView redraws, e.g. after NotifyDataSetChanged.
        /// </summary>
        public readonly List<ElementListaZamowien> _items;
        private readonly Activity _activity;

        public SimpleListItemAdapterListaZamowien(Activity activity, IEnumerable<ElementListaZamowien> items) {
            // Latest start date first, so an order that starts later is listed above one that
            // starts earlier.
            _items = items.OrderByDescending(s => s.data_start).ToList();
            _activity = activity;
        }
        /// <summary>
        /// Typed access to the record at a position, the same as the indexer.
        /// </summary>
        public ElementListaZamowien GetItem2(int position)
        {
            return _items[position];
        }
        /// <summary>
        /// Defers to the base implementation; the typed record is reached through GetItem2 or the
        /// indexer.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        /// <summary>
        /// Zwraca ID w gridzie
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ElementListaZamowien this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                // The model check runs only when a view is inflated, so a recycled view keeps the
                // layout it was created with and a change of Program.Model affects only new rows.
                if (Program.Model == "ET40")
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Zamówienie_40, null);
                else
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Zamówienie, null);
            }
            ElementListaZamowien tmpItem = _items[position];
            // Both layout variants are looked up by the same ids; FindViewById returns null for an
            // id a layout lacks, and setting Text on it would then throw.
            TextView tvId = view.FindViewById<TextView>(Resource.Id.id_zamowienia);
            tvId.Text = tmpItem.id.ToString();
            TextView tvOd = view.FindViewById<TextView>(Resource.Id.nazwa);
            // The yyyy-MM-dd pattern gives a four-digit year and zero-padded month and day joined
            // by hyphens.
            tvOd.Text = tmpItem.data_start.ToString("yyyy-MM-dd");
            TextView tvDo = view.FindViewById<TextView>(Resource.Id.co);
            tvDo.Text = tmpItem.data_end.ToString("yyyy-MM-dd");
            // The ilos slot holds the description in this list; these resource ids name layout
            // slots, not their contents.
            TextView tvOpis = view.FindViewById<TextView>(Resource.Id.ilos);
            tvOpis.Text = tmpItem.opis;
            // Tags the row with the numeric order id under the id_zamowienia key, so code holding
            // the row view can recover the order without using its position.
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }
        
    }

    /// <summary>
    /// Klasa do wykorzystania ( Binding ) w liscie
    /// </summary>
    public class SimpleListItemAdapterListaPozycjiZamowienia : BaseAdapter<ElementListaPozycjiZamowienia>
    {
        public readonly List<ElementListaPozycjiZamowienia> _items;
        private readonly Activity _activity;


        public SimpleListItemAdapterListaPozycjiZamowienia(Activity activity, IEnumerable<ElementListaPozycjiZamowienia> items)
        {
            // Highest id first; e.g. lines with ids 3, 10 and 7 are shown as 10, 7, 3.
            _items = items.OrderByDescending(s => s.id) .ToList();
            _activity = activity;
        }
        public ElementListaPozycjiZamowienia GetItem2(int position)
        {
            return _items[position];
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        /// <summary>
        /// Zwraca ID w gridzie
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ElementListaPozycjiZamowienia this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                // Same ET40 layout choice as the orders list, made only at inflation.
                if (Program.Model == "ET40")
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal40, null);
                else
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal, null);
                
            }
            ElementListaPozycjiZamowienia tmpItem = _items[position];
            TextView pozid = view.FindViewById<TextView>(Resource.Id.id_zamowienia);
            pozid.Text = tmpItem.id.ToString();
            TextView tvName = view.FindViewById<TextView>(Resource.Id.nazwa);
            tvName.Text = tmpItem.nazwa;
            TextView tvco = view.FindViewById<TextView>(Resource.Id.co);
            // The co slot shows the coli count, and ilos the quantity below.
            tvco.Text = tmpItem.coli.ToString();
            TextView tvi = view.FindViewById<TextView>(Resource.Id.ilos);
            // The 0.## format prints up to two decimals and drops trailing zeros: 12.50 shows as
            // 12.5, 3.000 as 3, and 2.456 rounds to 2.46.
            tvi.Text = tmpItem.ilosc.ToString("0.##");
            TextView tvean = view.FindViewById<TextView>(Resource.Id.ean);
            tvean.Text = tmpItem.ean;
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }
        
    }
    /// <summary>
    /// Klasa do wykorzystania ( Binding ) w liscie
    /// </summary>
    public class SimpleListItemAdapterListaPozycjiZamowieniaDetal : BaseAdapter<ElementListaPozycjiZamowieniaDetal>
    {
        public readonly List<ElementListaPozycjiZamowieniaDetal> _items;
        private readonly Activity _activity;


        public SimpleListItemAdapterListaPozycjiZamowieniaDetal(Activity activity, IEnumerable<ElementListaPozycjiZamowieniaDetal> items)
        {
            // Highest id first, as in the order line list.
            _items = items.OrderByDescending(s => s.id).ToList();
            _activity = activity;
        }
        public ElementListaPozycjiZamowieniaDetal GetItem2(int position)
        {
            return _items[position];
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        /// <summary>
        /// Zwraca ID w gridzie
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ElementListaPozycjiZamowieniaDetal this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                if (Program.Model == "ET40")
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal40, null);
                else
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal, null);
            }
            ElementListaPozycjiZamowieniaDetal tmpItem = _items[position];
            TextView pozid = view.FindViewById<TextView>(Resource.Id.id_zamowienia);
            pozid.Text = tmpItem.id.ToString();
            TextView tvName = view.FindViewById<TextView>(Resource.Id.nazwa);
            tvName.Text = tmpItem.nazwa;
            TextView tvco = view.FindViewById<TextView>(Resource.Id.co);
            // Set to empty on every call because a recycled view may still hold text from an
            // earlier row, and this record has no coli value to show.
            tvco.Text = "";
            TextView tvi = view.FindViewById<TextView>(Resource.Id.ilos);
            tvi.Text = tmpItem.ilosc.ToString("0.##");
            TextView tvean = view.FindViewById<TextView>(Resource.Id.ean);
            tvean.Text = tmpItem.ean;
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }
        
    }
    /// <summary>
    /// Lists inventories using ElementListaZamowien records, showing id, start date and description
    /// but no end date.
    /// </summary>
    public class SimpleListItemAdapterListaInwentur : BaseAdapter<ElementListaZamowien>
    {
        public readonly List<ElementListaZamowien> _items;
        private readonly Activity _activity;

        public SimpleListItemAdapterListaInwentur(Activity activity, IEnumerable<ElementListaZamowien> items)
        {
            // Latest start date first, as in the orders list.
            _items = items.OrderByDescending(s => s.data_start).ToList();
            _activity = activity;
        }
        public ElementListaZamowien GetItem2(int position)
        {
            return _items[position];
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        /// <summary>
        /// Zwraca ID w gridzie
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ElementListaZamowien this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                // Uses its own inventory row layouts rather than the order layouts.
                if (Program.Model == "ET40")
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_InwenturaTerminal40, null);
                else
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_InwenturaTerminal, null);
            } 
            ElementListaZamowien tmpItem = _items[position];
            TextView tvId = view.FindViewById<TextView>(Resource.Id.id_zamowienia);
            tvId.Text = tmpItem.id.ToString();
            TextView tvOd = view.FindViewById<TextView>(Resource.Id.nazwa);
            tvOd.Text = tmpItem.data_start.ToString("yyyy-MM-dd");
            // The description goes into the co slot of this layout.
            TextView tvOpis = view.FindViewById<TextView>(Resource.Id.co);
            tvOpis.Text = tmpItem.opis;
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }
        
    }
    /// <summary>
    /// Shows inventory lines with the order line record and layout, but moves the quantity into the
    /// co slot and hides ilos.
    /// </summary>
    public class SimpleListItemAdapterListaPozycjiInwentury : BaseAdapter<ElementListaPozycjiZamowienia>
    {
        public readonly List<ElementListaPozycjiZamowienia> _items;
        private readonly Activity _activity;


        public SimpleListItemAdapterListaPozycjiInwentury(Activity activity, IEnumerable<ElementListaPozycjiZamowienia> items)
        {
            // Highest id first.
            _items = items.OrderByDescending(s=>s.id).ToList();
            _activity = activity;
        }
        public ElementListaPozycjiZamowienia GetItem2(int position)
        {
            return _items[position];
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ElementListaPozycjiZamowienia this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                if (Program.Model == "ET40")
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal40, null);
                else
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal, null);
            } 
            ElementListaPozycjiZamowienia tmpItem = _items[position];
            TextView pozid = view.FindViewById<TextView>(Resource.Id.id_zamowienia);
            pozid.Text = tmpItem.id.ToString();
            TextView tvName = view.FindViewById<TextView>(Resource.Id.nazwa);
            tvName.Text = tmpItem.nazwa;
            TextView tvco = view.FindViewById<TextView>(Resource.Id.co);
            // Quantity goes into co with the 0.## format; e.g. 4.00 shows as 4.
            tvco.Text = tmpItem.ilosc.ToString("0.##");
            TextView tvi = view.FindViewById<TextView>(Resource.Id.ilos);
            tvi.Text = "";
            // Hidden and emptied on every call, so a recycled row in this list always keeps ilos
            // blank and invisible.
            tvi.Visibility = ViewStates.Invisible;
            TextView tvean = view.FindViewById<TextView>(Resource.Id.ean);
            tvean.Text = tmpItem.ean;
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }
    }
    /// <summary>
    /// Markdown list whose rows each carry a delete button; deleting updates both the data source
    /// through SqlFx and this adapter's own list.
    /// </summary>
    public class SimpleListItemAdapterListaPrzecen : BaseAdapter<ElementListaPrzecena>
    {
        public readonly List<ElementListaPrzecena> _items;
        private readonly Activity _activity;

        public SimpleListItemAdapterListaPrzecen(Activity activity, IEnumerable<ElementListaPrzecena> items)
        {
            // Highest id first.
            _items = items.OrderByDescending(s => s.id).ToList();
            _activity = activity;
        }
        public ElementListaPrzecena GetItem2(int position)
        {
            return _items[position];
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override ElementListaPrzecena this[int index]
        {
            get { return _items[index]; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                if (Program.Model == "ET40")
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_PrzecenaTerminal40, null);
                else
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_PrzecenaTerminal, null);
            } 

            ElementListaPrzecena tmpItem = _items[position];
            TextView idtv = view.FindViewById<TextView>(Resource.Id.id_zamowienia);
            idtv.Text = tmpItem.id.ToString();

            Button bt = view.FindViewById<Button>(Resource.Id.button_usun);
            // The button carries the record id as a string, which Bt_Click parses back; this Tag
            // is separate from the keyed row tag set below.
            bt.Tag = tmpItem.id.ToString();

            // Removing the handler before adding it keeps exactly one subscription on a recycled
            // button; without the removal each reuse would add another and one tap would run
            // Bt_Click several times.
            bt.Click -= Bt_Click;
            bt.Click += Bt_Click;


            // The description is written to the nazwa slot in this layout.
            TextView tvOpis = view.FindViewById<TextView>(Resource.Id.nazwa);
            tvOpis.Text = tmpItem.opis;
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }

        /// <summary>
        /// Runs on a delete tap: it asks a Yes/No question, and only after YES passes the id from
        /// the button tag to UsunPrzecene, then drops the matching record and refreshes the list.
        /// </summary>
        private void Bt_Click(object sender, EventArgs e)
        {
            Ecadencier.Klasy.MessageBox.DialogResult drez = (new Ecadencier.Klasy.MessageBox().ShowDialog(_activity, "Czy na pewno usunąć pozycję z przecen?",
                     "Ostrzeżenie", Ecadencier.Klasy.MessageBox.MessageBoxButtons.YesNo));
            // Any answer other than YES leaves both the data and the list untouched.
            if (drez != Ecadencier.Klasy.MessageBox.DialogResult.YES) return;
            // sender is the button wired in GetView, so its Tag holds the id string set there.
            Button bt = (Button)sender;
            (new SqlFx()).UsunPrzecene(Int32.Parse(bt.Tag.ToString()));

            // Find returns null when no record has that id, and List.Remove(null) then returns
            // false, leaving the list unchanged; with duplicate ids only the first match is
            // removed.
            ElementListaPrzecena izla = _items.Find(x => x.id == Int32.Parse(bt.Tag.ToString()));
            _items.Remove(izla);
            // Makes the ListView query Count and GetView again, so the deleted row disappears and
            // later rows move up by one position, which also changes their GetItemId values.
            NotifyDataSetChanged();
        }
    }
    /// <summary>
    /// Klasa do wykorzystania ( Binding ) w liscie
    /// </summary>
    public class SimpleListItemAdapterListaWyszukiwania : BaseAdapter<ElementListaWyszukiwania>
    {
        public readonly List<ElementListaWyszukiwania> _items;
        private readonly Activity _activity;


        public SimpleListItemAdapterListaWyszukiwania(Activity activity, IEnumerable<ElementListaWyszukiwania> items)
        {
            // Highest id first, regardless of name, stock or price.
            _items = items.OrderByDescending(s => s.id).ToList();
            _activity = activity;
        }
        public ElementListaWyszukiwania GetItem2(int position)
        {
            return _items[position];
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        /// <summary>
        /// Zwraca ID w gridzie
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Zwraca element listy wg indexu
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override ElementListaWyszukiwania this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Ile ok
        /// </summary>
        public override int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// ustawia wartości w polach wg wartości w danym indexie
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                if (Program.Model == "ET40")
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal40, null);
                else
                    view = _activity.LayoutInflater.Inflate(Resource.Layout.Lista_Element_Pozycja_ZamówieniaTerminal, null);
            } 
            ElementListaWyszukiwania tmpItem = _items[position];
            TextView pozid = view.FindViewById<TextView>(Resource.Id.id_zamowienia);
            pozid.Text = tmpItem.id.ToString();
            TextView tvName = view.FindViewById<TextView>(Resource.Id.nazwa);
            tvName.Text = tmpItem.nazwa;
            TextView tvco = view.FindViewById<TextView>(Resource.Id.co);
            // The co slot shows stock with up to two decimals.
            tvco.Text = tmpItem.stan.ToString("0.##");
            TextView tvi = view.FindViewById<TextView>(Resource.Id.ilos);
            // Price always gets two decimals: 5 becomes 5.00 and 3.456 becomes 3.46.
            tvi.Text = tmpItem.cena.ToString("0.00");
            TextView tvean = view.FindViewById<TextView>(Resource.Id.ean);
            // The ean slot shows the brand in this list.
            tvean.Text = tmpItem.marka;

            // Both branches set every colour because recycled views keep the colour of the row
            // they last showed; without the else branch a row outside any order could stay blue.
            if (tmpItem.wzamowieniu == true)
            {
                tvName.SetTextColor(Color.Blue);
                tvco.SetTextColor(Color.Blue);
                tvi.SetTextColor(Color.Blue);
                tvean.SetTextColor(Color.Blue);
            }
            else
            {
                tvName.SetTextColor(Color.Black);
                tvco.SetTextColor(Color.Black);
                tvi.SetTextColor(Color.Black);
                tvean.SetTextColor(Color.Black);
            }
            // Rows flagged wplanogramie get the green border drawable on the imagestock container.
            if (tmpItem.wplanogramie == true)
            {
                LinearLayout ll = view.FindViewById<LinearLayout>(Resource.Id.imagestock);
                ll.SetBackgroundResource(Resource.Drawable.bordergreen2px);
                
            }
            else
            {
                // Resource 0 clears the background, so a recycled row loses a border left from an
                // earlier row.
                view.FindViewById<LinearLayout>(Resource.Id.imagestock).SetBackgroundResource(0);
            }
            // Keyed row tag holding the numeric product id, as in the order lists.
            view.SetTag(Resource.Id.id_zamowienia, tmpItem.id);
            return view;
        }
        
    }

}
