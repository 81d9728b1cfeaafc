// Stand-in for the Zebra EMDK scanner API (Symbol.XamarinEMDK, .Barcode, .Notification) on the
// text-mode device. The device has one barcode scanner. The app reaches it through
// EMDKManager -> BarcodeManager -> Scanner (Klasy/ClassBarcode.cs), keeps a read submitted while
// the scanner is enabled (its Status handler calls Read() again on every Idle), and takes the
// decoded code from the Data event. The host's `scan <data> [symbology]` command is the trigger
// press / the code entering the beam: it calls Scanner.Deliver on the UI thread, which completes
// the pending read of the enabled scanner and raises Status and Data synchronously.
// Status and Data are raised on the thread that caused them (Enable/Read/CancelRead/Disable run
// on whatever thread the app calls them from; Deliver on the UI thread).
using System;
using System.Collections.Generic;
using Symbol.XamarinEMDK.Barcode;

namespace Symbol.XamarinEMDK
{
    /// <summary>Entry point to the EMDK features. One is made for each GetEMDKManager call.</summary>
    public sealed class EMDKManager : Java.Lang.Object
    {
        public interface IEMDKListener
        {
            void OnClosed();
            void OnOpened(EMDKManager p0);
        }

        public enum FEATURE_TYPE
        {
            Barcode,
            Profile,
        }

        BarcodeManager barcodeManager;

        EMDKManager()
        {
        }

        /// <summary>Opens the EMDK for the app: the listener's OnOpened is called before this returns.</summary>
        public static EMDKResults GetEMDKManager(Android.Content.Context p0, IEMDKListener p1)
        {
            p1.OnOpened(new EMDKManager());
            return new EMDKResults();
        }

        /// <summary>The manager of one feature; the same BarcodeManager until it is released.</summary>
        public Java.Lang.Object GetInstance(FEATURE_TYPE p0)
        {
            if (p0 == FEATURE_TYPE.Profile)
                return new ProfileManager();
            return barcodeManager ?? (barcodeManager = new BarcodeManager());
        }

        /// <summary>Releases one feature: a released BarcodeManager frees (disables) its scanner.</summary>
        public void Release(FEATURE_TYPE p0)
        {
            if (p0 != FEATURE_TYPE.Barcode)
                return;
            barcodeManager?.ReleaseScanners();
            barcodeManager = null;
        }

        /// <summary>Releases the features: only the barcode one holds something (the scanner).</summary>
        public void Release()
        {
            Release(FEATURE_TYPE.Barcode);
        }
    }

    /// <summary>Result of GetEMDKManager. The app does not look into it.</summary>
    public sealed class EMDKResults : Java.Lang.Object
    {
        /// <summary>
        /// This stub carries no status code. The EMDK class has a StatusCode that tells whether the
        /// open succeeded, so code that reads it cannot be run against this stub.
        /// </summary>
        internal EMDKResults()
        {
        }
    }

    /// <summary>The Profile feature. ClassBarcode asks for it and drops it; it holds nothing here.</summary>
    public sealed class ProfileManager : Java.Lang.Object
    {
        internal ProfileManager()
        {
        }
    }

    public class EMDKException : Java.Lang.Exception
    {
        public EMDKException(string message) : base(message)
        {
        }
    }
}

namespace Symbol.XamarinEMDK.Notification
{
    // Program.cs has `using Symbol.XamarinEMDK.Notification;` and uses nothing from it; a C#
    // namespace exists only when a type is declared in it, so this placeholder declares it.
    internal static class NotificationNamespacePlaceholder
    {
    }
}

namespace Symbol.XamarinEMDK.Barcode
{
    public sealed class BarcodeManager : Java.Lang.Object
    {
        public enum DeviceIdentifier
        {
            Default,
        }

        Scanner scanner;

        internal BarcodeManager()
        {
        }

        /// <summary>The scanner object for the device's (only) scanner; the same object on each call.</summary>
        public Scanner GetDevice(DeviceIdentifier p0)
        {
            return scanner ?? (scanner = new Scanner());
        }

        internal void ReleaseScanners()
        {
            scanner?.Disable();
        }
    }

