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
using System.Collections.Generic;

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

        public void Start()
        {
            StandIn.Screen.Line("sound: " + resourceName);
        }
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

    /// <summary>A cursor over rows held in memory (what a provider answers here).</summary>
    internal sealed class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<string[]> rows = new List<string[]>();
        int position = -1;

        internal MatrixCursor(string[] columns)
        {
            this.columns = (string[])columns.Clone();
        }

        internal void AddRow(params string[] values)
        {
            if (values.Length != columns.Length)
                throw new ArgumentException("a row needs " + columns.Length + " values");
            rows.Add((string[])values.Clone());
        }

        /// <summary>The columns asked for, in that order; null asks for all of them.</summary>
        internal MatrixCursor Project(string[] projection)
        {
            if (projection == null)
                return this;
            var indexes = new int[projection.Length];
            for (int i = 0; i < projection.Length; i++)
            {
                indexes[i] = Array.IndexOf(columns, projection[i]);
                if (indexes[i] < 0)
                    throw new ArgumentException("Invalid column " + projection[i]);
            }
            var result = new MatrixCursor(projection);
            foreach (string[] row in rows)
            {
                var values = new string[indexes.Length];
                for (int i = 0; i < indexes.Length; i++)
                    values[i] = row[indexes[i]];
                result.AddRow(values);
            }
            return result;
        }

        public int Count
        {
            get { return rows.Count; }
        }

        public bool MoveToNext()
        {
            if (position < rows.Count)
                position++;
            return position < rows.Count;
        }

        public string[] GetColumnNames()
        {
            return (string[])columns.Clone();
        }

        public string GetString(int columnIndex)
        {
            if (position < 0 || position >= rows.Count)
                throw new IndexOutOfRangeException("Index " + position + " requested, with a size of " + rows.Count);
            return rows[position][columnIndex];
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
        /// provider has one row and takes no selection or sort order (it ignores them).
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            if (uri.ToString() == ZebraSerialUri)
            {
                string serial = StandIn.Device.Serial;
                if (string.IsNullOrEmpty(serial))
                    return null;
                var cursor = new Android.Database.MatrixCursor(new[] { "build_serial" });
                cursor.AddRow(serial);
                return cursor.Project(projection);
            }
            return null;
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
