namespace Ecadencier.Klasy
{
    /// <summary>
    /// Rodzaj etykiety na półkę
    /// </summary>
    public enum enumRodzajEtykiety
    {
        Standardowa,
        Promocyjna,
        PromocyjnaTaSamaCena
    }

    /// <summary>
    /// Rozmiar etykiety na półkę (Parametry.BTPolkaEtykietaSize)
    /// </summary>
    public enum enumRozmiarEtykiety
    {
        E52x38,
        E52x30,
        E72x50,
        E52x30_B
    }

    public enum enumTTypTerminala
    {
        Nieznany
    }

    /// <summary>
    /// Tryb transmisji danych (pola tego typu wczytuje Parametry.LoadParameters)
    /// </summary>
    public enum enumTrybTransmisji
    {
    }

    //wyszukiwanie towarów (Parametry.SearchR100..SearchR400)
    public enum TypSzukania
    {
        Czesciowo = 0
    }

    public enum PoleSzukania
    {
        Marka = 0,
        Dostawca = 1
    }

    public enum TylkoStanLubWiekszyZero
    {
        Wszystko = 0
    }

    public enum TylkoAktywne
    {
        Tak = 1
    }
}
