namespace Ecadencier.Klasy
{
    /// <summary>
    /// Drukarka bluetooth na liście znalezionych drukarek (ActivitySettingsPrinter)
    /// </summary>
    public class btPrinterClass
    {
    }
}
