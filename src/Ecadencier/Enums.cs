namespace Ecadencier
{
    /// <summary>
    /// Typ zamówienia (kolumna typ w tabelach dokumentów)
    /// </summary>
    public enum enumTypZamowienia
    {
        Standardowe = 0,
        Promocyjne = 1
    }

    /// <summary>
    /// Wynik zapisu danych do pliku
    /// </summary>
    public enum enumRezultatZapisu
    {
        Powodzenie,
        BrakDanych
    }
}
