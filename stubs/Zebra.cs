// Stand-in for the Zebra Link-OS printer link (Zebra.Sdk.Comm.BluetoothConnection) on the
// text-mode device. There is no radio: a connection opens when Bluetooth is on and the MAC address
// is among the device's paired devices (StandIn.Device.PairedDevices), and every Write appends the
// bytes, unchanged, to printer-output/<MAC without colons>.zpl under the device's storage
// (StandIn.Device.StorageRoot), so the printed ZPL can be read back.
// The Link-OS SDK for Xamarin is a .NET library, so these types are plain .NET ones.
using System;
using System.IO;

namespace Zebra.Sdk.Comm
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string message) : base(message)
        {
        }
    }

    public class BluetoothConnection
    {
        // Appends from several connections (the app prints from worker threads) go one at a time.
        static readonly object OutputLock = new object();

        readonly string macAddress;
        bool open;

        public BluetoothConnection(string macAddress)
        {
            this.macAddress = macAddress;
        }

        /// <summary>Milliseconds Close waits before it closes, so the printer can take the last data.</summary>
        public int TimeToWaitBeforeClose { get; set; }

        public void Open()
        {
            if (open)
                return;
            Android.Bluetooth.BluetoothAdapter adapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            if (!adapter.IsEnabled)
                throw new ConnectionException("Could not connect to device: Bluetooth is off");
            string wanted = Normalize(macAddress);
            bool paired = false;
            if (wanted.Length > 0)
                foreach (Android.Bluetooth.BluetoothDevice device in adapter.BondedDevices)
                    if (Normalize(device.Address) == wanted)
                        paired = true;
            if (!paired)
                throw new ConnectionException("Could not connect to device: " + macAddress + " is not a paired device");
            open = true;
        }

        public void Write(byte[] data)
        {
            if (!open)
                throw new ConnectionException("The connection is not open");
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            string folder = Path.Combine(StandIn.Device.StorageRoot, "printer-output");
            string file = Path.Combine(folder, macAddress.Replace(":", "") + ".zpl");
            lock (OutputLock)
            {
                Directory.CreateDirectory(folder);
                using (var stream = new FileStream(file, FileMode.Append, FileAccess.Write))
                    stream.Write(data, 0, data.Length);
            }
        }

        public void Close()
        {
            if (!open)
                return;
            if (TimeToWaitBeforeClose > 0)
                System.Threading.Thread.Sleep(TimeToWaitBeforeClose);
            open = false;
        }

        static string Normalize(string mac)
        {
            return (mac ?? "").Replace(":", "").Replace("-", "").Trim().ToUpperInvariant();
        }
    }
}
