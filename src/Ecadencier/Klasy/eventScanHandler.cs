using Symbol.XamarinEMDK.Barcode;

namespace Ecadencier.Klasy
{
    /// <summary>
    /// Zdarzenie odczytu kodu przez skaner (ClassBarcode.OnScan)
    /// </summary>
    public delegate void eventScanHandler(ScanDataCollection.ScanData data);
}