    public enum ScannerResults
    {
        /// <summary>
        /// This stub has Success as its only value. The EMDK enum also has failure results, so a
        /// read completed here always reports Success.
        /// </summary>
        Success,
    }

    public class ScannerException : Java.Lang.Exception
    {
        public ScannerException(string message) : base(message)
        {
        }
    }

    public sealed class StatusData : Java.Lang.Object
    {
        public enum ScannerStates
        {
            Idle,
            Waiting,
            Scanning,
            Disabled,
            Error,
        }

        internal StatusData(ScannerStates state)
        {
            State = state;
        }

        public ScannerStates State { get; }
    }

    public sealed class ScanDataCollection : Java.Lang.Object
    {
        // The symbologies the `scan` command can name. The app compares only Datamatrix and
        // configures the Code39, Code128 (with EAN-128) and DataMatrix decoders.
        public enum LabelType
        {
            Ean13,
            Ean8,
            Code39,
            Code128,
            Ean128,
            Datamatrix,
        }

        public sealed class ScanData : Java.Lang.Object
        {
            internal ScanData(string data, ScanDataCollection.LabelType labelType)
            {
                Data = data;
                LabelType = labelType;
            }

            public string Data { get; }

            public ScanDataCollection.LabelType LabelType { get; }
        }

        readonly List<ScanData> scanData;

        internal ScanDataCollection(ScannerResults result, IEnumerable<ScanData> data)
        {
            Result = result;
            scanData = new List<ScanData>(data);
        }

        public ScannerResults Result { get; }

        public IList<ScanData> GetScanData()
        {
            return scanData.AsReadOnly();
        }
    }

    /// <summary>
    /// The scanner's settings. Of these the device acts on the decoder switches (a code of a
    /// switched-off symbology is not read).
    /// </summary>
    public sealed class ScannerConfig : Java.Lang.Object
    {
        public enum SkipOnUnSupported
        {
            None,
            UnsupportedParam,
            All,
        }

        public enum PicklistEx
        {
            Disabled,
            Hardware,
            Software,
        }

        public enum AimType
        {
            Trigger,
            ContinuousRead,
        }

        public sealed class ScanParameters : Java.Lang.Object
        {
            public bool DecodeLEDFeedback { get; set; }
        }

        public sealed class ContinuousReadParameters : Java.Lang.Object
        {
            public int SameSymbolTimeout { get; set; }
        }

        public sealed class ImagerSpecificParameters : Java.Lang.Object
        {
            public ScannerConfig.PicklistEx PicklistEx { get; set; } = ScannerConfig.PicklistEx.Disabled;
            public ScannerConfig.AimType AimType { get; set; } = ScannerConfig.AimType.Trigger;
            public int SameSymbolTimeout { get; set; }
            public ContinuousReadParameters ContinuousRead { get; internal set; } = new ContinuousReadParameters();
        }

        public sealed class ReaderSpecificParameters : Java.Lang.Object
        {
            public ImagerSpecificParameters ImagerSpecific { get; internal set; } = new ImagerSpecificParameters();
        }

        public sealed class ReaderParameters : Java.Lang.Object
        {
            public ReaderSpecificParameters ReaderSpecific { get; internal set; } = new ReaderSpecificParameters();
        }

        public sealed class Code39Decoder : Java.Lang.Object
        {
            public bool Enabled { get; set; } = true;
        }

        public sealed class Code128Decoder : Java.Lang.Object
        {
            public bool Enabled { get; set; } = true;
            public bool EnableEan128 { get; set; } = true;
        }

        public sealed class DataMatrixDecoder : Java.Lang.Object
        {
            public bool Enabled { get; set; } = true;
        }

        public sealed class DecoderParameters : Java.Lang.Object
        {
            public Code39Decoder Code39 { get; internal set; } = new Code39Decoder();
            public Code128Decoder Code128 { get; internal set; } = new Code128Decoder();
            public DataMatrixDecoder DataMatrix { get; internal set; } = new DataMatrixDecoder();
        }

        internal ScannerConfig()
        {
        }

