// Stand-in for Android namespaces and types that the app names but does not use, on the
// text-mode device. A C# namespace exists only when a type is declared in it, and a
// `using static` needs the type itself, so each of these declares just that and nothing more.
// The placeholders for namespaces are internal: a `using` of the namespace compiles, and the
// names never reach the app.

namespace Android.Provider
{
    // Named by `using static Android.Provider.Settings;` (Klasy/ClassWydrukEtykiet.cs); nothing
    // of it is used.
    public static class Settings
    {
    }

    // Named by `using static Android.Provider.Telephony;` (ActivityPriceCheck.cs); nothing of it
    // is used.
    public static class Telephony
    {
    }
}

namespace Android.Icu.Text
{
    // Named by `using static Android.Icu.Text.CaseMap;` (ActivityOknoGlowne.cs); nothing of it is
    // used.
    public static class CaseMap
    {
    }
}

namespace Android.Hardware.Camera2
{
    // `using Android.Hardware.Camera2;` in Program.cs, nothing used.
    internal static class Camera2NamespacePlaceholder
    {
    }
}

namespace Android.Hardware.Usb
{
    // `using Android.Hardware.Usb;` in Klasy/ClassWydrukEtykiet.cs, nothing used.
    internal static class UsbNamespacePlaceholder
    {
    }
}

namespace Android.Database.Sqlite
{
    // `using Android.Database.Sqlite;` in ActivitySettings.cs, nothing used (the app's SQLite is
    // Mono.Data.Sqlite).
    internal static class SqliteNamespacePlaceholder
    {
    }
}

namespace Android.Locations
{
    // `using Android.Locations;` in Activities/ActivitySettingsInformacje.cs, nothing used.
    internal static class LocationsNamespacePlaceholder
    {
    }
}

namespace Android.Graphics.Pdf
{
    // `using Android.Graphics.Pdf;` in Activities/ActivitySettingsInformacje.cs, nothing used.
    internal static class PdfNamespacePlaceholder
    {
    }
}

namespace Android.App.Admin
{
    // `using Android.App.Admin;` in Activities/ActivitySettingsInformacje.cs, nothing used.
    internal static class AdminNamespacePlaceholder
    {
    }
}

namespace Android.Print
{
    // `using Android.Print;` in Klasy/ClassWydrukEtykiet.cs, nothing used.
    internal static class PrintNamespacePlaceholder
    {
    }
}
