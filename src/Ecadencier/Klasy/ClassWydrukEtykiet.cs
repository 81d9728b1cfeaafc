/*
 * Builds ZPL label text for Zebra printers from asset templates and sends it over Bluetooth. The
 * shelf-label methods pick a template from the size string and format flags in the static
 * Parametry. They can rewrite it for sticker or thermal-transfer media, then fill its placeholders
 * line by line in EtykietaNaPolke. Markdown stickers follow the same pattern in PrintPrzecena,
 * which only returns the text. The send helpers open a BluetoothConnection to a MAC address held
 * in Parametry, write the encoded bytes, pause and close, and swallow every exception. Most public
 * print methods start the send through Task.Run and return at once, so callers get no result or
 * error.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Usb;
using Android.OS;
using Android.Print;
using PriceChecker;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Android.Provider.Settings;
using Zebra.Sdk.Comm;


namespace Ecadencier.Klasy
{
    /// <summary>
    /// Keeps no fields, so every call reads printer addresses, label size and format flags from
    /// Parametry at call time; changing those statics between calls changes the output.
    /// </summary>
    class ClassWydrukEtykiet
    {
        /// <summary>
        /// Sets nothing on the instance, so constructing it has no side effects and any number of
        /// instances behave the same.
        /// </summary>
        public ClassWydrukEtykiet(Activity _activity)
        {

        }

        /// <summary>
        /// wysylka synchroniczna polecenia do drukarki
        /// </summary>
        /// <param name="zpl"></param>
        void SendFont(string zpl)
        {
            // Blocks the calling thread for the whole connect, write and 500 ms pause, which is
            // why PrintAnyCommandSync, its only caller here, is synchronous; any failure, such as
            // an unreachable printer, is silently dropped.
            try
            {
                // Always targets the first printer's MAC address, whatever printer name is
                // configured.
                var conn = new Zebra.Sdk.Comm.BluetoothConnection(Parametry.BTPrinterMacAddress);

                conn.Open();
                // Set after Open and before Write, so it applies to the Close at the end of this
                // block.
                conn.TimeToWaitBeforeClose = 50;
                // ASCII encoding turns any character outside 0–127 into '?', so Polish letters do
                // not survive this path, unlike the code page 1250 used by the other send helpers.
                byte[] data = System.Text.Encoding.ASCII.GetBytes(zpl);

                conn.Write(data);
                // Gives the printer time to take the buffered data before the link is closed.
                System.Threading.Thread.Sleep(500);
                conn.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs the send on a separate Java thread and returns as soon as that thread is started,
        /// so callers cannot tell whether printing succeeded; every exception inside the thread is
        /// swallowed.
        /// </summary>
        void PrintBT2_v2(string zpl)
        {
            Java.Lang.Thread printingThread = new Java.Lang.Thread(() =>
            {

                try
                {

                    // Gives this new thread its own Looper; it is quit after Close at the end of
                    // the try block.
                    Android.OS.Looper.Prepare();

                    BluetoothConnection conn = new Zebra.Sdk.Comm.BluetoothConnection(Parametry.BTPrinterMacAddress);

                    conn.Open();

                    conn.TimeToWaitBeforeClose = 50;
                    // Code page 1250 is the Windows Central European code page, so Polish letters
                    // in names and "zł" are sent as single bytes the printer template expects.
                    byte[] data = System.Text.Encoding.GetEncoding(1250).GetBytes(zpl);

                    conn.Write(data);
                    // Only 50 ms here, shorter than the 500 ms used by the other helpers, before
                    // the connection is closed.
                    Java.Lang.Thread.Sleep(50);

                    conn.Close();
                    Android.OS.Looper.MyLooper().Quit();
                }
                catch
                {

                }
            });

            printingThread.Start();
        }

        /// <summary>
        /// Same synchronous send as PrintBT2, but fixed to the second printer's MAC address; called
        /// from PrintAnyCommandNaklejki inside Task.Run.
        /// </summary>
        void PrintBT2Naklejki(string zpl)
        {
            try
            {
                var conn = new Zebra.Sdk.Comm.BluetoothConnection(Parametry.BTPrinterMacAddress2);

                conn.Open();
                byte[] data = System.Text.Encoding.GetEncoding(1250).GetBytes(zpl);

                conn.TimeToWaitBeforeClose = 50;
                conn.Write(data);

                System.Threading.Thread.Sleep(500);
                conn.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Maps a printer name to its MAC address by comparing with the two configured names; if
        /// both configured names are equal, the second address wins because its check runs last.
        /// </summary>
        void PrintBT2(string zpl, string printerName)
        {
            string TheMacAddress = "";

            if (printerName == Parametry.BTPrinterName) {TheMacAddress = Parametry.BTPrinterMacAddress; }
            if (printerName == Parametry.BTPrinterName2) { TheMacAddress = Parametry.BTPrinterMacAddress2; }

            // An unknown or empty printer name leaves the address empty, and the method returns
            // without sending anything.
            if (TheMacAddress == "")
            {
                return;
            }

            try
            {
                // Connects to whichever of the two printers was matched above; errors from here to
                // Close are caught and ignored.
                var conn = new Zebra.Sdk.Comm.BluetoothConnection(TheMacAddress);

                conn.Open();
                conn.TimeToWaitBeforeClose = 50;
                byte[] data = System.Text.Encoding.GetEncoding(1250).GetBytes(zpl);

                conn.Write(data);
                System.Threading.Thread.Sleep(500);
                conn.Close();
            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// Prints one shelf label on the first printer: resolve size, load the matching template,
        /// apply media rewrites, fill it through EtykietaNaPolke with quantity 1 and today's date,
        /// then hand the ZPL to PrintBT2_v2.
        /// </summary>
        public void PrintPolka(ClassItem printitem, ClassItemPromo ipromo, enumRodzajEtykiety rodzaj)
        {

            // A size string matching none of the four checks keeps this default, so the 52,5x38
            // template is used.
            enumRozmiarEtykiety er = enumRozmiarEtykiety.E52x38;

            if (Parametry.BTPolkaEtykietaSize == "52,5x38") { er = enumRozmiarEtykiety.E52x38; }
            if (Parametry.BTPolkaEtykietaSize == "52,5x30") { er = enumRozmiarEtykiety.E52x30; }
            if (Parametry.BTPolkaEtykietaSize == "72x50") { er = enumRozmiarEtykiety.E72x50; }
            if (Parametry.BTPolkaEtykietaSize == "52x30 (B)") { er = enumRozmiarEtykiety.E52x30_B; }


            string szablon_label;
            StreamReader reader = null;

            // EtykietaNaPolke computes dot positions only when this shared value is 200, so it is
            // set before the label is filled.
            Parametry.BTPRinterDpi = 200;

            try
            {
                // Template choice: v3 files when the new format and the Omnibus flag are both on,
                // v2 for the new format alone, v1 otherwise.
                if (Parametry.BTNowyFormatEtykiet == true)
                {
                    if (Parametry.BTZgodneOmnibus)
                    {
                        if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E72x50)  { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30_B )  { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v3.ets")); }
                    }
                    else
                    {
                        if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v2.ets")); }
                    }
                }
                else
                {
                    if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v1.ets")); }
                    if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v1.ets")); }
                    // In the old-format branch the 72x50 size still reads the v2 template file,
                    // while the other three sizes read v1.
                    if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                    if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v1.ets")); }
                }

                // er always ends up as one of the four handled sizes, so reader has been assigned
                // by this point.
                szablon_label = reader.ReadToEnd();

                // Closing errors are ignored because the template text has already been read in
                // full.
                try
                {
                    reader.Close();
                    reader.Dispose();
                }
                catch
                {

                }
            }
            catch
            {
                // A missing asset or read failure ends the call quietly with nothing printed.
                return;
            }

            if (Parametry.BTEtykietaJakoNaklejka)
            {
                // Runs before EtykietaNaPolke, so a nonzero BTEtykietaPrzesuniecie there still
                // replaces the ^LH line this step rewrites.
                szablon_label = EtykietaJakoNaklejka(szablon_label);                
            }

            if (Parametry.BTEtykietaTermotransfer)
            {
                szablon_label = EtykietaTermotransfer(szablon_label);
            }

            // Quantity 1 means "^PQ1" in the template stays unchanged.
            string etykieta_na_polke = EtykietaNaPolke(szablon_label, printitem, ipromo, rodzaj, Parametry.PolkiDrukujRozszerzone, er, DateTime.Today, 1);

            // The Task only starts the Java thread in PrintBT2_v2, so this method returns before
            // any data reaches the printer.
            var task = Task.Run(() =>
            {
                PrintBT2_v2(etykieta_na_polke);
            });
        }

        /// <summary>
        /// Builds exactly the same shelf-label ZPL as the single-item PrintPolka but returns it
        /// instead of printing; returns an empty string if the template cannot be read.
        /// </summary>
        public string PrintPolkaGetZPL(ClassItem printitem, ClassItemPromo ipromo, enumRodzajEtykiety rodzaj)
        {
            enumRozmiarEtykiety er = enumRozmiarEtykiety.E52x38;

            if (Parametry.BTPolkaEtykietaSize == "52,5x38") { er = enumRozmiarEtykiety.E52x38; }
            if (Parametry.BTPolkaEtykietaSize == "52,5x30") { er = enumRozmiarEtykiety.E52x30; }
            if (Parametry.BTPolkaEtykietaSize == "72x50") { er = enumRozmiarEtykiety.E72x50; }
            if (Parametry.BTPolkaEtykietaSize == "52x30 (B)") { er = enumRozmiarEtykiety.E52x30_B; }


            string szablon_label;
            StreamReader reader = null;

            // Needed for the same reason as in PrintPolka: positions are only computed at 200.
            Parametry.BTPRinterDpi = 200;

            try
            {
                if (Parametry.BTNowyFormatEtykiet == true)
                {
                    if (Parametry.BTZgodneOmnibus)
                    {
                        if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v3.ets")); }
                    }
                    else
                    {
                        if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v2.ets")); }
                    }
                }
                else
                {
                    if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v1.ets")); }
                    if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v1.ets")); }
                    if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                    if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v1.ets")); }
                }

                szablon_label = reader.ReadToEnd();

                try
                {
                    reader.Close();
                    reader.Dispose();
                }
                catch
                {

                }
            }
            catch
            {
                return "";
            }

            if (Parametry.BTEtykietaJakoNaklejka)
            {
                szablon_label = EtykietaJakoNaklejka(szablon_label);                
            }

            if (Parametry.BTEtykietaTermotransfer)
            {
                szablon_label = EtykietaTermotransfer(szablon_label);
            }

            string etykieta_na_polke = EtykietaNaPolke(szablon_label, printitem, ipromo, rodzaj, Parametry.PolkiDrukujRozszerzone, er, DateTime.Today, 1);

          
            // The result contains one label with "^PQ1" left as in the template.
            return etykieta_na_polke;
        }

        /// <summary>
        /// Variant of PrintPolka that takes the label size and extended-flags switch as arguments
        /// and sends to the named printer through PrintBT2; template format flags and media
        /// rewrites still come from Parametry.
        /// </summary>
        public void PrintPolkaWithPrinterName(ClassItem printitem, ClassItemPromo ipromo, enumRodzajEtykiety rodzaj, string printerName, string BTPolkaEtykietaSize, int BTPRinterDpi,bool PolkiDrukujRozszerzone)
        {
            enumRozmiarEtykiety er = enumRozmiarEtykiety.E52x38;

            // Same size mapping as the other methods, but read from the argument rather than
            // Parametry.
            if (BTPolkaEtykietaSize == "52,5x38") { er = enumRozmiarEtykiety.E52x38; }
            if (BTPolkaEtykietaSize == "52,5x30") { er = enumRozmiarEtykiety.E52x30; }
            if (BTPolkaEtykietaSize == "72x50") { er = enumRozmiarEtykiety.E72x50; }
            if (BTPolkaEtykietaSize == "52x30 (B)") { er = enumRozmiarEtykiety.E52x30_B; }

            string szablon_label;
            StreamReader reader = null;

            // Sets the shared value to 200, as the other shelf-label methods do, before the fill
            // step.
            Parametry.BTPRinterDpi = 200;

            try
            {
                if (Parametry.BTNowyFormatEtykiet == true)
                {
                    if (Parametry.BTZgodneOmnibus)
                    {
                        if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v3.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v3.ets")); }
                    }
                    else
                    {
                        if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v2.ets")); }
                    }
                }
                else
                {
                    if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v1.ets")); }
                    if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v1.ets")); }
                    if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                    if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v1.ets")); }
                }

                szablon_label = reader.ReadToEnd();

                try
                {
                    reader.Close();
                    reader.Dispose();
                }
                catch
                {

                }
            }
            catch
            {
                return;
            }

            if (Parametry.BTEtykietaJakoNaklejka)
            {
                szablon_label = EtykietaJakoNaklejka(szablon_label);
            }

            if (Parametry.BTEtykietaTermotransfer)
            {
                szablon_label = EtykietaTermotransfer(szablon_label);
            }

            // Passes the caller's PolkiDrukujRozszerzone instead of the Parametry value, so the
            // extended flag line follows the argument.
            string etykieta_na_polke = EtykietaNaPolke(szablon_label, printitem, ipromo, rodzaj, PolkiDrukujRozszerzone, er, DateTime.Today, 1);

            // PrintBT2 blocks for the connection and 500 ms pause, so it is moved onto a pool
            // thread; an unknown printerName makes it return without sending.
            var task = Task.Run(async () =>
            {
                PrintBT2(etykieta_na_polke, printerName);
            });



        }

        /// <summary>
        /// Batch version: builds one label per index and joins them into a single ZPL string sent
        /// in one connection. All four lists must have at least ipromo.Count elements, because each
        /// is indexed by the same i.
        /// </summary>
        public void PrintPolka(List<ClassItem> printitem, List<ClassItemPromo> ipromo, List<enumRodzajEtykiety> rodzaj, List<int> ilosci_etykiet)
        {

            enumRozmiarEtykiety er = enumRozmiarEtykiety.E52x38;

            if (Parametry.BTPolkaEtykietaSize == "52,5x38") { er = enumRozmiarEtykiety.E52x38; }
            if (Parametry.BTPolkaEtykietaSize == "52,5x30") { er = enumRozmiarEtykiety.E52x30; }
            if (Parametry.BTPolkaEtykietaSize == "72x50") { er = enumRozmiarEtykiety.E72x50; }
            if (Parametry.BTPolkaEtykietaSize == "52x30 (B)") { er = enumRozmiarEtykiety.E52x30_B; }

            // With no first printer configured, nothing is built or sent.
            if (Parametry.BTPrinterName == "")
            {
                return;
            }

            string szablon_label;
            StreamReader reader = null;

            Parametry.BTPRinterDpi = 200;

            string etykiety = "";

            // The template is re-read and re-rewritten for every item, so each label starts from a
            // clean copy.
            for (int i = 0; i < ipromo.Count; i++)
            {


                try
                {
                    if (Parametry.BTNowyFormatEtykiet == true)
                    {
                        if (Parametry.BTZgodneOmnibus)
                        {
                            if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v3.ets")); }
                            if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v3.ets")); }
                            if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v3.ets")); }
                            if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v3.ets")); }
                        }
                        else
                        {
                            if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v2.ets")); }
                            if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v2.ets")); }
                            if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                            if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v2.ets")); }
                        }
                    }
                    else
                    {
                        if (er == enumRozmiarEtykiety.E52x38) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x38.v1.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30.v1.ets")); }
                        if (er == enumRozmiarEtykiety.E72x50) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_72x50.v2.ets")); }
                        if (er == enumRozmiarEtykiety.E52x30_B) { reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/cn_52x30(B).v1.ets")); }
                    }

                    szablon_label = reader.ReadToEnd();

                    try
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                    catch
                    {

                    }
                }
                catch
                {
                    // A template failure on any item abandons the whole batch, including labels
                    // already built.
                    return;
                }

                if (Parametry.BTEtykietaJakoNaklejka)
                {
                    szablon_label = EtykietaJakoNaklejka(szablon_label);                    
                }

                if (Parametry.BTEtykietaTermotransfer)
                {
                    szablon_label = EtykietaTermotransfer(szablon_label);
                }

                // ilosci_etykiet[i] becomes the ^PQ count, so each item can print a different
                // number of copies.
                string etykieta_na_polke = EtykietaNaPolke(szablon_label, printitem[i], ipromo[i], rodzaj[i],
                    Parametry.PolkiDrukujRozszerzone, er, DateTime.Today, ilosci_etykiet[i]);

                // Every label except the last has the exact text "^MMT,N\r\n" removed, so that
                // command appears only in the final label of the batch; the "\r" is still present
                // because lines are split on '\n' only.
                if (i != printitem.Count - 1)
                {
                    etykieta_na_polke = etykieta_na_polke.Replace("^MMT,N\r\n", "");      
                }
                // Labels are concatenated in list order; with an empty list the loop does not run
                // and an empty string is still sent.
                etykiety += etykieta_na_polke;
            }          

            var task = Task.Run(() =>
            {
                PrintBT2_v2(etykiety);
            });
        }

        /// <summary>
        /// wypełnia szablon etykiety na półkę danymi towaru
        /// </summary>
        /// <param name="szablon"></param>
        /// <param name="item"></param>
        /// <param name="rodzaj"></param>
        /// <param name="rozszerzone"></param>
        public string EtykietaNaPolke(string szablon, ClassItem item, ClassItemPromo ipromo, enumRodzajEtykiety rodzaj, bool rozszerzone, enumRozmiarEtykiety rozmiarEtykiety, DateTime data_utworzenia, int ile)
        {
            //liczę szerokość birtu w dots
            int szBitu = 0;
            // Dots per millimetre; with szBitu this gives the label width in dots, 52 × 8 = 416
            // for the 52 mm sizes.
            int dpiNasze = 0;


            // At any other dpi value both szBitu and dpiNasze stay 0, which makes every computed x
            // position collapse toward zero or negative values; the callers in this class set 200
            // first.
            if (Parametry.BTPRinterDpi == 200)
            {
                //w bicie jest 8 dots 
                dpiNasze = 8;

                szBitu = 52;

                if (rozmiarEtykiety == enumRozmiarEtykiety.E72x50)
                {
                
                    szBitu = 72;
                    // Changes the shared flag, so this call and all later calls use new-format
                    // widths, and later template selection picks v2 or v3 files even if the old
                    // format was configured.
                    Parametry.BTNowyFormatEtykiet = true; //musi być ustawiony
                }
            }


            string nowa_etykieta = "";

            //flagi
            string napisRozsz = "";

            // Builds a pipe-separated flag string, e.g. Zarzad "Reappro", FaceLiczba 3,
            // IsCieszyCenka true, IlewCOLI 12, aktywny "tak" gives "R|3|IT|12|A"; a Zarzad value
            // matching none of the three adds no prefix.
            if (rozszerzone)
            {
                if (item.Zarzad == "Reappro") { napisRozsz += "R"; }
                if (item.Zarzad == "St.Mag.") { napisRozsz += "St"; }
                if (item.Zarzad == "") { napisRozsz += "B"; }

                napisRozsz += "|";
                int i = item.FaceLiczba; napisRozsz += (i == 0 ? "-" : i.ToString());

                napisRozsz += "|";
                napisRozsz += (item.IsCieszyCenka ? "IT" : "-");
                napisRozsz += "|";
                napisRozsz += (item.IlewCOLI == 0 ? "-" : item.IlewCOLI.ToString());
                napisRozsz += "|";
                // ToUpper makes the "TAK" check case-insensitive, so "tak" and "Tak" both give
                // "A".
                napisRozsz += (item.aktywny.ToUpper() == "TAK" ? "A" : "-");
            }

            //tablica szerokoście cyfr
            int[] tabSzCyfr = new int[10];
            // Per-digit widths for the new format, indexed by digit value; the int table above
            // serves the old format in the same way.
            float[] tabSzCyfr_v2 = new float[10];

            tabSzCyfr[0] = 7;
            tabSzCyfr[1] = 5;
            tabSzCyfr[2] = 6;
            tabSzCyfr[3] = 6;
            tabSzCyfr[4] = 7;
            tabSzCyfr[5] = 7;
            tabSzCyfr[6] = 6;
            tabSzCyfr[7] = 5;
            tabSzCyfr[8] = 7;
            tabSzCyfr[9] = 7;

            //szerokość przecinka w dots
            int szPrz = 3;

            //szerokość zł
            int szZl = 4;

            //odległość
            int odleglosc = 13;

            // Passed into the template as "_width" for the integer price part; raised to 180 for
            // prices under 10 and for the 72x50 size.
            int bitLewaKolumna = 140;

            if (Parametry.BTNowyFormatEtykiet == true)
            {
                szPrz = 4;

                tabSzCyfr_v2[0] = 9.25f;
                tabSzCyfr_v2[1] = 6.75f;
                tabSzCyfr_v2[2] = 8.75f;
                tabSzCyfr_v2[3] = 9.25f;
                tabSzCyfr_v2[4] = 8.75f;
                tabSzCyfr_v2[5] = 9.25f;
                tabSzCyfr_v2[6] = 9.5f;
                tabSzCyfr_v2[7] = 6.75f;
                tabSzCyfr_v2[8] = 9.25f;
                tabSzCyfr_v2[9] = 9.5f;


                //szersze cyfry dla cen < 10
                if (item.CenaSprzedazy < 10)
                {
                    // Prices below 10 have one integer digit, so a wider set of digit widths is
                    // used and the later x positions shift accordingly.
                    tabSzCyfr_v2[0] = 12;
                    tabSzCyfr_v2[1] = 9.25f;
                    tabSzCyfr_v2[2] = 12;
                    tabSzCyfr_v2[3] = 12;
                    tabSzCyfr_v2[4] = 12;
                    tabSzCyfr_v2[5] = 12;
                    tabSzCyfr_v2[6] = 12;
                    tabSzCyfr_v2[7] = 9;
                    tabSzCyfr_v2[8] = 12;
                    tabSzCyfr_v2[9] = 12.25f;

                    szPrz = 4;
                    bitLewaKolumna = 180;
                }
            }


            //liczę szerokość ceny
            int bitGoraPrawaKolumna = 0;
            // Set but not read further on in this method.
            int plDrukWysokosc = 0;

            // Width of the integer price digits alone, used to place the cents and "zł" after it
            // in the new format; it stays 0 in the old format.
            int bitGoraPrawaKolumna2 = 0;
            int szCena2 = 0;

            // Subtracted from every new-format x position; 24 by default, 40 for 72x50.
            int szCena3 = 24;

            //for e72x50compact
            if (rozmiarEtykiety == enumRozmiarEtykiety.E72x50)
            {
                szCena3 = 40;

                bitLewaKolumna = 180;

                szPrz = 12;

                szZl = 4;

                odleglosc = 13;

                // For 72x50, the gap after the integer part is 10 below a price of 100 and 12
                // otherwise.
                if (item.CenaSprzedazy < 100)
                {
                    szPrz = 10;
                }
            }



            string cenaBBK2 = item.CenaSprzedazy.ToString("0.00");

            int ile_wywalic = cenaBBK2.Length;

            float widthCyfraZl = 0;
            float widthCyfraGr = 0;
            if (Parametry.BTNowyFormatEtykiet)
            {
                // Only the integer part is measured, because the new format prints cents
                // separately; the cast truncates toward zero, so 12.50 gives "12".
                string cenaStr = ((int)item.CenaSprzedazy).ToString();

                for (int q = 0; q < cenaStr.Length; q++)
                {
                    char temp = cenaStr[q];

                    // Each character is parsed as a digit to index the table, so the string must
                    // contain only digits 0–9; both sums grow identically.
                    widthCyfraZl = widthCyfraZl + tabSzCyfr_v2[int.Parse(temp.ToString())];
                    widthCyfraGr = widthCyfraGr + tabSzCyfr_v2[int.Parse(temp.ToString())];
                }

                // Worked example, new format, 52x38, price 12.50: digit widths 6.75 + 8.75 = 15.5,
                // cast to 15 for both values.
                bitGoraPrawaKolumna = (int)widthCyfraZl;
                bitGoraPrawaKolumna2 = (int)widthCyfraGr;

                bitGoraPrawaKolumna = bitGoraPrawaKolumna + szPrz;

                plDrukWysokosc = bitGoraPrawaKolumna;

                // Continuing the example: 15 + 4 (gap) = 19, + 13 = 32, then + 4 for "zł" gives
                // 36.
                bitGoraPrawaKolumna += odleglosc; // rozmiar pomiedzy mwzy ceną, a zł                
              



                bitGoraPrawaKolumna += szZl;

            }
            else
            {

                // Old format measures the full "0.00" string; the comma from a Polish culture is
                // replaced with '.', so the '.' branch below catches it.
                cenaBBK2 = item.CenaSprzedazy.ToString("0.00").Replace(",", ".");


                for (int q = 0; q < cenaBBK2.Length; q++)
                {

                    char temp = cenaBBK2[q];
                    if (temp == '.')
                    {
                        bitGoraPrawaKolumna += szPrz;
                    }
                    else
                    {
                        // Old-format example, 12.50: 5 + 6 + 3 + 7 + 7 = 28, then + 4 for "zł"
                        // gives 32.
                        bitGoraPrawaKolumna += tabSzCyfr[int.Parse(temp.ToString())];
                    }

                }


                bitGoraPrawaKolumna += szZl; //stale jest zl
            }

            // Splitting on '\n' leaves a trailing '\r' on each line of a CRLF template, and
            // rejoining with "\n" restores CRLF. Each line then goes through every placeholder
            // check in turn, so one line may receive several replacements.
            foreach (var line in szablon.Split('\n'))
            {
                string nowa_linia = line;

                // liczba po ilu labelek ma wyskoczyc
                if (nowa_linia.Contains("^PQ1"))
                {
                    // With ile 3, "^PQ1" becomes "^PQ3", the number of copies printed.
                    nowa_linia = nowa_linia.Replace("^PQ1", "^PQ" + ile);
                }

                if (nowa_linia.Contains("^LH") && Parametry.BTEtykietaPrzesuniecie != 0)
                {
                    // Replaces the whole label-home line with a vertical shift in dots, e.g.
                    // offset 2 × 8 gives "^LH0,16"; the "\r" keeps the CRLF ending.
                    nowa_linia = "^LH0," + (Parametry.BTEtykietaPrzesuniecie * dpiNasze) + "\r";
                }


                //nazwa towaru                         
                if (nowa_linia.Contains("_nazwa_towaru_"))
                {
                    nowa_linia = nowa_linia.Replace("_nazwa_towaru_", item.Nazwa);
                }


                //cena towaru
                if (nowa_linia.Contains("_cena_towaru"))
                {
                    if (nowa_linia.Contains("_cena_towaru1_"))
                    {
                        if (Parametry.BTNowyFormatEtykiet == true)
                        {
                            // Prints the integer part followed by a dot, e.g. "12." for 12.50.
                            nowa_linia = nowa_linia.Replace("_cena_towaru1_", ((int)item.CenaSprzedazy).ToString("") + ".");

                            // For the example: 416 − 36 × 8 − 24 = 104 dots, so the price block
                            // ends the same distance from the right edge whatever its width.
                            nowa_linia = nowa_linia.Replace("_x", (szBitu * dpiNasze - bitGoraPrawaKolumna * dpiNasze - szCena3).ToString());
                            nowa_linia = nowa_linia.Replace("_width", (bitLewaKolumna).ToString());


                        }
                        else
                        {
                            nowa_linia = nowa_linia.Replace("_cena_towaru1_", item.CenaSprzedazy.ToString("0.00").Replace(",", "."));

                            // Old-format example: 416 − 32 × 8 = 160 dots for the full "12.50".
                            nowa_linia = nowa_linia.Replace("_x", (szBitu * dpiNasze - bitGoraPrawaKolumna * dpiNasze).ToString());
                        }


                    }

                    if (nowa_linia.Contains("_cena_towaru2_"))
                    {
                        if (Parametry.BTNowyFormatEtykiet == true)
                        {
                            // The fractional part times 100 is truncated to an int and padded to
                            // two digits, so 12.50 gives "50" and 3.05 would give "05".
                            nowa_linia = nowa_linia.Replace("_cena_towaru2_", ((int)((item.CenaSprzedazy - (int)item.CenaSprzedazy) * 100)).ToString("00"));

                            // For the example: 416 − 288 + 15 × 8 + 4 × 8 − 24 = 256, i.e. just
                            // right of the integer part and the gap.
                            nowa_linia = nowa_linia.Replace("_x", (szBitu * dpiNasze - bitGoraPrawaKolumna * dpiNasze + bitGoraPrawaKolumna2 * dpiNasze + szPrz * dpiNasze - szCena3).ToString());
                        }
                        else
                        {
                            nowa_linia = nowa_linia.Replace("_cena_towaru2_", "");

                            // Old format prints the whole price in the first field, so this field
                            // gets empty text and its x uses only the right-column width, since
                            // bitGoraPrawaKolumna2 is 0 there.
                            nowa_linia = nowa_linia.Replace("_x", (szBitu * dpiNasze - bitGoraPrawaKolumna * dpiNasze + bitGoraPrawaKolumna2 * dpiNasze).ToString());
                        }


                    }



                    if (nowa_linia.Contains("_cena_towaru3_"))
                    {
                        // The "zł" text goes out through the code page 1250 send path; SendFont's
                        // ASCII encoding would turn it into "z?".
                        nowa_linia = nowa_linia.Replace("_cena_towaru3_", "zł");

                        if (Parametry.BTNowyFormatEtykiet == true)
                        {
                            int f = 1;

                            // For the example: 256 + 13 × 8 + 1 × 8 = 368 dots, placing "zł" after
                            // the cents.
                            nowa_linia = nowa_linia.Replace("_x", (szBitu * dpiNasze - bitGoraPrawaKolumna * dpiNasze + bitGoraPrawaKolumna2 * dpiNasze + szPrz * dpiNasze + odleglosc * dpiNasze - szCena3 + f * dpiNasze).ToString());

                        }
                        else
                        {
                            // Old format puts "zł" at a fixed spot: 416 − 3 × 8 − 8 = 384 dots.
                            nowa_linia = nowa_linia.Replace("_x", (szBitu * dpiNasze - szPrz * dpiNasze - 8).ToString());
                        }

                    }
                }

                //data
                if (nowa_linia.Contains("_data_etykiety_"))
                {
                    // Invariant culture keeps the dots as written, e.g. "05.03.24" style
                    // day.month.two-digit-year.
                    nowa_linia = nowa_linia.Replace("_data_etykiety_", data_utworzenia.ToString("dd.MM.yy", System.Globalization.CultureInfo.InvariantCulture));

                }

                //jednostka miary
                if (nowa_linia.Contains("_jm_"))
                {
                    nowa_linia = nowa_linia.Replace("_jm_", item.JMGorna);
                }

                //barkod
                if (nowa_linia.Contains("_barcode_"))
                {
                    // Codes of 8 characters are switched to an EAN-8 barcode command; any other
                    // length is inserted unchanged.
                    nowa_linia = WstawBarcode(nowa_linia, item.EAN);
                }

                if (nowa_linia.Contains("_dlv_"))
                {
                    // A DLV of 0 leaves the field blank rather than printing "0".
                    nowa_linia = nowa_linia.Replace("_dlv_", item.DLV == 0 ? "" : item.DLV.ToString());
                }


                // The 2D code carries the EAN and the price with a dot, separated by a semicolon;
                // when the setting is off the whole line is dropped.
                if (nowa_linia.Contains("_barcode2D_"))
                {
                    if (Parametry.BTPrinter2DKontrolny)
                    {
                        //barkod
                        nowa_linia = nowa_linia.Replace("_barcode2D_", item.EAN + ";" + item.CenaSprzedazy.ToString("0.00").Replace(",", "."));

                    }
                    else
                    {
                        nowa_linia = "";
                    }
                }

                //producent
                if (nowa_linia.Contains("_producent_"))
                {
                    nowa_linia = nowa_linia.Replace("_producent_", item.MarkaNaWydruk);
                }

                //kraj pochodzenia
                if (nowa_linia.Contains("_kraj_pochodzenia_"))
                {
                    // Country of origin wins; with no country, a positive deposit is shown
                    // instead, and with neither the line is removed.
                    string kraj = item.KrajPochodzenia;

                    if (kraj != "")
                    {
                        nowa_linia = nowa_linia.Replace("_kraj_pochodzenia_", item.KrajPochodzenia);
                    }
                    else
                    {
                        if (item.Kaucja > 0)
                        {
                            nowa_linia = nowa_linia.Replace("_kraj_pochodzenia_", "+ kaucja " + item.Kaucja.ToString("0.00") + " zl");
                        }
                        else
                        {
                            nowa_linia = "";
                        }
                    }
                }

                //przelicznik
                if (nowa_linia.Contains("_przelicznik_"))
                {
                    nowa_linia = nowa_linia.Replace("_przelicznik_", item.CenaZaJM_Napis);
                }

                // Either fills the flag string built earlier or blanks the placeholder, so
                // "_rozszerzone_" never reaches the printer literally.
                if (rozszerzone)
                {
                    if (nowa_linia.Contains("_rozszerzone_"))
                    {
                        nowa_linia = nowa_linia.Replace("_rozszerzone_", napisRozsz);

                    }

                }
                else
                {
                    if (nowa_linia.Contains("_rozszerzone_"))
                    {
                        nowa_linia = nowa_linia.Replace("_rozszerzone_", "");

                    }
                }



                // Promo labels keep the old price, dates and lowest-price lines; the same-price
                // kind first strips some of them, and the general promo block below then finds
                // nothing left to fill there.
                if (rodzaj == enumRodzajEtykiety.Promocyjna || rodzaj == enumRodzajEtykiety.PromocyjnaTaSamaCena)
                {
                    if (rodzaj == enumRodzajEtykiety.PromocyjnaTaSamaCena)
                    {
                        if (nowa_linia.Contains("_cena_stara_"))
                        {
                            nowa_linia = nowa_linia.Replace("_cena_stara_", "");
                        }

                        // ^GD draws a diagonal line; dropping it removes the strike-through
                        // graphic when the price is unchanged.
                        if (nowa_linia.Contains("^GD"))
                        {
                            nowa_linia = "";
                        }


                        // Marks same-price promotions by appending " ***" after the PROMO text.
                        if (nowa_linia.Contains("FDPROMO"))
                        {
                            nowa_linia = nowa_linia.Replace("FDPROMO", "FDPROMO ***");
                        }


                        // add [30]NajniższaCena30




                        if (nowa_linia.Contains("_najnizsza30_"))
                        {
                            nowa_linia = nowa_linia.Replace("_najnizsza30_", "");
                        }

                        if (nowa_linia.Contains("_cena_regularna_"))
                        {
                            nowa_linia = nowa_linia.Replace("_cena_regularna_", "");
                        }
                    }


                    //cena stara
                    if (nowa_linia.Contains("_cena_stara_"))
                    {

                        // The old price is formatted with a dot and "zł", e.g. 15.99zł.
                        nowa_linia = nowa_linia.Replace("_cena_stara_",
                            ipromo.stara.ToString("0.00").Replace(",", ".") + "zł");

                    }

                    //data start
                    if (nowa_linia.Contains("_data_od_"))
                    {
                        // Invariant culture keeps the slashes literal, giving dd/MM/yyyy
                        // regardless of device locale.
                        nowa_linia = nowa_linia.Replace("_data_od_",
                            ipromo.data_start.ToString("dd/MM/yyyy",
                            System.Globalization.CultureInfo.InvariantCulture));

                    }

                    //data end
                    if (nowa_linia.Contains("_data_do_"))
                    {
                        nowa_linia = nowa_linia.Replace("_data_do_",
                            ipromo.data_end.ToString("dd/MM/yyyy",
                            System.Globalization.CultureInfo.InvariantCulture));

                    }

                    if (nowa_linia.Contains("_najnizsza30_"))
                    {
                        // add [30]NajniższaCena30
                        string row_text = item.NajnizszaCena30DniTextNaEtykiete();
                        // An empty text blanks the placeholder; otherwise " zł" is appended to the
                        // text from the item.
                        nowa_linia = nowa_linia.Replace("_najnizsza30_", row_text == "" ? "" : item.NajnizszaCena30DniTextNaEtykiete() + " zł");



                    }
                    if (nowa_linia.Contains("_cena_regularna_"))
                    {
                        nowa_linia = nowa_linia.Replace("_cena_regularna_", "cena regularna");
                    }


                }
                else
                {
                    //cena stara
                    if (nowa_linia.Contains("_cena_stara_"))
                    {
                        // Regular labels drop the old-price, diagonal-line and start-date lines
                        // entirely, though the newline is still written, leaving a blank line.
                        nowa_linia = "";

                    }

                    if (nowa_linia.Contains("^GD"))
                    {
                        nowa_linia = "";
                    }

                    //data start
                    if (nowa_linia.Contains("_data_od_"))
                    {
                        nowa_linia = "";
                    }



                    if (nowa_linia.Contains("_najnizsza30_"))
                    {
                        nowa_linia = nowa_linia.Replace("_najnizsza30_", "");
                    }
                    if (nowa_linia.Contains("_cena_regularna_"))
                    {
                        nowa_linia = nowa_linia.Replace("_cena_regularna_", "");
                    }
                }

                // Lines emptied above still add a "\n", and the result ends with one extra "\n"
                // after the last template line.
                nowa_etykieta = nowa_etykieta + nowa_linia + "\n";

            }



            return nowa_etykieta;

        }


        /// <summary>
        /// wysyłka bezpośrednia - bez jakiegoko zapamietania
        /// </summary>
        /// <param name="tekst"></param>
        /// <param name="BTPrinterName"></param>
        /// <param name="BTPrinterPort"></param>
        /// <param name="BTPrinterBaudrate"></param>
        public void PrintAnyCommand(string tekst, string BTPrinterName, string BTPrinterPort, int BTPrinterBaudrate)
        {
            // Checks the first printer's name, then sends the raw text to the first printer's MAC
            // address through PrintBT2_v2.
            if (Parametry.BTPrinterName == "")
            {
                return;
            }

            // Fire-and-forget: the Task only starts the Java thread, so the caller returns before
            // sending begins.
            var task = Task.Run(() => PrintBT2_v2(tekst));
        }

        /// <summary>
        /// wysyłka bezpośrednia - bez jakiegoko zapamietania
        /// </summary>
        /// <param name="tekst"></param>
        /// <param name="BTPrinterName"></param>
        /// <param name="BTPrinterPort"></param>
        /// <param name="BTPrinterBaudrate"></param>
        public void PrintAnyCommandNaklejki(string tekst, string BTPrinterName, string BTPrinterPort, int BTPrinterBaudrate)
        {
            // Targets the second printer: the name check and the MAC address used by
            // PrintBT2Naklejki both come from the second-printer settings.
            if (Parametry.BTPrinterName2 == "")
            {
                return;
            }

            // PrintBT2Naklejki blocks for the connection and its 500 ms pause, so it runs on a
            // pool thread; errors are swallowed there.
            var task = Task.Run(async () =>
            {
                PrintBT2Naklejki(tekst);
            });
        }


        /// <summary>
        /// drukowanie naklejki przeceny
        /// </summary>
        /// <param name="cena_stara"></param>
        /// <param name="cena_nowa"></param>
        /// <param name="item"></param>
        /// <param name="ile_etykiet"></param>
        /// <param name="przyczyna"></param>
        /// <param name="data_waznosci"></param>
        /// <param name="typ_naklejki"></param>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public string PrintPrzecena(decimal cena_stara, decimal cena_nowa, ClassItem item, int ile_etykiet, string przyczyna, DateTime data_waznosci, string typ_naklejki, string barcode, bool bezPrzeceny, bool BezCeny)
        {
            // Builds a markdown sticker from a fixed 200 dpi template and returns the ZPL without
            // sending it; an empty return means the template could not be read.
            string szablon_przeceny = "";

            StreamReader reader = null;


            try
            {
                // Any read failure is swallowed, leaving the template empty and triggering the
                // early return below.
                reader = new StreamReader(Android.App.Application.Context.Assets.Open("szablony/przecena(200dpi).ets"));
                szablon_przeceny = reader.ReadToEnd();

                reader.Close();
            }
            catch
            {

            }

            // Dispose runs outside the try, so the reader is released even when reading failed
            // after it was opened.
            if (reader != null) { reader.Dispose(); }


            if (szablon_przeceny == "")
            {
                return "";
            }

            string nowa_etykieta_przeceny = "";
            // Same line-by-line fill as EtykietaNaPolke; the bezPrzeceny and BezCeny flags decide
            // which lines are blanked.
            foreach (var line in szablon_przeceny.Split('\n'))
            {
                string nowa_linia = line;

                //do the ilosci etykiet
                if (nowa_linia.Contains("^PQ"))
                {
                    // Every "^PQ" on the line gets the count appended, e.g. 2 gives "^PQ2".
                    nowa_linia = nowa_linia.Replace("^PQ", "^PQ" + ile_etykiet);
                }

                //powody przeceny
                if (nowa_linia.Contains("_powod_przeceny_"))
                {
                    // With bezPrzeceny the reason, old price, expiry date, sticker type and
                    // percent lines are all blanked, leaving a plain price sticker.
                    if (bezPrzeceny)
                    {
                        nowa_linia = "";
                    }
                    else
                    {
                        nowa_linia = nowa_linia.Replace("_powod_przeceny_", przyczyna);
                    }
                }

                //nazwa towaru                         
                if (nowa_linia.Contains("_nazwa_towaru_"))
                {
                    nowa_linia = nowa_linia.Replace("_nazwa_towaru_", item.Nazwa);
                }

                //producent
                if (nowa_linia.Contains("_producent_"))
                {
                    nowa_linia = nowa_linia.Replace("_producent_", item.MarkaNaWydruk);
                }

                //cena stara
                if (nowa_linia.Contains("_cena_stara_"))
                {
                    // The old price is shown only when both bezPrzeceny and BezCeny are false.
                    if (bezPrzeceny)
                    {
                        nowa_linia = "";
                    }
                    else
                    {
                        if (BezCeny)
                        {
                            nowa_linia = "";
                        }
                        else
                        {
                            nowa_linia = nowa_linia.Replace("_cena_stara_", cena_stara.ToString("0.00") + "zł");
                        }
                    }
                }

                //cena nowa
                if (nowa_linia.Contains("_cena_nowa_"))
                {
                    if (bezPrzeceny)
                    {
                        if (BezCeny)
                        {
                            nowa_linia = "";
                        }
                        else
                        {
                            // With no markdown, the "new price" field shows cena_stara, i.e. the
                            // unchanged price.
                            nowa_linia = nowa_linia.Replace("_cena_nowa_", cena_stara.ToString("0.00") + "zł");
                        }
                    }
                    else
                    {
                        if (BezCeny)
                        {
                            nowa_linia = "";
                        }
                        else
                        {
                            nowa_linia = nowa_linia.Replace("_cena_nowa_", cena_nowa.ToString("0.00") + "zł");
                        }
                    }
                }

                //data waznosci
                if (nowa_linia.Contains("_data_waznosci_"))
                {
                    if (bezPrzeceny)
                    {
                        nowa_linia = "";
                    }
                    else
                    {
                        // "yyyy.MM.dd" has literal dots, so the date reads e.g. 2024.03.05 style
                        // on any locale.
                        nowa_linia = nowa_linia.Replace("_data_waznosci_", data_waznosci.Date.ToString("yyyy.MM.dd"));
                    }
                }

                //typ_naklejki
                if (nowa_linia.Contains("_typ_naklejki_"))
                {
                    if (bezPrzeceny)
                    {
                        nowa_linia = "";
                    }
                    else
                    {
                        nowa_linia = nowa_linia.Replace("_typ_naklejki_", typ_naklejki);
                    }
                }

                //barkod
                if (nowa_linia.Contains("_barcode_"))
                {
                    // Uses the barcode argument rather than item.EAN, with the same 8-character
                    // rule as shelf labels.
                    nowa_linia = WstawBarcode(nowa_linia, barcode);
                }

                //jeżeli towar jest ważony/metrowy
                string przelicznik = "";
                // Only items with a unit set get the per-unit line; e.g. cena_nowa 5.00 with
                // przelicznik 0.5 gives "=10.00zł". A zero przelicznik with a non-empty unit
                // throws out of the method.
                if (item.jm != "")
                {
                    przelicznik = "CENA ZA " + item.JMDoEtykiety + "=" + decimal.Divide(cena_nowa, item.przelicznik).ToString("0.00") + "zł";
                }


                int procent_przeceny = 100;
                // Truncated toward zero, e.g. 10.00 → 7.50 gives 25. It is computed for every line
                // even when unused, so a zero cena_stara throws DivideByZeroException out of
                // PrintPrzecena whatever the flags.
                procent_przeceny = (int)(decimal.Divide(cena_stara - cena_nowa, cena_stara) * 100);

                // BezCeny blanks the per-unit line; without a markdown the item's own per-unit
                // text is used, otherwise the value computed from the new price.
                if (nowa_linia.Contains("_przelicznik_nowy_"))
                {
                    if (BezCeny)
                    {
                        nowa_linia = "";
                    }
                    else if (bezPrzeceny)
                    {
                        nowa_linia = nowa_linia.Replace("_przelicznik_nowy_", item.CenaZaJM_Napis);
                    }
                    else
                    {
                        nowa_linia = nowa_linia.Replace("_przelicznik_nowy_", przelicznik);
                    }
                }

                if (nowa_linia.Contains("_procent_"))
                {
                    if (bezPrzeceny)
                    {
                        nowa_linia = "";
                    }
                    else
                    {
                        nowa_linia = nowa_linia.Replace("_procent_", procent_przeceny.ToString() + "%");
                    }
                }

                // Also removes fixed template lines by case-insensitive text match, plus every ^GB
                // box, so no markdown text or frame remains.
                if (bezPrzeceny)
                {
                    // ToLower lets these checks match the template text whatever its letter case.
                    if (nowa_linia.ToLower().Contains("fdważne do:")) { nowa_linia = ""; }
                    if (nowa_linia.ToLower().Contains("fdtaniej o")) { nowa_linia = ""; }
                    if (nowa_linia.ToLower().Contains("^gb")) { nowa_linia = ""; }

                }

                // As in EtykietaNaPolke, blanked lines still contribute a newline.
                nowa_etykieta_przeceny = nowa_etykieta_przeceny + nowa_linia + "\n";

            }


            return nowa_etykieta_przeceny;
        }

        /// <summary>
        /// przestawia szablon na druk jako naklejka
        /// </summary>
        public string EtykietaJakoNaklejka(string input)
        {
            string temp = "";

            // The flag is checked again here, so callers may call this unconditionally and get the
            // input back when it is off.
            if (Parametry.BTEtykietaJakoNaklejka == false)
            {
                return input;
            }

            temp = input;
            // Switches ZPL media tracking from mark sensing (^MNM) to web/gap sensing (^MNY), as
            // used for gapped sticker stock.
            temp = temp.Replace("^MNM", "^MNY");
            // Moves the label home 8 dots right, but only when the template contains exactly
            // "^LH0,0".
            temp = temp.Replace("^LH0,0", "^LH8,0");

            return temp;
        }

        /// <summary>
        /// wstawia kod w miejsce _barcode_; kod 8-cyfrowy jako EAN-8 (^B8, 7 cyfr, drukarka dolicza cyfrę kontrolną)
        /// </summary>
        static string WstawBarcode(string linia, string kod)
        {
            // E.g. "12345678" becomes ^B8 with "1234567". A 13-digit code leaves ^BE and is
            // inserted whole. A null code throws on Length.
            return kod.Length == 8 ? linia.Replace("^BE", "^B8").Replace("_barcode_", kod.Substring(0, 7)) : linia.Replace("_barcode_", kod);
        }

        /// <summary>
        /// przestawia szablon na druk termotransferowy
        /// </summary>
        public string EtykietaTermotransfer(string input)
        {
            string temp = "";

            // Like EtykietaJakoNaklejka, it returns the input untouched when the setting is off.
            if (Parametry.BTEtykietaTermotransfer == false)
            {
                return input;
            }

            temp = input;
            // Changes the ZPL media type from direct thermal (^MTD) to thermal transfer (^MTT);
            // templates without "^MTD" are unaffected.
            temp = temp.Replace("^MTD", "^MTT");

            return temp;
        }

        /// <summary>
        /// wysyłka bezpośrednia polecenia do drukarki
        /// </summary>
        public void PrintAnyCommand(string zpl)
        {
            // Requires a configured first-printer name, then sends the text unchanged to the first
            // printer in the background.
            if (Parametry.BTPrinterName == "")
            {
                return;
            }

            // Returns immediately; the send happens on the Java thread started by PrintBT2_v2.
            var task = Task.Run(() => PrintBT2_v2(zpl));
        }




        /// <summary>
        /// Blocking send to the first printer, so the next command is issued only after this one
        /// was written and the 500 ms pause has passed.
        /// </summary>
        public void PrintAnyCommandSync(string zpl)
        {
            if (Parametry.BTPrinterName == "")
            {
                return;
            }

            // Goes through SendFont, so the text is ASCII-encoded and characters beyond ASCII
            // arrive as '?'.
            SendFont(zpl);
        }

    }
}
