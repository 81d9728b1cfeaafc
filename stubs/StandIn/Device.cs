// Stand-in for the Android device: its settings (model, SDK level, serial number, paired Bluetooth
// devices, battery), its storage folder, and the text screen that the host prints to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandIn
{
    public class PairedDevice
    {
        public string Name, Mac, DeviceClass;
    }

    /// <summary>
    /// The device's settings, from environment variables:
    /// DEVICE_MODEL (TC21), DEVICE_SDK (30), DEVICE_SERIAL (empty: no serial), DEVICE_PLUGGED (the charger the device is on: 0 none, usb or 1, ac, wireless),
    /// DEVICE_STORAGE (external storage root, default $HOME/sdcard),
    /// DEVICE_BT (paired Bluetooth devices: "name|mac|class;..." with class Imaging for a printer).
    /// </summary>
    public static class Device
    {
        public static string Model = Ustawienie("DEVICE_MODEL", "TC21");
        public static int Sdk = int.Parse(Ustawienie("DEVICE_SDK", "30"));
        public static string Serial = Ustawienie("DEVICE_SERIAL", "");
        /// <summary>The battery's "plugged" extra: 0 on battery, else the charger (BatteryManager's AC 1, USB 2, wireless 4).</summary>
        public static int Plugged = new Dictionary<string, int> { { "1", 2 }, { "usb", 2 }, { "ac", 1 }, { "wireless", 4 } }.TryGetValue(Ustawienie("DEVICE_PLUGGED", "0"), out var p) ? p : 0;
        public static string StorageRoot = Ustawienie("DEVICE_STORAGE",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "sdcard"));
        public static string ManifestPath;
        /// <summary>
        /// An entry with no class is taken as a printer (Imaging); on a device each paired device
        /// reports its own class.
        /// </summary>
        public static List<PairedDevice> PairedDevices = Ustawienie("DEVICE_BT", "")
            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(d => d.Split('|'))
            .Select(d => new PairedDevice { Name = d[0], Mac = d.ElementAtOrDefault(1) ?? "", DeviceClass = d.ElementAtOrDefault(2) ?? "Imaging" })
            .ToList();

        static string Ustawienie(string nazwa, string domyslna)
        {
            var v = Environment.GetEnvironmentVariable(nazwa);
            return string.IsNullOrEmpty(v) ? domyslna : v;
        }
    }

    /// <summary>The text screen: every line the device shows goes through here.</summary>
    public static class Screen
    {
        static readonly object zamek = new object();
        public static TextWriter Output = Console.Out;
        /// <summary>The command's line ("> click x"), shown before the first line it makes.</summary>
        public static string Naglowek;
        public static void Line(string text)
        {
            lock (zamek)
            {
                if (Naglowek != null) Output.WriteLine(Naglowek);
                Naglowek = null;
                Output.WriteLine(text);
                Output.Flush();
            }
        }
    }
}
