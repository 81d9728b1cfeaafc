/*
 * Goes through the settings screens, each time changing values in one run and checking in a later
 * run that they were kept and that the screens they govern behave accordingly. Activation is tried
 * with a device serial from DEVICE_SERIAL, the article and other options change what a scan in the
 * price check does, the document options change which orders count as expired and guard deletion
 * with a password, and the information screen counts rows in every database. Expected TextView
 * text shows line breaks as a backslash followed by n, hence the escaped "\\n" in the strings.
 */
using System.IO;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Settings: activation, articles, documents, other, information (JOBS.md I1, I3, I4).</summary>
    public class UstawieniaTesty
    {
        [Fact]
        public void NiepasujacyKodAktywacyjnyZostawiaDemo()
        {
            using (var u = new Urzadzenie())
            {
                // The serial is shown under the version on the settings screen.
                u.Ustawienia["DEVICE_SERIAL"] = "21345B1234";
                // 123456 doesn't match the serial, so the program stays in demo mode; the next
                // start confirms that nothing was stored.
                var ekran = u.Uruchom("click BtSettings", "click btActivate", "type textBoxValue 123456", "dialog OK");
                Assert.Contains("tvPodstawowa TextView \"Wersja: 1.0.19.0300 (Demo)\\nSN: 21345B1234\"\nsettingsOgolne", ekran);
                Assert.Contains("toast: Nieprawidłowy kod aktywacyjny", ekran);
                Assert.Contains("btActivate Button \"Aktywuj\"\nprogram ended", ekran);
                Assert.Contains("txtWersjaTekst TextView \"Wersja: 1.0.19.0300 (Demo)\"", u.Uruchom());

                // without a serial number there is nothing to activate
                u.Ustawienia.Remove("DEVICE_SERIAL");
                // Without DEVICE_SERIAL the activate button is still listed but marked hidden.
                Assert.Contains("btActivate Button \"Aktywuj\" (hidden)", u.Uruchom("click BtSettings"));
            }
        }

        [Fact]
        public void UstawieniaTowarowZostajaIDzialajaWSprawdzaniuCen()
        {
            using (var u = new Urzadzenie())
            {
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql",
                    "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')");
                // With default settings a found article plays raw/okok and shows the Ilości
                // button.
                var ekran = u.Uruchom("click ButtonSkanowanie", "scan 5900000000017");
                Assert.Contains("sound: raw/okok\n", ekran);
                Assert.Contains("buttonIlosci Button \"Ilości\"\n", ekran);

                // Both boxes start ticked, so one click each turns them off; back saves and
                // leaves.
                u.Uruchom("click BtSettings", "click settingsTowary", "click checkBoxWavOK", "click checkBoxIlosciDodatkowe", "back");
                // Opening the article settings again in a new run shows whether the unticked state
                // was stored, before the scan checks its effect.
                ekran = u.Uruchom("click BtSettings", "click settingsTowary", "back", "back", "click ButtonSkanowanie", "scan 5900000000017");
                Assert.Contains("checkBoxWavOK CheckBox [ ] ", ekran);
                Assert.Contains("checkBoxIlosciDodatkowe CheckBox [ ] ", ekran);
                Assert.DoesNotContain("sound: raw/okok\n", ekran);
                Assert.Contains("textViewNazwa TextView \"Młotek\"", ekran);
                // The article is still found; only the sound and the extra quantities button are
                // gone.
                Assert.Contains("buttonIlosci Button \"Ilości\" (hidden)", ekran);
            }
        }

        [Fact]
        public void UstawieniaDokumentowIHasloUsuwaniaZeSprawdzeniemStarego()
        {
            using (var u = new Urzadzenie())
            {
                // The document ended five days ago.
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "zamowienia.db"), "dbCEinit2.sql",
                    "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end) VALUES ('tydzień', 0, 0, date('now','-7 days'), date('now','-5 days'))");
                // With the default setting this order doesn't count as expired yet, so no question
                // appears.
                Assert.DoesNotContain("Przeterminowane", u.Uruchom("click buttonZamowienia"));

                // Spinner2 is set to 3; the first button2 sets a new password 1234 because none
                // exists, the second asks for the old one and 9999 fails, the extra dialog OK
                // closing the error.
                var ekran = u.Uruchom("click BtSettings", "click settingsDokumenty", "select Spinner2 3",
                    "click button2", "type textBoxValue 1234", "dialog OK",
                    "click button2", "type textBoxValue 9999", "dialog OK", "dialog OK",
                    "back");
                Assert.Contains("Podaj nowe hasło do usuwania dokumentów.", ekran);
                Assert.Contains("Podaj stare hasło do usuwania dokumentów.", ekran);
                Assert.Contains("=== dialog:  ===\nNieprawidłowe hasło !\n[OK]", ekran);
                // The failed change leaves the first password in ecadencier.cfg.
                Assert.Contains("PinUsuwania=1234\n", File.ReadAllText(Path.Combine(u.Home, "ecadencier.cfg")));

                ekran = u.Uruchom("click BtSettings", "click settingsDokumenty", "back", "back", "click buttonZamowienia");
                Assert.Contains("Spinner2 Spinner \"3\"", ekran);
                // With Spinner2 at 3, the same order that ended five days ago now counts as
                // expired.
                Assert.Contains("Przeterminowane zamówienia: 1", ekran);
            }
        }

        [Fact]
        public void UstawieniaInneZostajaIWylaczajaKodyEanCena()
        {
            using (var u = new Urzadzenie())
            {
                // A datamatrix holding "ean;price" with a decimal comma plays the 2D sound by
                // default.
                Assert.Contains("sound: raw/okok_code2d", u.Uruchom("click ButtonSkanowanie", "scan 5900000000017;9,99 datamatrix"));
                // check2Deancena is on by default and checkEksportTylkoCOli off; one click flips
                // each.
                u.Uruchom("click BtSettings", "click settingsInne", "click checkEksportTylkoCOli", "click check2Deancena", "back");
                var ekran = u.Uruchom("click BtSettings", "click settingsInne", "back", "back",
                    "click ButtonSkanowanie", "scan 5900000000017;9,99 datamatrix");
                Assert.Contains("checkEksportTylkoCOli CheckBox [x] ", ekran);
                Assert.Contains("check2Deancena CheckBox [ ] ", ekran);
                // With check2Deancena off, only the ean ends up in editText1 and the 2D sound is
                // gone.
                Assert.Contains("editText1 EditText \"5900000000017\"", ekran);
                Assert.DoesNotContain("sound: raw/okok_code2d", ekran);
            }
        }

        [Fact]
        public void InformacjePokazujaLicznikiZKazdejBazy()
        {
            using (var u = new Urzadzenie())
            {
                // The first run creates all five databases with their tables, so the inserts below
                // need no script.
                u.Uruchom();
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "StacjaPaliw=True\n");
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "towarysp.db"), null, "INSERT INTO towarysp (ean) VALUES ('1'), ('2')");
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), null,
                    "INSERT INTO towary (ean) VALUES ('1'), ('2')", "INSERT INTO kodyean (ean) VALUES ('3')",
                    "INSERT INTO cieszycenka (ean) VALUES ('1')", "INSERT INTO lista_top (ean) VALUES ('1')");
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "zamowienia.db"), null,
                    "INSERT INTO dokumenty (typ) VALUES (0), (1), (1)", "INSERT INTO pozycje (IdDok) VALUES (1)",
                    "INSERT INTO dokumentyinw (typ) VALUES (1)", "INSERT INTO etykiety (ean) VALUES ('1'), ('2')",
                    "INSERT INTO straty (ean) VALUES ('1'), ('2'), ('3')");
                // Of the two files in weeks_kolektor.db, with stan 0 and -1, the screen counts
                // one.
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "weeks_kolektor.db"), null, "INSERT INTO pliki (stan) VALUES (0), (-1)");
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "hprice.db"), null, "INSERT INTO pliki (numer) VALUES ('a'), ('b')");

                var ekran = u.Uruchom("click BtSettings", "click settingsInformacje");
                // Without DEVICE_SERIAL the SN line is empty; the counts of 1 come from the
                // single-row tables kodyean, cieszycenka and lista_top, and tables left empty show
                // 0.
                Assert.Contains("textInformacje TextView \"Urządzenie: TC21\\nSN: \\nAndroid 11\\n\\nTOWARY\\nWersja: 10190300\\nIlość towarów: 2\\nMultikody EAN: 1\\n"
                    + "Kody dostaw: 0\\nDetencja: 0\\nOkresy sprzedaży: 0\\nDyskont cena: 1\\nTowary TOP: 1\\nTowary CADENCIER: 0\\n", ekran);
                // Three documents of types 0, 1 and 1 give one standard and two promotional
                // orders, and the inventory table adds one; hprice.db's two files are the delivery
                // files; the station line is shown because StacjaPaliw=True.
                Assert.Contains("\\n\\nDOKUMENTY\\nWersja: 10190300\\nIlość dokumentów: 3\\nIlosć pozycji: 1\\nStandardowe: 1,  Promocyjne: 2,  Inwentury: 1\\n\\n"
                    + "OKRESY TYGODNIOWE\\nPliki z okresami sprzedaży: 1\\nDOSTAWY\\nPliki dostaw: 2\\n\\nETYKIETY: 2\\nSTRATY: 3\\nTOWARY STACJA PALIW: 2\\n\"", ekran);
            }
        }
    }
}
