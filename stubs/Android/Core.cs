// Stand-in for the small parts of Mono.Android the app touches: Android.Runtime, Android.Graphics,
// Android.Text, Android.Util, Android.Manifest and Android's own resources (Android.Resource).
using System;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing here; in Xamarin.Android it updates the generated resource ids.
        /// </summary>
        public static void UpdateIdValues() { }
    }
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public int ToArgb() => argb;
        /// <summary>
        /// "#RRGGBB" becomes opaque as on Android ("#336699" gives 0xff336699), but here the '#' is
        /// optional, short strings are padded with f instead of rejected, and names like "red"
        /// throw FormatException.
        /// </summary>
        public static Color ParseColor(string colorString) => new Color(unchecked((int)Convert.ToUInt32(colorString.TrimStart('#').PadLeft(8, 'f'), 16)));
        public static Color Black => new Color(unchecked((int)0xff000000));
        public static Color White => new Color(unchecked((int)0xffffffff));
        public static Color Red => new Color(unchecked((int)0xffff0000));
        public static Color Blue => new Color(unchecked((int)0xff0000ff));
        public static Color Orange => new Color(unchecked((int)0xffffa500));
        public static implicit operator int(Color c) => c.argb;
    }
    public class Point : Java.Lang.Object
    {
        public int X, Y;
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
    }
    [Flags] public enum PaintFlags { AntiAlias = 1, UnderlineText = 8, StrikeThruText = 16 }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }
    /// <summary>
    /// The colour argument is dropped, unlike Android's ColorDrawable, which keeps and draws it.
    /// </summary>
    public class ColorDrawable : Drawable { public ColorDrawable(Android.Graphics.Color color) { } }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, TextVariationPassword = 128
    }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string RequestInstallPackages = "android.permission.REQUEST_INSTALL_PACKAGES";
            public const string InstallPackages = "android.permission.INSTALL_PACKAGES";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string Internet = "android.permission.INTERNET";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
        }
    }

    // Android's own resources; the host builds these layouts itself
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleListItem2 = 0x01090004;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }
        public static class Id
        {
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
        }
    }
}
