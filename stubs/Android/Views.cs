// Stand-in for Android.Views on the text-mode device: the view tree that layouts inflate into,
// its events (click, keys), menus, the window and the soft keyboard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode
    {
        Unknown = 0, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, Tab = 61, Space = 62, Enter = 66, Del = 67, Escape = 111,
        F1 = 131, F2 = 132, F3 = 133, F4 = 134, F5 = 135, F6 = 136, F7 = 137, F8 = 138, F9 = 139, F10 = 140, F11 = 141, F12 = 142, Button1 = 188
    }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }
    public class MotionEvent : Java.Lang.Object { }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Always reports 480 by 800 in this stub, whereas Android gives the size of the real
        /// display.
        /// </summary>
        public void GetSize(Android.Graphics.Point size) { size.X = 480; size.Y = 800; }
    }

    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { Context = context; }
        public Android.Content.Context Context { get; internal set; }
        public int Id { get; set; } = -1;
        public ViewGroup Parent { get; internal set; }
        ViewStates widocznosc;
        bool aktywny = true;
        public ViewStates Visibility { get => widocznosc; set { if (widocznosc != value) Watek(); widocznosc = value; } }
        public virtual bool Enabled { get => aktywny; set { if (aktywny != value) Watek(); aktywny = value; } }
        public bool Clickable { get; set; } = true;
        public bool Focusable { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        internal int? KolorTla;
        internal readonly Dictionary<int, Java.Lang.Object> Tagi = new Dictionary<int, Java.Lang.Object>();

        public event EventHandler Click;
        public event EventHandler<KeyEventArgs> KeyPress;

        public Display Display => new Display();
        /// <summary>
        /// Always null in this stub, while on Android a view attached to a window returns that
        /// window's token.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public void SetTag(int key, Java.Lang.Object tag) => Tagi[key] = tag;
        public Java.Lang.Object GetTag(int key) => Tagi.TryGetValue(key, out var t) ? t : null;
        internal int TloZasob;
        public void SetBackgroundColor(Android.Graphics.Color color) { Watek(); KolorTla = color.ToArgb(); TloZasob = 0; }
        public void SetBackgroundResource(int resid) { Watek(); TloZasob = resid; KolorTla = null; }
        /// <summary>
        /// Takes the focus and returns true even for a view that is not focusable, hidden or
        /// disabled, where Android would return false.
        /// </summary>
        public bool RequestFocus() { StandIn.Host.Fokus = this; return true; }
        public void ClearFocus() { if (StandIn.Host.Fokus == this) StandIn.Host.Fokus = null; }
        /// <summary>
        /// Padding is dropped in this stub, unlike Android, which stores it for layout.
        /// </summary>
        public void SetPadding(int l, int t, int r, int b) { }
        public void Invalidate() { }
        public void SetEnabled(bool enabled) => Enabled = enabled;

        // as on Android, the views are changed on the UI thread only (CalledFromWrongThreadException)
        internal static void Watek()
        {
            if (Android.OS.Looper.MainLooper != null && !Android.OS.Looper.NaGlownymWatku)
                throw new Java.Lang.RuntimeException("Only the original thread that created a view hierarchy can touch its views.");
        }

        public View FindViewById(int id) => Szukaj(id);
        public T FindViewById<T>(int id) where T : View => (T)Szukaj(id);
        internal virtual View Szukaj(int id) => Id == id ? this : null;
        internal virtual IEnumerable<View> Dzieci => Enumerable.Empty<View>();

        /// <summary>What the screen shows of this view (its text, state), after the id and type.</summary>
        internal virtual string Opis() => "";

        public virtual bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return true; }
        internal bool PodajKlawisz(Keycode code, KeyEventActions action)
        {
            var e = new KeyEventArgs(false, code, new KeyEvent(action, code));
            KeyPress?.Invoke(this, e);
            return KeyPress != null && e.Handled;
        }

        public interface IOnClickListener { void OnClick(View v); }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Widoki = new List<View>();
        public ViewGroup(Android.Content.Context context) : base(context) { }
        /// <summary>
        /// Android throws when the child already has a parent, but this stub adds it anyway and
        /// points its Parent at this group.
        /// </summary>
        public void AddView(View v) { Widoki.Add(v); v.Parent = this; }
        public View GetChildAt(int i) => i >= 0 && i < Widoki.Count ? Widoki[i] : null;
        internal override IEnumerable<View> Dzieci => Widoki;
        internal override View Szukaj(int id) => Id == id ? this : Widoki.Select(w => w.Szukaj(id)).FirstOrDefault(w => w != null);
    }

    public class Window : Java.Lang.Object
    {
        internal View Zawartosc;
        public View DecorView => Zawartosc ?? new View(null);
        // the state applies when the window next gets the focus, after what is already queued
        public void SetSoftInputMode(SoftInput mode) => new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
        {
            if (mode == SoftInput.StateVisible || mode == SoftInput.StateAlwaysVisible) StandIn.Host.Klawiatura(true);
            if (mode == SoftInput.StateHidden || mode == SoftInput.StateAlwaysHidden) StandIn.Host.Klawiatura(false);
        });
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Android.Content.Context context;
        internal LayoutInflater(Android.Content.Context context) { this.context = context; }
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        /// <summary>
        /// Returns the inflated view even when it is attached, whereas Android returns root in that
        /// case.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var v = StandIn.Host.Inflate(context, resource);
            if (root != null && attachToRoot) root.AddView(v);
            return v;
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
    }
    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
    }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Tytul;
        public bool Widoczna = true, Aktywna = true;
        public IMenuItem SetTitle(string title) { Tytul = title; return this; }
        public IMenuItem SetVisible(bool visible) { Widoczna = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { Aktywna = enabled; return this; }
        public override string ToString() => Tytul;
    }

    internal class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Pozycje = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Pozycje.FirstOrDefault(p => p.ItemId == id);
        public IMenuItem GetItem(int index) => Pozycje[index];
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu) => StandIn.Host.InflateMenu(menuRes, (Menu)menu);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => StandIn.Host.Klawiatura(!StandIn.Host.KlawiaturaWidoczna);
        /// <summary>
        /// Ignores the token and flags and always hides the keyboard, while Android acts only when
        /// the token belongs to the window holding the input.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { StandIn.Host.Klawiatura(false); return true; }
    }
}
