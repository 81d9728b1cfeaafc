// Stand-in for Android.Widget on the text-mode device: the widgets that layouts hold, adapters,
// toasts and popups. Each widget says on the text screen what a person would see of it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View
    {
        string tekst = "";
        public TextView(Context context) : base(context) { }
        public string Text
        {
            get => tekst;
            set
            {
                var stary = tekst;
                if (stary != (value ?? "")) Watek();
                tekst = value ?? "";
                // Fires only when the text differs, whereas Android's setText notifies its
                // listeners even when the new text equals the old.
                if (stary != tekst) TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(tekst, 0, stary.Length, tekst.Length));
            }
        }
        public string Hint { get; set; }
        public Android.Text.InputTypes InputType { get; set; } = Android.Text.InputTypes.ClassText;
        public GravityFlags Gravity { get; set; }
        public Android.Graphics.PaintFlags PaintFlags { get; set; }
        internal int? KolorTekstu;
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        /// <summary>
        /// The buffer type is ignored in this stub.
        /// </summary>
        public void SetText(string text, BufferType type) => Text = text;
        public void SetTextColor(Android.Graphics.Color color) { Watek(); KolorTekstu = color.ToArgb(); }
        /// <summary>
        /// Text size is dropped here, where Android applies it to the view.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) { }

        internal bool PodajAkcje(Android.Views.InputMethods.ImeAction akcja)
        {
            var e = new EditorActionEventArgs(false, akcja, null);
            EditorAction?.Invoke(this, e);
            return EditorAction != null;
        }

        internal override string Opis()
        {
            var s = "\"" + (InputType.HasFlag(Android.Text.InputTypes.TextVariationPassword) ? new string('*', Text.Length) : Text).Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\\n") + "\"";
            if (KolorTekstu.HasValue) s += " color=#" + ((uint)KolorTekstu.Value).ToString("x8");
            if (KolorTla.HasValue) s += " bg=#" + ((uint)KolorTla.Value).ToString("x8");
            if (PaintFlags.HasFlag(Android.Graphics.PaintFlags.StrikeThruText)) s += " struck";
            return s;
        }

        public sealed class BufferType : Java.Lang.Object { }
        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public bool ShowSoftInputOnFocus { get; set; } = true;
        /// <summary>
        /// Both selection methods do nothing in this stub, while Android selects the text or moves
        /// the cursor.
        /// </summary>
        public void SelectAll() { }
        public void SetSelection(int index) { }
    }
    public class AutoCompleteTextView : EditText { public AutoCompleteTextView(Context context) : base(context) { } }

    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        internal int Obraz;
        public void SetImageResource(int resId) => Obraz = resId;
        internal override string Opis() => Obraz != 0 ? "image=" + StandIn.Host.ResourceName(Obraz) : "";
    }
    public class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } }

    public class CompoundButton : Button
    {
        bool zaznaczony;
        public CompoundButton(Context context) : base(context) { }
        public bool Checked
        {
            get => zaznaczony;
            set
            {
                if (zaznaczony == value) return;
                Watek();
                zaznaczony = value;
                if (value && this is RadioButton && Parent is RadioGroup g) g.Zaznaczono(this);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public override bool PerformClick()
        {
            Checked = this is RadioButton || !Checked;
            return base.PerformClick();
        }
        internal override string Opis() => (Checked ? "[x] " : "[ ] ") + base.Opis();

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }
    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }
    public class RadioButton : CompoundButton { public RadioButton(Context context) : base(context) { } }
    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }
        public bool Checked { get; set; }
        /// <summary>
        /// Android's CheckedTextView does not toggle itself when clicked, but this stub flips
        /// Checked on every click.
        /// </summary>
        public override bool PerformClick() { Checked = !Checked; return base.PerformClick(); }
        internal override string Opis() => (Checked ? "[x] " : "[ ] ") + base.Opis();
    }

    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public int CheckedRadioButtonId => Widoki.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        internal void Zaznaczono(CompoundButton b)
        {
            foreach (var r in Widoki.OfType<RadioButton>().Where(r => r != b)) r.Checked = false;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(b.Id));
        }
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public class DatePicker : LinearLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DateTime DateTime { get; internal set; } = DateTime.Today;
        public int Year => DateTime.Year;
        public int Month => DateTime.Month - 1;
        /// <summary>
        /// The listener is ignored in this stub, so date changes are never reported to it, unlike
        /// Android.
        /// </summary>
        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener listener) => DateTime = new DateTime(year, monthOfYear + 1, dayOfMonth);
        public interface IOnDateChangedListener { }
    }

    // ---------- adapters ----------

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Zmiana;
        public BaseAdapter() { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => Zmiana?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Box(this[position]);
    }

    public class ArrayAdapter : BaseAdapter
    {
        protected readonly Context context;
        protected readonly int zasob;
        protected int zasobListy;
        internal readonly List<object> Elementy;
        public ArrayAdapter(Context context, int resource, System.Collections.IEnumerable objects)
        {
            this.context = context; zasob = resource; zasobListy = resource;
            Elementy = objects?.Cast<object>().ToList() ?? new List<object>();
        }
        public void SetDropDownViewResource(int resource) => zasobListy = resource;
        public override int Count => Elementy.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Box(Elementy[position]);
        public override long GetItemId(int position) => position;
        /// <summary>
        /// Always inflates a new view and ignores convertView, where Android reuses it. A resource
        /// that is not a TextView falls back to its child with id Text1, whereas Android's
        /// ArrayAdapter, given no field id, throws.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var v = StandIn.Host.Inflate(context, zasob);
            var t = v as TextView ?? v.FindViewById<TextView>(Android.Resource.Id.Text1);
            t.Text = Convert.ToString(Elementy[position]);
            return v;
        }
        public void Clear() { Elementy.Clear(); NotifyDataSetChanged(); }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId, new List<T>()) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects) { }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }
        public int GetPosition(T item) => Elementy.IndexOf(item);
        public void Add(T item) { Elementy.Add(item); NotifyDataSetChanged(); }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal void KliknijPozycje(int position)
        {
            if (position < 0 || position >= GetAdapter().Count) throw new StandIn.BladPolecenia("no row " + position);
            Przewin(position);
            var row = Wiersz(position);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, GetAdapter().GetItemId(position)));
        }
        internal void WybranoPozycje(int position)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, Wiersz(position), position, position));
        }
        internal abstract IAdapter GetAdapter();
        /// <summary>The position of the first row shown (a list scrolled down shows its rows from there).</summary>
        internal int Pierwsza;
        internal virtual void Przewin(int position) { }
        // a list's shown row (as a device passes it), else a new one from the adapter
        internal View Wiersz(int position) => GetChildAt(position - Pierwsza) ?? GetAdapter().GetView(position, null, this);

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }
    }

    public class ListView : AdapterView
    {
        /// <summary>The rows that fit on the screen: the list shows only these, as on a device, and scrolls to a row that is tapped.</summary>
        internal const int Miejsce = 8;
        IListAdapter adapter;
        public ListView(Context context) : base(context) { }
        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                Watek();
                adapter = value;
                Pierwsza = 0;
                Widoki.Clear();
                if (adapter is BaseAdapter b) b.Zmiana += () => Przerysuj(Pierwsza);
                Przerysuj(0);
            }
        }
        internal override IAdapter GetAdapter() => adapter;
        /// <summary>
        /// Does nothing in this stub, while Android scrolls the list to that row.
        /// </summary>
        public void SetSelection(int position) { }
        internal override void Przewin(int position)
        {
            if (position < Pierwsza) Przerysuj(position);
            else if (position >= Pierwsza + Miejsce) Przerysuj(position - Miejsce + 1);
        }
        // the shown rows are the adapter's views, bound again when the data changes or the list scrolls: a row still shown
        // keeps its view, the views of rows gone off the screen are handed back (convertView) for the rows that come on
        // (they aren't searched by id from the activity)
        void Przerysuj(int pierwsza)
        {
            var stare = Widoki.Select((v, i) => new { Pozycja = Pierwsza + i, Widok = v }).ToList();
            Widoki.Clear();
            if (adapter == null) return;
            Pierwsza = Math.Max(0, Math.Min(pierwsza, adapter.Count - Miejsce));
            int koniec = Math.Min(adapter.Count, Pierwsza + Miejsce);
            var wolne = new Queue<View>(stare.Where(s => s.Pozycja < Pierwsza || s.Pozycja >= koniec).Select(s => s.Widok));
            for (int i = Pierwsza; i < koniec; i++)
                Widoki.Add(adapter.GetView(i, stare.FirstOrDefault(s => s.Pozycja == i)?.Widok ?? (wolne.Count > 0 ? wolne.Dequeue() : null), this));
        }
        internal override View Szukaj(int id) => Id == id ? this : null;
        internal override string Opis() => (adapter?.Count ?? 0) + " rows";
    }

    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;
        int wybrana = -1;
        public Spinner(Context context) : base(context) { }
        public ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                wybrana = -1;
                if (adapter != null && adapter.Count > 0) SetSelection(0);
            }
        }
        internal override IAdapter GetAdapter() => adapter;
        public int SelectedItemPosition => wybrana;
        public Java.Lang.Object SelectedItem => wybrana >= 0 && adapter != null && wybrana < adapter.Count ? adapter.GetItem(wybrana) : null;
        public void SetSelection(int position)
        {
            if (position == wybrana) return;
            wybrana = position;
            // Android reports the selection on its next layout pass, not at once
            StandIn.Host.NaWatkuUI(() => WybranoPozycje(position));
        }
        public void SetSelection(int position, bool animate) => SetSelection(position);
        internal override View Szukaj(int id) => Id == id ? this : null;
        internal override string Opis() => "\"" + (SelectedItem?.ToString() ?? "") + "\" (" + (adapter?.Count ?? 0) + " items)";
    }

    public class Toast : Java.Lang.Object
    {
        readonly string tekst;
        Toast(string text) { tekst = text; }
        /// <summary>
        /// The duration is ignored, and Show writes the text to the screen at once instead of
        /// showing it for a time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(StandIn.Host.Tekst(resId));
        public void Show() => StandIn.Screen.Line("toast: " + tekst);
    }

    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;
        readonly Menu menu = new Menu();
        // the helper that shows the menu on Android; the app reaches it by Java reflection to force icons
        readonly MenuPopupHelper mPopup = new MenuPopupHelper();
        /// <summary>
        /// The anchor and gravity are ignored in this stub, unlike Android, which places the menu
        /// by them.
        /// </summary>
        public PopupMenu(Context context, View anchor) { this.context = context; }
        public PopupMenu(Context context, View anchor, GravityFlags gravity) : this(context, anchor) { }
        public IMenu Menu => menu;
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, menu);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void Show() => StandIn.Host.Otworz(this);
        public void Dismiss() => StandIn.Host.Zamknij(this);

        internal IEnumerable<string> Tytuly => menu.Pozycje.Where(p => p.Widoczna).Select(p => p.Aktywna ? p.Tytul : p.Tytul + " (disabled)");
        internal bool Wybierz(string tytul)
        {
            var p = menu.Pozycje.FirstOrDefault(x => x.Widoczna && x.Aktywna && x.Tytul == tytul);
            if (p == null) return false;
            Dismiss();
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, p));
            return true;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
        class MenuPopupHelper : Java.Lang.Object
        {
            public void SetForceShowIcon(bool forceShow) { }
        }
    }

    public class PopupWindow : Java.Lang.Object
    {
        public PopupWindow() { }
        public PopupWindow(View contentView, int width, int height) { ContentView = contentView; Width = width; Height = height; }
        public View ContentView { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public bool Touchable { get; set; }
        public bool OutsideTouchable { get; set; }
        public bool TouchModal { get; set; }
        public bool IsShowing { get; private set; }
        public event EventHandler DismissEvent;
        /// <summary>
        /// The background is ignored here.
        /// </summary>
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable background) { }
        /// <summary>
        /// Parent, gravity and offsets are ignored, and the stub only marks the window shown and
        /// hands it to the host.
        /// </summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y) { IsShowing = true; StandIn.Host.Otworz(this); }
        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            StandIn.Host.Zamknij(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ExpandableListView : ListView { public ExpandableListView(Context context) : base(context) { } }
}
