// Stand-in for the Android host on the text-mode device: it starts the launcher activity, keeps the
// activity stack, inflates layouts and menus from the app's resources, reads the commands a person
// types (or a test gives), dispatches them on the main looper and prints the screen after each one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    /// <summary>A command that can't be carried out (no such view, no dialog open...): the screen says so.</summary>
    class BladPolecenia : Exception { public BladPolecenia(string m) : base(m) { } }

    public static class Host
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static Assembly aplikacja;
        static Type zasoby;
        static readonly List<Activity> stos = new List<Activity>();
        static readonly List<object> okna = new List<object>();
        static Handler glowny;
        static readonly SemaphoreSlim gotowy = new SemaphoreSlim(0);
        static bool oczekuje = true, ponow;

        /// <summary>The folder of the app's files: Resources/, Assets/, AndroidManifest.xml.</summary>
        public static string Katalog { get; private set; }
        public static string Pakiet { get; private set; } = "";
        public static View Fokus;
        public static bool KlawiaturaWidoczna { get; private set; }
        public static Activity Biezaca => stos.LastOrDefault();

        /// <summary>Runs the app whose launcher activity is in the given assembly, with commands from input, until it ends.</summary>
        public static void Run(Assembly app, TextReader input)
        {
            // Fixes the culture to Polish for the UI thread and for new threads, whatever the
            // machine's locale. Android instead takes the locale from the device's settings.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("pl-PL");
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("pl-PL");
            AppDomain.CurrentDomain.UnhandledException += (s, e) => Awaria(e.ExceptionObject as Exception);
            aplikacja = app;
            zasoby = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            Katalog = Path.GetDirectoryName(app.Location);
            Device.ManifestPath = Path.Combine(Katalog, "AndroidManifest.xml");
            Pakiet = (string)XDocument.Load(Device.ManifestPath).Root.Attribute("package");

            // the app's own folders exist on a device from its installation on
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
            Looper.PrepareMainLooper();
            glowny = new Handler(Looper.MainLooper);
            Looper.MyQueue().Bezczynny = Bezczynny;
            // as on Xamarin.Android, the UI thread's SynchronizationContext (WebClient's events...) posts to the main looper
            SynchronizationContext.SetSynchronizationContext(new KontekstGlowny());
            UpdateServer.Start();
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Uruchom(null, new Intent(Application.Context, launcher), -1);
            new Thread(() => Czytaj(input)) { IsBackground = true }.Start();
            try { Looper.Loop(); }
            catch (Exception e) { Awaria(e); }
        }

        static void Awaria(Exception e)
        {
            Screen.Line("crash: " + e);
            Zakoncz(1);
        }

        // as a person does, each command waits for what it needs: the app's background work to end, then (5 s at
        // most) the view it names, the open dialog or menu, a pending scanner read; only then it says error.
        // The screen is printed once the command and the background work it started have ended.
        static void Czytaj(TextReader input)
        {
            string linia;
            gotowy.Wait();
            Pokaz();
            while ((linia = input.ReadLine()) != null)
            {
                linia = linia.Trim();
                if (linia == "" || linia.StartsWith("#")) continue;
                var slowa = linia.Split(' ');
                if (slowa[0] == "wait" && slowa.Length > 1) Thread.Sleep(int.Parse(slowa[1]));
                var l = linia;
                var koniec = DateTime.UtcNow.AddSeconds(5);
                do
                {
                    if (ponow) { Thread.Sleep(50); Spokoj(); }
                    bool ostatnia = DateTime.UtcNow > koniec;
                    glowny.Post(() => Wykonaj(l, ostatnia));
                    gotowy.Wait();
                } while (ponow);
                Pokaz();
            }
            Zakoncz(0);
        }

        static void Pokaz()
        {
            Spokoj();
            var wydrukowany = new ManualResetEventSlim();
            glowny.Post(() => { DrukujEkran(); wydrukowany.Set(); });
            wydrukowany.Wait();
        }

        // the app's background work (tasks on the thread pool, its own threads: prints, imports, downloads, the screens they open) has
        // ended and the main queue has run what it posted; a minute at most
        static void Spokoj()
        {
            var koniec = DateTime.UtcNow.AddMinutes(1);
            while (DateTime.UtcNow < koniec)
            {
                while (Zajete() && DateTime.UtcNow < koniec) Thread.Sleep(20);
                var przebiegla = new ManualResetEventSlim();
                glowny.Post(przebiegla.Set);
                przebiegla.Wait(TimeSpan.FromMinutes(1));
                Thread.Sleep(50);
                if (!Zajete()) return;
            }
        }

        static bool Zajete()
        {
            ThreadPool.GetAvailableThreads(out var wolne, out _);
            ThreadPool.GetMaxThreads(out var wszystkie, out _);
            return wolne < wszystkie || Java.Lang.Thread.Dzialaja;
        }

        // the main queue ran dry: the command has done its part on the UI thread
        static void Bezczynny()
        {
            if (!oczekuje) return;
            oczekuje = false;
            gotowy.Release();
        }

        class KontekstGlowny : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => glowny.Post(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        public static void NaWatkuUI(Action action)
        {
            if (Looper.NaGlownymWatku) action();
            else glowny.Post(action);
        }

        /// <summary>Ends the program (the process), as Android does when the app's process dies.</summary>
        public static void Zakoncz(int kod)
        {
            Screen.Line("program ended");
            Screen.Output.Flush();
            System.Environment.Exit(kod);
        }

        // ---------- activities ----------

        public static void Uruchom(Activity wywolujacy, Intent intent, int kodZadania)
        {
            if (intent.Cel == null)
            {
                Screen.Line("intent: " + intent.Action + " " + intent.Data);
                return;
            }
            glowny.Post(() =>
            {
                // singleInstance: the instance on top gets the intent through OnNewIntent
                if (Biezaca?.GetType() == intent.Cel && intent.Cel.GetCustomAttribute<ActivityAttribute>()?.LaunchMode > Android.Content.PM.LaunchMode.Multiple)
                {
                    Biezaca.Cykl("pause");
                    Biezaca.NowyZamiar(intent);
                    Biezaca.Cykl("resume");
                    return;
                }
                // When the target activity is not on top, a new instance is always created, even
                // for singleTask or singleInstance. On Android those modes bring the existing
                // instance forward and call OnNewIntent instead.
                var a = (Activity)Activator.CreateInstance(intent.Cel);
                a.Intent = intent;
                a.Wywolujacy = wywolujacy;
                a.KodZadania = kodZadania;
                var poprzednia = Biezaca;
                poprzednia?.Cykl("pause");
                stos.Add(a);
                a.Cykl("create");
                if (!a.IsFinishing) { a.Cykl("start"); a.Cykl("resume"); }
                poprzednia?.Cykl("stop");
            });
        }

        public static void Zakoncz(Activity a)
        {
            a.IsFinishing = true;
            glowny.Post(() =>
            {
                if (!stos.Contains(a)) return;
                bool naWierzchu = a == Biezaca;
                stos.Remove(a);
                if (naWierzchu) a.Cykl("pause");
                var nowa = Biezaca;
                if (naWierzchu && nowa != null)
                {
                    if (a.KodZadania >= 0 && a.Wywolujacy == nowa) nowa.Wynik(a.KodZadania, a.KodWyniku, a.DaneWyniku);
                    nowa.Cykl("restart");
                    nowa.Cykl("start");
                    nowa.Cykl("resume");
                }
                a.Cykl("stop");
                a.Cykl("destroy");
                // The process ends as soon as the activity stack is empty. On Android the process
                // can stay alive after its last activity finishes.
                if (stos.Count == 0) Zakoncz(0);
            });
        }

        public static void ZakonczWszystkie()
        {
            foreach (var a in stos.ToList()) Zakoncz(a);
        }

        // ---------- dialogs, popups ----------

        public static void Otworz(object okno) { okna.Remove(okno); okna.Add(okno); }
        public static void Zamknij(object okno) => okna.Remove(okno);

        public static void Klawiatura(bool widoczna)
        {
            if (widoczna == KlawiaturaWidoczna) return;
            KlawiaturaWidoczna = widoczna;
            Screen.Line("keyboard: " + (widoczna ? "shown" : "hidden"));
        }

        // ---------- resources ----------

        static string Nazwa(string typ, int id) =>
            zasoby.GetNestedType(typ)?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;

        static int Identyfikator(string typ, string nazwa)
        {
            var f = zasoby.GetNestedType(typ)?.GetField(nazwa);
            return f == null ? 0 : (int)f.GetRawConstantValue();
        }

        /// <summary>"raw/beep" for the raw resource beep, and so on for any resource id of the app.</summary>
        public static string ResourceName(int id)
        {
            foreach (var typ in zasoby.GetNestedTypes())
            {
                var n = Nazwa(typ.Name, id);
                if (n != null) return typ.Name.ToLower() + "/" + n;
            }
            return id.ToString();
        }

        static XElement Wartosc(string plik, string element, string nazwa) =>
            File.Exists(Path.Combine(Katalog, "Resources", "values", plik))
                ? XDocument.Load(Path.Combine(Katalog, "Resources", "values", plik)).Root.Elements(element).FirstOrDefault(e => (string)e.Attribute("name") == nazwa)
                : null;

        /// <summary>
        /// A string id with no entry gives an empty string here, whereas Android's Resources throws
        /// NotFoundException. Only the default values folder is read, never a locale-qualified one
        /// such as values-pl, which Android would pick for the Polish locale.
        /// </summary>
        public static string Tekst(int resId) => (string)Wartosc("strings.xml", "string", Nazwa("String", resId)) ?? "";

        static string Tekst(string wartosc) =>
            wartosc != null && wartosc.StartsWith("@string/") ? (string)Wartosc("strings.xml", "string", wartosc.Substring(8)) ?? "" : wartosc;

        public static int ColorValue(int resId)
        {
            // A missing color gives opaque black here, not NotFoundException. Short forms are
            // padded on the left with f, so #123 becomes fffff123, whereas Android expands #RGB to
            // ff112233. Six- and eight-digit forms come out as on Android, for example #123456
            // gives ff123456.
            var v = ((string)Wartosc("colors.xml", "color", Nazwa("Color", resId)) ?? "#000000").TrimStart('#');
            return unchecked((int)Convert.ToUInt32(v.PadLeft(8, 'f'), 16));
        }

        static string Plik(string katalog, string typ, int id)
        {
            var nazwa = Nazwa(typ, id) ?? throw new InvalidOperationException("no " + katalog + " resource " + id);
            var sciezka = Path.Combine(Katalog, "Resources", katalog, nazwa + ".xml");
            if (File.Exists(sciezka)) return sciezka;
            var alias = ((string)Wartosc("layouts.xml", "item", nazwa))?.Replace("@" + katalog + "/", "");
            return Path.Combine(Katalog, "Resources", katalog, alias + ".xml");
        }

        public static View Inflate(Context ctx, int layoutId)
        {
            switch (layoutId)
            {
                case Android.Resource.Layout.SimpleListItem1:
                case Android.Resource.Layout.SimpleSpinnerItem:
                    return new TextView(ctx) { Id = Android.Resource.Id.Text1 };
                case Android.Resource.Layout.SimpleSpinnerDropDownItem:
                    return new CheckedTextView(ctx) { Id = Android.Resource.Id.Text1 };
                case Android.Resource.Layout.SimpleListItem2:
                    var g = new LinearLayout(ctx);
                    g.AddView(new TextView(ctx) { Id = Android.Resource.Id.Text1 });
                    g.AddView(new TextView(ctx) { Id = Android.Resource.Id.Text2 });
                    return g;
            }
            return Buduj(ctx, XDocument.Load(Plik("layout", "Layout", layoutId)).Root);
        }

        static View Buduj(Context ctx, XElement e)
        {
            var nazwa = e.Name.LocalName;
            // A tag with no class of that name in Android.Widget or Android.Views becomes a
            // LinearLayout when it has children and a plain View otherwise. This includes fully
            // qualified custom view tags. Android's LayoutInflater throws for a class it can't
            // find.
            var typ = typeof(View).Assembly.GetType("Android.Widget." + nazwa) ?? typeof(View).Assembly.GetType("Android.Views." + nazwa)
                ?? (e.HasElements ? typeof(LinearLayout) : typeof(View));
            var v = (View)Activator.CreateInstance(typ, ctx);
            // Of the XML attributes, only id, visibility, enabled, text, hint, inputType and
            // checked are applied. Sizes, gravity, styles, onClick and every other attribute are
            // ignored, unlike Android's inflater.
            var id = (string)e.Attribute(A + "id");
            if (id != null)
            {
                var n = id.Substring(id.IndexOf('/') + 1);
                v.Id = id.StartsWith("@android:id/") ? (int)typeof(Android.Resource.Id).GetField(char.ToUpper(n[0]) + n.Substring(1)).GetRawConstantValue()
                    : Identyfikator("Id", n);
            }
            var widocznosc = (string)e.Attribute(A + "visibility");
            if (widocznosc == "gone") v.Visibility = ViewStates.Gone;
            if (widocznosc == "invisible") v.Visibility = ViewStates.Invisible;
            if ((string)e.Attribute(A + "enabled") == "false") v.Enabled = false;
            if (v is TextView t)
            {
                t.Text = Tekst((string)e.Attribute(A + "text")) ?? "";
                t.Hint = Tekst((string)e.Attribute(A + "hint"));
                var wejscie = (string)e.Attribute(A + "inputType") ?? "";
                // Any inputType starting with number, plain number included, gets the decimal flag
                // here; Android adds that flag only for numberDecimal. numberPassword matches
                // Password first and becomes a text password, where Android makes it a number
                // password.
                if (wejscie.Contains("Password")) t.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                else if (wejscie.StartsWith("number")) t.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
            }
            if (v is CompoundButton c) c.Checked = (string)e.Attribute(A + "checked") == "true";
            if (v is ViewGroup grupa)
                foreach (var dziecko in e.Elements()) grupa.AddView(Buduj(ctx, dziecko));
            return v;
        }

        internal static void InflateMenu(int menuId, Android.Views.Menu menu)
        {
            // Descendants also gathers the item elements of nested submenus into this one flat
            // menu, and only each item's id and title are read. Android puts nested items under a
            // SubMenu and also applies attributes such as icon, checkable and visible.
            foreach (var e in XDocument.Load(Plik("menu", "Menu", menuId)).Root.Descendants("item"))
            {
                var id = ((string)e.Attribute(A + "id"))?.Split('/').Last();
                menu.Pozycje.Add(new Android.Views.MenuItem { ItemId = id == null ? 0 : Identyfikator("Id", id), Tytul = Tekst((string)e.Attribute(A + "title")) ?? "" });
            }
        }

        // ---------- commands ----------

        static object Gorne => okna.LastOrDefault();

        static View Zawartosc(object okno) => (okno as Dialog)?.Zawartosc ?? (okno as PopupWindow)?.ContentView;

        static View Widok(string nazwa)
        {
            int id = Identyfikator("Id", nazwa);
            var v = okna.AsEnumerable().Reverse().Select(o => Zawartosc(o)?.FindViewById(id)).FirstOrDefault(x => x != null);
            // an open dialog is modal: the views behind it get no touches
            if (v == null && okna.OfType<Dialog>().Any() && Biezaca?.FindViewById(id) != null) throw new BladPolecenia(nazwa + " is behind the open dialog");
            return v ?? Biezaca?.FindViewById(id) ?? throw new BladPolecenia("no view " + nazwa);
        }

        // a person touches only what is shown and enabled
        static View Dotyk(string nazwa)
        {
            var v = Widok(nazwa);
            for (var p = v; p != null; p = p.Parent)
                if (p.Visibility != ViewStates.Visible) throw new BladPolecenia(nazwa + " is hidden");
            return v.Enabled ? v : throw new BladPolecenia(nazwa + " is disabled");
        }

        static void Wykonaj(string linia, bool ostatnia)
        {
            oczekuje = true;
            ponow = false;
            Screen.Naglowek = "> " + linia;
            var slowa = linia.Split(new[] { ' ' }, 3);
            string arg(int i) => slowa.Length > i ? slowa[i] : "";
            try
            {
                switch (slowa[0])
                {
                    case "click":
                    case "check":
                        Dotyk(arg(1)).PerformClick();
                        break;
                    case "type":
                        var pole = (TextView)Dotyk(arg(1));
                        pole.RequestFocus();
                        pole.Text = arg(2);
                        break;
                    case "key":
                        var w = Widok(arg(1));
                        if (Enum.TryParse<Keycode>(arg(2), true, out var kod))
                        {
                            w.PodajKlawisz(kod, KeyEventActions.Down);
                            w.PodajKlawisz(kod, KeyEventActions.Up);
                        }
                        else ((TextView)w).PodajAkcje((Android.Views.InputMethods.ImeAction)Enum.Parse(typeof(Android.Views.InputMethods.ImeAction), arg(2), true));
                        break;
                    case "select":
                        ((Spinner)Dotyk(arg(1))).SetSelection(int.Parse(arg(2)));
                        break;
                    case "item":
                        ((AdapterView)Dotyk(arg(1))).KliknijPozycje(int.Parse(arg(2)));
                        break;
                    case "menu":
                        var menu = okna.OfType<PopupMenu>().LastOrDefault() ?? throw new BladPolecenia("no menu open");
                        if (!menu.Wybierz(linia.Substring(5))) throw new BladPolecenia("no menu item " + linia.Substring(5));
                        break;
                    case "dialog":
                        var dialog = okna.OfType<AlertDialog>().LastOrDefault() ?? throw new BladPolecenia("no dialog open");
                        var reszta = linia.Substring(7);
                        if (slowa[1] == "item" && int.TryParse(arg(2), out var poz))
                            Wiersze(dialog.Zawartosc).OfType<ListView>().First().KliknijPozycje(poz);
                        else if (!dialog.Nacisnij(reszta)) throw new BladPolecenia("no dialog button " + reszta);
                        break;
                    case "date":
                        var wybor = okna.OfType<DatePickerDialog>().LastOrDefault() ?? throw new BladPolecenia("no date picker open");
                        wybor.Ustaw(DateTime.ParseExact(arg(1), "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        break;
                    case "scan":
                        if (!Symbol.XamarinEMDK.Barcode.Scanner.Deliver(arg(1), slowa.Length > 2 ? arg(2) : null)) throw new BladPolecenia("the scanner is not reading");
                        break;
                    case "back":
                        var gorne = Gorne;
                        if (gorne is PopupWindow pw) pw.Dismiss();
                        else if (gorne is PopupMenu pm) pm.Dismiss();
                        else if (gorne is Dialog d) { if (d.Anulowalny) d.Cancel(); }
                        else Biezaca?.OnBackPressed();
                        break;
                    case "quit":
                        Zakoncz(0);
                        break;
                    case "show":
                    case "wait":
                        break;
                    default:
                        Screen.Line("error: unknown command " + slowa[0]);
                        break;
                }
            }
            catch (BladPolecenia e)
            {
                if (!ostatnia)
                {
                    // not there yet: the command is tried again
                    Screen.Naglowek = null;
                    oczekuje = false;
                    ponow = true;
                    gotowy.Release();
                    return;
                }
                Screen.Line("error: " + e.Message);
            }
        }

        // ---------- the screen ----------

        static IEnumerable<View> Wiersze(View v) => v == null ? Enumerable.Empty<View>() : new[] { v }.Concat(v.Dzieci.SelectMany(Wiersze));

        static void DrukujEkran()
        {
            var a = Biezaca;
            if (a == null) return;
            Screen.Line("--- " + a.GetType().Name + " ---");
            DrukujWidoki(a.Zawartosc, "");
            foreach (var o in okna)
            {
                if (o is AlertDialog d)
                {
                    Screen.Line("=== dialog: " + (d.Tytul ?? (d.WlasnyTytul as TextView)?.Text ?? "") + " ===");
                    if (!string.IsNullOrEmpty(d.Wiadomosc)) Screen.Line(d.Wiadomosc);
                    DrukujWidoki(d.Zawartosc, "");
                    Screen.Line(string.Join(" ", d.Przyciski.Select(p => "[" + p.Item2 + "]")));
                }
                else if (o is DatePickerDialog dp) Screen.Line("=== date picker: " + dp.DatePicker.DateTime.ToString("yyyy-MM-dd") + " ===");
                else if (o is PopupMenu m) Screen.Line("=== menu: " + string.Join(" | ", m.Tytuly) + " ===");
                else if (o is PopupWindow p) { Screen.Line("=== popup ==="); DrukujWidoki(p.ContentView, ""); }
            }
        }

        static void DrukujWidoki(View v, string znaczniki)
        {
            if (v == null) return;
            if (v.Visibility != ViewStates.Visible) znaczniki = " (hidden)";
            var nazwa = v.Id > 0 ? Nazwa("Id", v.Id) : null;
            var opis = v.Opis();
            if (nazwa != null || (opis != "" && opis != "\"\"" && !(v is ViewGroup)))
                Screen.Line((nazwa ?? "-") + " " + v.GetType().Name + (opis == "" ? "" : " " + opis) + znaczniki + (v.Enabled ? "" : " (disabled)"));
            if (v is ListView lista)
            {
                int i = lista.Pierwsza;
                foreach (var wiersz in lista.Dzieci)
                    Screen.Line("  [" + i++ + "] " + string.Join(" | ", Wiersze(wiersz).Where(t => t.Visibility == ViewStates.Visible && (t is TextView || t.TloZasob != 0))
                        .Select(t => t is CheckedTextView c ? (c.Checked ? "[x] " : "[ ] ") + c.Text : (t as TextView)?.Text ?? "bg=" + ResourceName(t.TloZasob))));
                return;
            }
            foreach (var dziecko in v.Dzieci) DrukujWidoki(dziecko, znaczniki);
        }
    }
}
