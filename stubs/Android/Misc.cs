// Stand-in for the smaller Android services the app uses, on the text-mode device:
// - Android.Net: Uri.Parse; ConnectivityManager, whose active network is the host's own
//   connection, always there (the device counts as online).
// - Android.Media: MediaPlayer.Create(context, raw resource).Start() prints "sound: raw/<name>".
// - Android.Database.ICursor and Android.Content.ContentResolver: content queries. The one
//   provider on the device is Zebra's OEM info provider, which answers
//   content://oem_info/oem.zebra.secure/build_serial with one row, column build_serial = the
//   device's serial number (StandIn.Device.Serial). Without a serial there is no such provider.
// - AndroidX.Core.Content.ContextCompat.GetColor: the colour resource's value from the host.
using System;

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            if (uriString == null)
                throw new ArgumentNullException(nameof(uriString));
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        internal ConnectivityManager()
        {
        }

        /// <summary>
        /// Never null and always connected here, whereas Android gives null when no network is
        /// active.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo
        {
            get { return new NetworkInfo(true); }
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; }
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        readonly string resourceName;

        MediaPlayer(string resourceName)
        {
            this.resourceName = resourceName;
        }

        /// <summary>A player for a raw resource; null when the id is not a raw resource, as on Android.</summary>
        public static MediaPlayer Create(Android.Content.Context context, int resid)
        {
            string name = StandIn.Host.ResourceName(resid);
            if (name == null || !name.StartsWith("raw/", StringComparison.Ordinal))
                return null;
            return new MediaPlayer(name);
        }

        bool zwolniony;
        /// <summary>Raised on the main looper when the sound has played to its end.</summary>
        public event EventHandler Completion;

        public void Start()
        {
            if (zwolniony)
                throw new Java.Lang.RuntimeException("start called on a released MediaPlayer");
            StandIn.Screen.Line("sound: " + resourceName);
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Completion?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Frees the player: it plays no more.</summary>
        public void Release() => zwolniony = true;
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int Count { get; }

        bool MoveToNext();

        string[] GetColumnNames();

        string GetString(int columnIndex);
    }

    /// <summary>The answer of the Zebra OEM provider: one row, its one column the serial number.</summary>
    internal sealed class SerialNumberCursor : Java.Lang.Object, ICursor
    {
        readonly string serial;
        int position = -1;

        internal SerialNumberCursor(string serial)
        {
            this.serial = serial;
        }

        public int Count
        {
            get { return 1; }
        }

        public bool MoveToNext()
        {
            return ++position == 0;
        }

        public string[] GetColumnNames()
        {
            return new[] { "build_serial" };
        }

        /// <summary>
        /// Gives the serial for any column index and at any position, even before MoveToNext, where
        /// an Android cursor throws off a row.
        /// </summary>
        public string GetString(int columnIndex)
        {
            return serial;
        }
    }
}

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        const string ZebraSerialUri = "content://oem_info/oem.zebra.secure/build_serial";

        internal ContentResolver()
        {
        }

        /// <summary>
        /// Asks the provider of the uri; null when the device has no provider for it. The OEM info
        /// provider answers the serial number (none when the device has no serial).
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri.ToString() != ZebraSerialUri || string.IsNullOrEmpty(StandIn.Device.Serial))
                return null;
            return new Android.Database.SerialNumberCursor(StandIn.Device.Serial);
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>The colour resource's ARGB value.</summary>
        public static int GetColor(Android.Content.Context context, int id)
        {
            return StandIn.Host.ColorValue(id);
        }
    }
}