        public SkipOnUnSupported SkipOnUnsupported { get; set; } = SkipOnUnSupported.None;
        public ScanParameters ScanParams { get; private set; } = new ScanParameters();
        public ReaderParameters ReaderParams { get; private set; } = new ReaderParameters();
        public DecoderParameters DecoderParams { get; private set; } = new DecoderParameters();
    }

    /// <summary>
    /// A handle on the device's scanner; codes go to the scanner object enabled last (each screen
    /// of the app enables its own and disables it when it leaves).
    /// States: Disabled -> Enable -> Idle -> Read -> Waiting (hard trigger) or Scanning (soft
    /// trigger) -> a code is read (Deliver) -> Data, then Idle. CancelRead -> Idle. Disable -> Disabled.
    /// </summary>
    public sealed class Scanner : Java.Lang.Object
    {
        public enum TriggerTypes
        {
            Hard,
            SoftAlways,
        }

        public sealed class DataEventArgs : EventArgs
        {
            public DataEventArgs(ScanDataCollection p0)
            {
                P0 = p0;
            }

            public ScanDataCollection P0 { get; }
        }

        public sealed class StatusEventArgs : EventArgs
        {
            public StatusEventArgs(StatusData p0)
            {
                P0 = p0;
            }

            public StatusData P0 { get; }
        }

        // The one scanner of the device: which object has it, guarded by this lock.
        static readonly object Hardware = new object();
        static Scanner owner;

        bool enabled;
        bool readPending;
        TriggerTypes triggerType = TriggerTypes.Hard;
        StatusData.ScannerStates state = StatusData.ScannerStates.Disabled;
        long transitions;
        ScannerConfig config = new ScannerConfig();

        internal Scanner()
        {
        }

        public event EventHandler<DataEventArgs> Data;

        public event EventHandler<StatusEventArgs> Status;

        public bool IsEnabled
        {
            get { lock (Hardware) return enabled; }
        }

        public bool IsReadPending
        {
            get { lock (Hardware) return readPending; }
        }

        /// <summary>Hard: a read waits for the trigger. SoftAlways: a read turns the beam on at once.</summary>
        public TriggerTypes TriggerType
        {
            get { lock (Hardware) return triggerType; }
            set
            {
                var changes = new List<StatusData.ScannerStates>();
                lock (Hardware)
                {
                    triggerType = value;
                    if (readPending)
                        MoveTo(value == TriggerTypes.SoftAlways ? StatusData.ScannerStates.Scanning : StatusData.ScannerStates.Waiting, changes);
                }
                RaiseStatus(changes);
            }
        }

        public void Enable()
        {
            var changes = new List<StatusData.ScannerStates>();
            lock (Hardware)
            {
                if (enabled)
                    return;
                owner = this;
                enabled = true;
                MoveTo(StatusData.ScannerStates.Idle, changes);
            }
            RaiseStatus(changes);
        }

        public void Disable()
        {
            var changes = new List<StatusData.ScannerStates>();
            lock (Hardware)
            {
                if (!enabled)
                    return;
                TurnOff(changes);
            }
            RaiseStatus(changes);
        }

        /// <summary>Submits a read; it completes when a code is read (Deliver) or is cancelled.</summary>
        public void Read()
        {
            var changes = new List<StatusData.ScannerStates>();
            lock (Hardware)
            {
                if (!enabled)
                    throw new ScannerException("The scanner is not enabled.");
                if (readPending)
                    throw new ScannerException("A read is already pending.");
                readPending = true;
                MoveTo(StatusData.ScannerStates.Waiting, changes);
                if (triggerType == TriggerTypes.SoftAlways)
                    MoveTo(StatusData.ScannerStates.Scanning, changes);
            }
            RaiseStatus(changes);
        }

        public void CancelRead()
        {
            var changes = new List<StatusData.ScannerStates>();
            lock (Hardware)
            {
                if (!readPending)
                    return;
                readPending = false;
                MoveTo(StatusData.ScannerStates.Idle, changes);
            }
            RaiseStatus(changes);
        }

        public ScannerConfig GetConfig()
        {
            return config;
        }

        public void SetConfig(ScannerConfig p0)
        {
            config = p0;
        }

