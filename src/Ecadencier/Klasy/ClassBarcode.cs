/*
 * Wraps an EMDK barcode scanner. The constructor asks EMDK for its manager. When EMDK hands the
 * manager back through OnOpened, InitScanner claims the default scanner, hooks its data and status
 * events and pushes a decoder configuration. Each successful decode goes to OnScan subscribers one
 * item at a time, and the status handler submits a new read whenever the scanner turns idle, so
 * reading stays armed without further Read calls. Enable, Disable and the AutoScan pair adjust the
 * scanner afterwards, DeinitScanner and OnClosed release it, and nearly every EMDK call sits in an
 * empty catch, so failures are silent.
 */
using Android.App;
using Android.Util;
using Symbol.XamarinEMDK;
using Symbol.XamarinEMDK.Barcode;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ecadencier.Klasy
{

    /// <summary>
    /// Passes Application.Context rather than itself to EMDK and receives the manager callbacks
    /// through explicitly implemented listener members.
    /// </summary>
    public class ClassBarcode : Activity, EMDKManager.IEMDKListener
    {

        /// <summary>
        /// Set only by the OnOpened callback and cleared by OnClosed; InitScanner and DeinitScanner
        /// do nothing while it is null.
        /// </summary>
        public EMDKManager emdkManager;
        /// <summary>
        /// Raised once per decoded item of a successful scan; an exception thrown by a handler is
        /// caught for that item alone.
        /// </summary>
        public event eventScanHandler OnScan;
        /// <summary>
        /// Also works as the initialised flag: InitScanner skips all of its work while this is
        /// non-null, and DeinitScanner resets it so a later InitScanner can rebuild.
        /// </summary>
        public BarcodeManager barcodeManager;
        /// <summary>
        /// Null until InitScanner obtains the default device and null again after DeinitScanner;
        /// most public members check it before use.
        /// </summary>
        Scanner scanner;
        /// <summary>
        /// Fixed at construction; when true, InitScanner turns Code128 and EAN-128 off and switches
        /// the imager to continuous reading.
        /// </summary>
        private bool Ean128Off = false;

        public ClassBarcode()
        {
            // The manager reaches this object through OnOpened, which then runs InitScanner; the
            // returned results are not inspected.
            EMDKResults results = EMDKManager.GetEMDKManager(Application.Context, this);
            try
            {
                // Any exception from this Profile request is swallowed, so construction does not
                // fail here.
                var res = emdkManager.GetInstance(EMDKManager.FEATURE_TYPE.Profile);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same as the parameterless constructor, but the EAN-128 choice is stored first so it is
        /// already set when OnOpened triggers InitScanner.
        /// </summary>
        public ClassBarcode(bool ean128off)
        {
            Ean128Off = ean128off;
            EMDKResults results = EMDKManager.GetEMDKManager(Application.Context, this);
            try
            {
                var res = emdkManager.GetInstance(EMDKManager.FEATURE_TYPE.Profile);
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Releases the whole EMDK manager and clears the field; from then on InitScanner and
        /// DeinitScanner do nothing, while scanner and barcodeManager keep their old references.
        /// </summary>
        void EMDKManager.IEMDKListener.OnClosed()
        {
            try
            {

                if (emdkManager != null)
                {
                    emdkManager.Release();
                    emdkManager = null;
                }
            }
            catch
            {

            }
        }



        /// <summary>
        /// Stores the manager EMDK delivers and immediately claims and configures the scanner.
        /// </summary>
        void EMDKManager.IEMDKListener.OnOpened(EMDKManager emdkManager)
        {
            this.emdkManager = emdkManager;
            InitScanner();
        }

        /// <summary>
        /// Runs the same checks as Enable on a thread-pool task and returns at once, so the caller
        /// gets no sign of completion or failure.
        /// </summary>
        public void EnableInThread()
        {
            Task.Run(() =>
            {
                if (scanner != null)
                {
                    if (!scanner.IsEnabled)
                    {
                        try
                        {
                            scanner.Enable();
                        }
                        catch
                        {

                        }
                    }
                }
            });
        }

        /// <summary>
        /// Enables only when a scanner exists and is not already enabled; EMDK and other exceptions
        /// are both swallowed.
        /// </summary>
        public void Enable()
        {
            if (scanner != null)
            {
                if (!scanner.IsEnabled)
                {
                    try
                    {
                        scanner.Enable();
                    }
                    catch (EMDKException ex)
                    {
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Thread-pool version of Disable; it returns before the scanner is actually disabled.
        /// </summary>
        public void DisableInThread()
        {
            Task.Run(() =>
            {
                if (scanner != null)
                {
                    try
                    {
                        scanner.CancelRead();
                        scanner.Disable();
                    }
                    catch
                    {

                    }
                }
            });
        }
        /// <summary>
        /// Cancels any pending read before disabling; if CancelRead throws, Disable is skipped
        /// because both calls share one try block.
        /// </summary>
        public void Disable()
        {
            if (scanner != null)
            {
                try
                {
                    scanner.CancelRead();
                    scanner.Disable();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Runs only when a manager exists and no barcode manager exists yet, so repeated calls do
        /// nothing until DeinitScanner. Each setting below is assigned unconditionally, but the
        /// SetConfig flag records whether any value differed, and scanner.SetConfig is called only
        /// in that case.
        /// </summary>
        public void InitScanner()
        {
            if (emdkManager != null)
            {
                if (barcodeManager == null)
                {
                    try
                    {
                        barcodeManager = (BarcodeManager)emdkManager.GetInstance(EMDKManager.FEATURE_TYPE.Barcode);
                        // If no default device comes back, barcodeManager stays set anyway, so
                        // InitScanner does not try again until DeinitScanner clears it.
                        scanner = barcodeManager.GetDevice(BarcodeManager.DeviceIdentifier.Default);

                        if (scanner != null)
                        {
                            // The handlers are attached before Enable, so status changes from
                            // enabling already reach scanner_Status and its Idle re-read.
                            scanner.Data += scanner_Data;
                            scanner.Status += scanner_Status;
                            scanner.Enable();
                            // The configuration is read after Enable, so each check below compares
                            // against the values the device reports at that point.
                            ScannerConfig config = scanner.GetConfig();
                            bool SetConfig = false;

                            // Set config properties
                            if (config.SkipOnUnsupported != ScannerConfig.SkipOnUnSupported.None)
                            {
                                SetConfig = true;
                            }
                            config.SkipOnUnsupported = ScannerConfig.SkipOnUnSupported.None;

                            if (!config.ScanParams.DecodeLEDFeedback)
                            {
                                SetConfig = true;
                            }
                            config.ScanParams.DecodeLEDFeedback = true;

                            if (config.ReaderParams.ReaderSpecific.ImagerSpecific.PicklistEx != ScannerConfig.PicklistEx.Disabled)
                            {
                                SetConfig = true;
                            }
                            config.ReaderParams.ReaderSpecific.ImagerSpecific.PicklistEx = ScannerConfig.PicklistEx.Disabled;

                            // Enable Code39 Decoder
                            if (!config.DecoderParams.Code39.Enabled)
                            {
                                SetConfig = true;
                            }
                            config.DecoderParams.Code39.Enabled = true;
                            // These values are not compared with the current ones, so SetConfig is
                            // always forced on this path; the 500 same-symbol timeout is set for
                            // both continuous and ordinary reading, half the 1000 that setEan128
                            // writes.
                            if (Ean128Off)
                            {
                                config.DecoderParams.Code128.Enabled = false;
                                config.DecoderParams.Code128.EnableEan128 = false;

                                config.ReaderParams.ReaderSpecific.ImagerSpecific.ContinuousRead.SameSymbolTimeout = 500;
                                config.ReaderParams.ReaderSpecific.ImagerSpecific.SameSymbolTimeout = 500;
                                config.ReaderParams.ReaderSpecific.ImagerSpecific.AimType = ScannerConfig.AimType.ContinuousRead;
                                SetConfig = true;
                            }
                            else
                            {
                                // Otherwise only Code128 is switched on, and EnableEan128 and the
                                // timeouts stay as the device has them.
                                if (!config.DecoderParams.Code128.Enabled)
                                {
                                    SetConfig = true;
                                }
                                config.DecoderParams.Code128.Enabled = true;
                            }

                            if (!config.DecoderParams.DataMatrix.Enabled)
                            {
                                SetConfig = true;
                            }
                            config.DecoderParams.DataMatrix.Enabled = true;

                            // Example: with Ean128Off false on a device already holding all these
                            // values, every check is false and no SetConfig call is made.
                            if (SetConfig)
                            {
                                scanner.SetConfig(config);
                            }

                        }
                    }
                    catch (ScannerException ex)
                    {
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

        }

        /// <summary>
        /// Reverses InitScanner in order: cancel and disable, detach the handlers, release the
        /// Barcode feature, then null both fields so InitScanner can rebuild. It does nothing while
        /// emdkManager is null, so after OnClosed the fields keep their references.
        /// </summary>
        public void DeinitScanner()
        {
            if (emdkManager != null)
            {
                if (scanner != null)
                {
                    // Cancel the currently pending scan, if any.
                    try
                    {
                        if (scanner != null)
                        {
                            scanner.CancelRead();
                            scanner.Disable();
                        }
                    }
                    catch
                    {
                    }

                    // Removing the listeners.
                    try
                    {
                        // Detaching both handlers stops a released scanner from reaching
                        // scanner_Data or scanner_Status, including the automatic re-read on Idle.
                        scanner.Data -= scanner_Data;
                        scanner.Status -= scanner_Status;
                    }
                    catch (ScannerException ex)
                    {
                    }
                }

                // Release the barcode manager resources.
                if (barcodeManager != null)
                {
                    // Releases only the Barcode feature; the EMDK manager stays open for a later
                    // InitScanner.
                    emdkManager.Release(EMDKManager.FEATURE_TYPE.Barcode);
                }

                barcodeManager = null;
                scanner = null;
            }
        }

        /// <summary>
        /// Switches to the SoftAlways trigger, makes sure the scanner is enabled and submits a
        /// read; each step has its own catch, so a failed trigger change or enable does not stop
        /// the read attempt.
        /// </summary>
        public void AutoScanStart()
        {
            if (scanner == null) return;
            try
            {
                if (scanner.TriggerType != Scanner.TriggerTypes.SoftAlways)
                {
                    scanner.TriggerType = scanner.TriggerType = Scanner.TriggerTypes.SoftAlways;
                }
            }
            catch
            {

            }

            if (!scanner.IsEnabled)
            {
                try
                {
                    scanner.Enable();
                }
                catch
                {

                }
            }

            try
            {
                scanner.Read();
            }
            catch (ScannerException)
            {
            }

        }

        /// <summary>
        /// Cancels any pending read and returns to the hardware trigger without disabling the
        /// scanner, so the Idle handler in scanner_Status can still submit reads.
        /// </summary>
        public void AutoScanStop()
        {
            try
            {
                if (scanner.IsReadPending)
                {
                    scanner.CancelRead();
                }
            }
            catch
            {
            }
            try
            {

                scanner.TriggerType = scanner.TriggerType = Scanner.TriggerTypes.Hard;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each ScanData in the collection is passed to OnScan separately, so a read that returns
        /// several codes raises OnScan once per code.
        /// </summary>
        void scanner_Data(object sender, Scanner.DataEventArgs e)
        {

            ScanDataCollection given = e.P0;

            // Let's check the validity of the scanned data
            try
            {
                // Failed or null collections are dropped without notifying any subscriber.
                if ((given != null) && (given.Result == ScannerResults.Success))
                {
                    // A fairly good practice would to be to avoid performing any operations
                    // on the ScanDataCollection object outside the try block

                    try
                    {
                        IList<ScanDataCollection.ScanData> scanData = given.GetScanData();

                        foreach (ScanDataCollection.ScanData data in scanData)
                        {
                            // Be sure to not perform any long-lasting operations in this block.
                            // Any such tasks need to be offloaded into a separate thread, preferably
                            // a asynctask.
                            try
                            {
                                // The per-item catch means a handler that throws on one item does
                                // not stop the remaining items of the same scan.
                                OnScan((ScanDataCollection.ScanData)data);
                            }
                            catch
                            {

                            }

                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Keeps reading continuous: when the scanner reports Idle while it is enabled and has no
        /// read pending, a new Read is submitted, which re-arms it after each decode or cancelled
        /// read. The status text built here stays local to the method.
        /// </summary>
        void scanner_Status(object sender, Scanner.StatusEventArgs e)
        {
            string statusString = "";
            var enumValue = e.P0.State;

            if (enumValue == Symbol.XamarinEMDK.Barcode.StatusData.ScannerStates.Idle)
            {
                statusString = "Scanner is idle and ready to submit read.";
                try
                {
                    if (scanner.IsEnabled && !scanner.IsReadPending)
                    {
                        scanner.Read();
                    }
                }
                catch (ScannerException e1)
                {
                    statusString = e1.Message;
                }

            }
            if (enumValue == Symbol.XamarinEMDK.Barcode.StatusData.ScannerStates.Waiting)
            {
                statusString = "Waiting for Trigger Press to scan";
            }
            if (enumValue == Symbol.XamarinEMDK.Barcode.StatusData.ScannerStates.Scanning)
            {
                statusString = "Scanning in progress...";
            }
            if (enumValue == Symbol.XamarinEMDK.Barcode.StatusData.ScannerStates.Disabled)
            {
                statusString = "Scanner disabled";
            }
            if (enumValue == Symbol.XamarinEMDK.Barcode.StatusData.ScannerStates.Error)
            {
                statusString = "Error occurred during scanning";
            }
        }

        /// <summary>
        /// Reads straight through to the scanner with no null check, so it needs a scanner created
        /// by InitScanner.
        /// </summary>
        public bool IsReadPending
        {
            get
            {
                return (scanner.IsReadPending);
            }
        }

        /// <summary>
        /// Reads the current config, turns Code128 on or off, sets both same-symbol timeouts to
        /// 1000 and always writes the config back. EnableEan128 is not changed here, and any
        /// failure, including a missing scanner, is swallowed.
        /// </summary>
        public void setEan128(bool enable)
        {
            try
            {
                ScannerConfig config = scanner.GetConfig();
                config.DecoderParams.Code128.Enabled = enable;
                config.ReaderParams.ReaderSpecific.ImagerSpecific.ContinuousRead.SameSymbolTimeout = 1000;
                config.ReaderParams.ReaderSpecific.ImagerSpecific.SameSymbolTimeout = 1000;

                scanner.SetConfig(config);
            }
            catch
            {

            }
        }
    }
}
