// Stand-in for Android.Bluetooth on the text-mode device: the adapter's on/off switch and the
// paired (bonded) devices, which come from the device settings (StandIn.Device.PairedDevices:
// name, MAC address and major device class, a printer being of class Imaging). There is no
// discovery and no radio; Zebra.Sdk.Comm.BluetoothConnection (Zebra.cs) connects to these.
using System;
using System.Collections.Generic;

namespace Android.Bluetooth
{
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        // The switch as the device starts: on (the device settings have no entry for it).
        const bool OnAtBoot = true;

        static readonly object Gate = new object();
        static BluetoothAdapter defaultAdapter;
        bool enabled = OnAtBoot;

        BluetoothAdapter()
        {
        }

        public static BluetoothAdapter DefaultAdapter
        {
            get
            {
                lock (Gate)
                    return defaultAdapter ?? (defaultAdapter = new BluetoothAdapter());
            }
        }

        public bool IsEnabled
        {
            get { lock (Gate) return enabled; }
        }

        public bool Enable()
        {
            lock (Gate)
                enabled = true;
            return true;
        }

        public bool Disable()
        {
            lock (Gate)
                enabled = false;
            return true;
        }

        /// <summary>The paired devices; empty while Bluetooth is off, as on Android.</summary>
        public ICollection<BluetoothDevice> BondedDevices
        {
            get
            {
                var devices = new List<BluetoothDevice>();
                if (!IsEnabled)
                    return devices;
                List<StandIn.PairedDevice> paired = StandIn.Device.PairedDevices;
                if (paired != null)
                    foreach (StandIn.PairedDevice p in paired)
                        devices.Add(new BluetoothDevice(p.Name, p.Mac, new BluetoothClass(MajorClassOf(p.DeviceClass))));
                return devices;
            }
        }

        static MajorDeviceClass MajorClassOf(string deviceClass)
        {
            MajorDeviceClass major;
            if (!string.IsNullOrEmpty(deviceClass) && Enum.TryParse(deviceClass.Trim(), true, out major)
                && Enum.IsDefined(typeof(MajorDeviceClass), major))
                return major;
            return MajorDeviceClass.Uncategorized;
        }
    }

    public sealed class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string name, string address, BluetoothClass bluetoothClass)
        {
            Name = name;
            Address = address;
            BluetoothClass = bluetoothClass;
        }

        public string Name { get; }

        public string Address { get; }

        public BluetoothClass BluetoothClass { get; }
    }

    public sealed class BluetoothClass : Java.Lang.Object
    {
        internal BluetoothClass(MajorDeviceClass majorDeviceClass)
        {
            MajorDeviceClass = majorDeviceClass;
        }

        public MajorDeviceClass MajorDeviceClass { get; }
    }

    // Android's major device classes (BluetoothClass.Device.Major), with their values.
    public enum MajorDeviceClass
    {
        Misc = 0x0000,
        Computer = 0x0100,
        Phone = 0x0200,
        Networking = 0x0300,
        AudioVideo = 0x0400,
        Peripheral = 0x0500,
        Imaging = 0x0600,
        Wearable = 0x0700,
        Toy = 0x0800,
        Health = 0x0900,
        Uncategorized = 0x1F00,
    }
}
