// Stand-in for Android.App and Android.Content on the text-mode device: activities on the host's
// stack, intents and their extras, the application context, dialogs (AlertDialog, DatePickerDialog).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }

    public class Activity : Android.Content.Context
    {
        internal View Zawartosc;
        internal Activity Wywolujacy;
        internal int KodZadania = -1;
        internal Result KodWyniku = Result.Canceled;
        internal Intent DaneWyniku;
        public bool IsFinishing { get; internal set; }

        public Activity() { }
        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        public View CurrentFocus => StandIn.Host.Fokus;
        public Android.Content.Context ApplicationContext => Application.Context;
        /// <summary>
        /// In this stub, BaseContext is the activity itself. On Android, an activity's base context
        /// is a separate context object that the activity wraps.
        /// </summary>
        public Android.Content.Context BaseContext => this;
        public Application Application => (Application)Application.Context;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        // the host runs the life cycle through these
        internal void Cykl(string etap, Bundle b = null)
        {
            switch (etap)
            {
                case "create": OnCreate(b); break;
                case "start": OnStart(); break;
                case "restart": OnRestart(); break;
                case "resume": OnResume(); OnWindowFocusChanged(true); break;
                case "pause": OnPause(); break;
                case "stop": OnStop(); break;
                case "destroy": OnDestroy(); break;
            }
        }
        internal void Wynik(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void NowyZamiar(Intent intent) => OnNewIntent(intent);

        public void SetContentView(int layoutResID)
        {
            Zawartosc = StandIn.Host.Inflate(this, layoutResID);
            Window.Zawartosc = Zawartosc;
        }
        public void SetContentView(View view) { Zawartosc = view; Window.Zawartosc = view; }
        public View FindViewById(int id) => Zawartosc?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public void StartActivity(Intent intent) => StandIn.Host.Uruchom(this, intent, -1);
        public void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);
        public void StartActivityForResult(Intent intent, int requestCode) => StandIn.Host.Uruchom(this, intent, requestCode);
        public void SetResult(Result resultCode) { KodWyniku = resultCode; }
        public void SetResult(Result resultCode, Intent data) { KodWyniku = resultCode; DaneWyniku = data; }
        public void Finish() => StandIn.Host.Zakoncz(this);
        public void FinishAndRemoveTask() => StandIn.Host.ZakonczWszystkie();
        public void RunOnUiThread(Action action) => StandIn.Host.NaWatkuUI(action);
        /// <summary>
        /// This stub reports every permission as granted. On Android, the answer depends on what
        /// the user has actually granted.
        /// </summary>
        public Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;
        /// <summary>
        /// This stub does nothing: no prompt is shown and no result callback follows. Android asks
        /// the user and then reports the outcome to the activity.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) { }

        /// <summary>
        /// This stub registers nothing, and the receiver never gets a broadcast. For any filter
        /// other than battery-changed it returns null. For battery-changed, the intent it returns
        /// carries only "plugged", while Android's sticky battery intent also carries level, scale,
        /// status and more.
        /// </summary>
        public Intent RegisterReceiver(Android.Content.BroadcastReceiver receiver, Android.Content.IntentFilter filter)
        {
            if (filter.Akcja != Intent.ActionBatteryChanged) return null;
            var i = new Intent(Intent.ActionBatteryChanged);
            i.PutExtra("plugged", StandIn.Device.Plugged);
            return i;
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { IntentSender = new Android.Content.IntentSender(intent); }
        public Android.Content.IntentSender IntentSender { get; }
        /// <summary>
        /// This stub ignores requestCode and flags and always wraps a new intent. On Android, these
        /// take part in matching and updating an existing pending intent.
        /// </summary>
        public static PendingIntent GetActivity(Android.Content.Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }
    [Flags] public enum PendingIntentFlags { UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

    public class Dialog : Java.Lang.Object
    {
        internal View Zawartosc;
        public Dialog(Android.Content.Context context) { Context = context; }
        public Android.Content.Context Context { get; }
        public Window Window { get; } = new Window();
        public bool IsShowing { get; private set; }
        public virtual void Show() { IsShowing = true; StandIn.Host.Otworz(this); }
        public void Dismiss() { if (!IsShowing) return; IsShowing = false; StandIn.Host.Zamknij(this); }
        public void Cancel() => Dismiss();
        public View FindViewById(int id) => Zawartosc?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public void SetCancelable(bool flag) => Anulowalny = flag;
        internal bool Anulowalny = true;
    }

    public class AlertDialog : Dialog
    {
        internal string Tytul, Wiadomosc;
        internal View WlasnyTytul;
        internal readonly List<Tuple<Android.Content.DialogButtonType, string, EventHandler<Android.Content.DialogClickEventArgs>>> Przyciski =
            new List<Tuple<Android.Content.DialogButtonType, string, EventHandler<Android.Content.DialogClickEventArgs>>>();
        internal int Widok;
        internal View WidokGotowy;
        readonly Dictionary<int, Button> przyciskiWidoki = new Dictionary<int, Button>();

        AlertDialog(Android.Content.Context context) : base(context) { }

        public override void Show()
        {
            if (Zawartosc == null)
            {
                Zawartosc = WidokGotowy ?? (Widok != 0 ? StandIn.Host.Inflate(Context, Widok) : null);
                Window.Zawartosc = Zawartosc;
            }
            base.Show();
        }

        public Button GetButton(int whichButton)
        {
            if (!przyciskiWidoki.TryGetValue(whichButton, out var b))
            {
                var p = Przyciski.FirstOrDefault(x => (int)x.Item1 == whichButton);
                b = new Button(Context) { Text = p?.Item2 ?? "" };
                b.Click += (s, e) => Nacisnij(p);
                przyciskiWidoki[whichButton] = b;
            }
            return b;
        }

        internal bool Nacisnij(string tekst)
        {
            var p = Przyciski.FirstOrDefault(x => x.Item2 == tekst);
            if (p == null) return false;
            if (przyciskiWidoki.TryGetValue((int)p.Item1, out var b)) b.PerformClick();
            else Nacisnij(p);
            return true;
        }
        void Nacisnij(Tuple<Android.Content.DialogButtonType, string, EventHandler<Android.Content.DialogClickEventArgs>> p)
        {
            // Android closes the dialog when one of its buttons is pressed
            Dismiss();
            p?.Item3?.Invoke(this, new Android.Content.DialogClickEventArgs((int)p.Item1));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog d;
            public Builder(Android.Content.Context context) { d = new AlertDialog(context); Context = context; }
            public Android.Content.Context Context { get; }
            public Builder SetTitle(string title) { d.Tytul = title; return this; }
            public Builder SetMessage(string message) { d.Wiadomosc = message; return this; }
            public Builder SetCancelable(bool cancelable) { d.Anulowalny = cancelable; return this; }
            public Builder SetView(int layoutResId) { d.Widok = layoutResId; return this; }
            public Builder SetView(View view) { d.WidokGotowy = view; return this; }
            public Builder SetCustomTitle(View customTitleView) { d.WlasnyTytul = customTitleView; return this; }
            public Builder SetPositiveButton(string text, EventHandler<Android.Content.DialogClickEventArgs> handler) => Przycisk(Android.Content.DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<Android.Content.DialogClickEventArgs> handler) => Przycisk(Android.Content.DialogButtonType.Negative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<Android.Content.DialogClickEventArgs> handler) => Przycisk(Android.Content.DialogButtonType.Neutral, text, handler);
            Builder Przycisk(Android.Content.DialogButtonType typ, string text, EventHandler<Android.Content.DialogClickEventArgs> handler)
            {
                d.Przyciski.RemoveAll(p => p.Item1 == typ);
                d.Przyciski.Add(Tuple.Create(typ, text, handler));
                return this;
            }
            // each Create gives a new dialog with the builder's settings, as on Android
            public AlertDialog Create()
            {
                var n = new AlertDialog(Context) { Tytul = d.Tytul, Wiadomosc = d.Wiadomosc, WlasnyTytul = d.WlasnyTytul, Widok = d.Widok, WidokGotowy = d.WidokGotowy, Anulowalny = d.Anulowalny };
                n.Przyciski.AddRange(d.Przyciski);
                return n;
            }
            public AlertDialog Show() { var n = Create(); n.Show(); return n; }
        }
    }

    public class DatePickerDialog : Dialog
    {
        public DatePickerDialog(Android.Content.Context context) : base(context) { DatePicker = new DatePicker(context); }
        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet;
        internal void Ustaw(DateTime data)
        {
            DatePicker.DateTime = data;
            Dismiss();
            DateSet?.Invoke(this, new DateSetEventArgs(data));
        }
        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";

        public virtual object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case ClipboardService: return new ClipboardManager();
                case ConnectivityService: return new Android.Net.ConnectivityManager();
            }
            // In this stub, only the input-method, clipboard and connectivity names return a
            // service. Every other name gives null, including services that Android does provide.
            return null;
        }
        public virtual Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();
        public virtual ContentResolver ContentResolver => new ContentResolver();
        public string PackageName => StandIn.Host.Pakiet;
        public Android.Content.PM.ApplicationInfo ApplicationInfo => new Android.Content.PM.ApplicationInfo { PackageName = StandIn.Host.Pakiet };
        public Res.AssetManager Assets { get; } = new Res.AssetManager();
        public Res.Resources Resources { get; } = new Res.Resources();
        /// <summary>
        /// This stub ignores the id and returns a new empty drawable. Android loads the drawable
        /// resource and throws for an unknown id.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable();
        public string GetString(int resId) => StandIn.Host.Tekst(resId);
    }

    public class BroadcastReceiver : Java.Lang.Object { }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly string Akcja;
        public IntentFilter(string action) { Akcja = action; }
    }

    public class IntentSender : Java.Lang.Object
    {
        internal readonly Intent Zamiar;
        internal IntentSender(Intent intent) { Zamiar = intent; }
        /// <summary>Starts the intent with the extras of fillIn added, as IntentSender.sendIntent does.</summary>
        internal void Wyslij(Intent fillIn)
        {
            var i = new Intent { Cel = Zamiar.Cel, Action = Zamiar.Action, Data = Zamiar.Data };
            if (Zamiar.Extras != null) i.PutExtras(Zamiar.Extras);
            if (fillIn.Extras != null) i.PutExtras(fillIn.Extras);
            StandIn.Host.Uruchom(null, i, -1);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        internal Type Cel;
        Android.OS.Bundle extras;
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Cel = type; }
        public Intent(Context packageContext, Java.Lang.Class cls) { Cel = cls.Type; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Android.OS.Bundle Extras => extras;
        Android.OS.Bundle E => extras ?? (extras = new Android.OS.Bundle());

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { E.PutDouble(name, value); return this; }
        public Intent PutExtras(Android.OS.Bundle b) { E.PutAll(b); return this; }
        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => extras == null ? defaultValue : extras.GetDouble(name, defaultValue);
    }

    public class ClipboardManager : Java.Lang.Object
    {
        static string tekst;
        public string Text
        {
            get => tekst;
            // Setting the text in this stub also writes a "clipboard:" line to the screen, and the
            // value is kept in one static field shared by all instances.
            set { tekst = value; StandIn.Screen.Line("clipboard: " + value); }
        }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(StandIn.Host.Katalog, "Assets", fileName));
        public string[] List(string path) =>
            Directory.GetFileSystemEntries(Path.Combine(StandIn.Host.Katalog, "Assets", path)).Select(Path.GetFileName).ToArray();
    }

    public class Resources : Java.Lang.Object
    {
        public string GetString(int id) => StandIn.Host.Tekst(id);
    }
}