        /// <summary>
        /// The host's `scan` command: a code of the given symbology (null: EAN-13) is put before
        /// the scanner. Returns false when no scanner is enabled with a read pending. With the
        /// symbology's decoder on, the read completes on a thread of the scanner's: Status Scanning
        /// (when waiting for the trigger), Data with the code, then Status Idle. Otherwise the
        /// scanner reads nothing and a line says why.
        /// </summary>
        internal static bool Deliver(string data, string symbology)
        {
            ScanDataCollection.LabelType labelType = LabelTypeOf(symbology);
            Scanner s;
            lock (Hardware)
                s = owner;
            if (s == null || !s.IsReadPending)
                return false;
            // as on a device, the scanner's events come on a thread of their own, not the UI thread
            System.Threading.ThreadPool.QueueUserWorkItem(_ => s.Decode(data ?? "", labelType));
            return true;
        }

        void Decode(string data, ScanDataCollection.LabelType labelType)
        {
            var before = new List<StatusData.ScannerStates>();
            var after = new List<StatusData.ScannerStates>();
            long idleAt;
            lock (Hardware)
            {
                if (!enabled || !readPending)
                {
                    StandIn.Screen.Line("scanner: no read is pending, nothing read");
                    return;
                }
                if (!DecoderOn(labelType))
                {
                    StandIn.Screen.Line("scanner: the " + labelType + " decoder is off, nothing read");
                    return;
                }
                if (labelType == ScanDataCollection.LabelType.Ean128 && !config.DecoderParams.Code128.EnableEan128)
                    labelType = ScanDataCollection.LabelType.Code128;
                MoveTo(StatusData.ScannerStates.Scanning, before);
                readPending = false;
                MoveTo(StatusData.ScannerStates.Idle, after);
                idleAt = transitions;
            }
            RaiseStatus(before);
            var collection = new ScanDataCollection(ScannerResults.Success, new[] { new ScanDataCollection.ScanData(data, labelType) });
            Data?.Invoke(this, new DataEventArgs(collection));
            // Idle follows the data unless the Data handler already moved the scanner on.
            lock (Hardware)
                if (transitions != idleAt)
                    after.Clear();
            RaiseStatus(after);
        }

        bool DecoderOn(ScanDataCollection.LabelType labelType)
        {
            switch (labelType)
            {
                case ScanDataCollection.LabelType.Code39:
                    return config.DecoderParams.Code39.Enabled;
                case ScanDataCollection.LabelType.Code128:
                case ScanDataCollection.LabelType.Ean128:
                    return config.DecoderParams.Code128.Enabled;
                case ScanDataCollection.LabelType.Datamatrix:
                    return config.DecoderParams.DataMatrix.Enabled;
                default:
                    return true;
            }
        }

        static ScanDataCollection.LabelType LabelTypeOf(string symbology)
        {
            if (string.IsNullOrEmpty(symbology))
                return ScanDataCollection.LabelType.Ean13;
            foreach (ScanDataCollection.LabelType t in Enum.GetValues(typeof(ScanDataCollection.LabelType)))
                if (string.Equals(t.ToString(), symbology, StringComparison.OrdinalIgnoreCase))
                    return t;
            throw new ArgumentException("unknown symbology '" + symbology + "' (known: "
                + string.Join(", ", Enum.GetNames(typeof(ScanDataCollection.LabelType))).ToLowerInvariant() + ")");
        }

        void TurnOff(List<StatusData.ScannerStates> changes)
        {
            if (owner == this)
                owner = null;
            enabled = false;
            readPending = false;
            MoveTo(StatusData.ScannerStates.Disabled, changes);
        }

        void MoveTo(StatusData.ScannerStates next, List<StatusData.ScannerStates> changes)
        {
            if (state == next)
                return;
            state = next;
            transitions++;
            changes.Add(next);
        }

        // Raised outside the lock: the app's handler calls back into the scanner (Read on Idle).
        void RaiseStatus(List<StatusData.ScannerStates> changes)
        {
            foreach (StatusData.ScannerStates s in changes)
                Status?.Invoke(this, new StatusEventArgs(new StatusData(s)));
        }
    }
}
