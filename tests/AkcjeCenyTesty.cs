/*
 * Runs the app on a fresh device for each action on one scanned article, then checks both the
 * screen text and the rows the action left in zamowienia.db. Uruchom seeds the device's
 * ecadencier.db with a single article (EAN 5900000000017, price 17.99, stock 12, purchase price
 * 11.2) and writes the settings file. It then opens the price check and scans that EAN before the
 * test's own commands, so every test starts on the same article. Wartosc reads one value back, and
 * each test joins columns with '|' in SQL so that one string checks a whole row.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Actions on an article shown by the price check (JOBS.md B4 to B8), each checked in zamowienia.db.</summary>
    public class AkcjeCenyTesty
    {
        /// <summary>The article scanned on the price check, then the commands; settings lines go to ecadencier.cfg.</summary>
        static string Uruchom(Urzadzenie u, string ustawienia, params string[] polecenia)
        {
            // This article row is the only data the actions read. Its stock of 12 and price of
            // 17.99 are the limits the completion and markdown tests push against.
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql",
                "INSERT INTO towary (ean,nazwa,csprzedazy,stan,czakupu,itm8,marka) VALUES ('5900000000017','Młotek stolarski',17.99,12,11.2,'10000001','STANLEY')");
            // Written before the run, so the app reads these settings when it starts. An empty
            // string leaves every setting at its default.
            File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), ustawienia);
            return u.Uruchom(new[] { "click ButtonSkanowanie", "scan 5900000000017" }.Concat(polecenia).ToArray());
        }

        /// <summary>
        /// A null result stays null, so a missing value fails the assertion that compares it rather
        /// than throwing here.
        /// </summary>
        static string Wartosc(Urzadzenie u, string sql) => Urzadzenie.Wartosc(Path.Combine(u.Dane, "zamowienia.db"), sql)?.ToString();

        [Fact]
        public void EtykietaDodanaZIlosciaIRodzajemAPonownaPoPytaniu()
        {
            using (var u = new Urzadzenie())
            {
                // Item 2 of the type list is its third row, Bocian. The second label click finds
                // the EAN already listed and is answered Nie, so the table must still hold only
                // the first label.
                var ekran = Uruchom(u, "PodawajIloscEtykiet=True\nPytajRodzajEtykiet=True\n", "click buttonEtykieta", "type textBoxValue 3", "dialog OK",
                    "dialog item 2", "click buttonEtykieta", "dialog Nie");
                Assert.Contains("=== dialog: Rodzaj etykiety ===\nListview_WyborLista ListView 3 rows\n  [0] Zwykła\n  [1] Promocyjna\n  [2] Bocian\n", ekran);
                Assert.Contains("Liczba etykiet:1\nEtykieta z tym EAN jest już na liście.\nCzy dodać kolejną etykietę?\n[Tak] [Nie]", ekran);
                Assert.Equal("1", Wartosc(u, "SELECT COUNT(*) FROM etykiety"));
                // itmdostawy is filled from the article's itm8 column.
                Assert.Equal("5900000000017|3|Bocian|10000001", Wartosc(u, "SELECT ean||'|'||ilosc||'|'||rodzaj||'|'||itmdostawy FROM etykiety"));
            }
        }

        [Fact]
        public void StrataZIlosciaIPowodemZerowaOdrzucona()
        {
            using (var u = new Urzadzenie())
            {
                // The second dialog OK closes the error that quantity 0 raises. 2,5 uses a decimal
                // comma, and item 1 of the reason list is Przeterminowane.
                var ekran = Uruchom(u, "", "click buttonStrata", "type textBoxValue 0", "dialog OK", "dialog OK",
                    "click buttonStrata", "type textBoxValue 2,5", "dialog OK", "dialog item 1");
                Assert.Contains("Nieprawidłowa ilość\n[OK]", ekran);
                Assert.Contains("toast: Dodaję stratę...", ekran);
                Assert.Equal("1", Wartosc(u, "SELECT COUNT(*) FROM straty"));
                // The quantity is stored as 2.5. Brand, sale price and purchase price are copied
                // from the article row.
                Assert.Equal("2.5|Przeterminowane|STANLEY|17.99|11.2", Wartosc(u, "SELECT ilosc||'|'||rodzaj||'|'||marka||'|'||cenas||'|'||czakup FROM straty"));
            }
        }

        [Fact]
        public void KompletacjaSumujeIPytaPonadStan()
        {
            using (var u = new Urzadzenie())
            {
                // Adding 20 on top of the 5 already entered goes past the stock of 12, which
                // triggers the question answered Tak.
                var ekran = Uruchom(u, "", "click buttonKompletuj", "type textBoxValue 5", "dialog OK",
                    "click buttonKompletuj", "type textBoxValue 20", "dialog OK", "dialog Tak");
                Assert.Contains("buttonKompletuj Button \"KOM 5\"", ekran);
                Assert.Contains("Podana ilość przekracza dostępny stan towaru\nCzy chcesz podać tą ilość towaru w kompletacji?", ekran);
                Assert.Contains("buttonKompletuj Button \"KOM 25\"", ekran);
                // One row with a sum of 25 shows that the second entry was added to the first
                // instead of being inserted as a new row.
                Assert.Equal("1|25|STANLEY", Wartosc(u, "SELECT COUNT(*)||'|'||SUM(ilosc)||'|'||MAX(itmdostawy) FROM uzupelnienie"));
            }
        }

        [Fact]
        public void PrzecenaOdrzucaCeneIloscIDateZapisujeZPowodem()
        {
            using (var u = new Urzadzenie())
            {
                // Each rejected attempt needs a dialog OK before the next edit: the empty price,
                // the text abc, 17,99 (equal to the base price), quantity x and the date
                // 2020-01-01. 14.99 written with a dot is then accepted. Item 1 of the reason
                // dialog, shown because the setting asks for a reason, is Przecena zwykła.
                var ekran = Uruchom(u, "ZapisujPrzyczynePrzeceny=True\n", "click buttonPrzecena", "click buttonOK", "dialog OK",
                    "type textBoxCenaPoPrecenie abc", "click buttonOK", "dialog OK", "type textBoxCenaPoPrecenie 17,99", "click buttonOK", "dialog OK",
                    "type textBoxCenaPoPrecenie 14.99", "type textBoxIlosc x", "click buttonOK", "dialog OK", "type textBoxIlosc 3",
                    "check checkBoxDataWaznosci", "click dp1", "date 2020-01-01", "click buttonOK", "dialog OK",
                    "click dp1", "date 2030-01-31", "click buttonOK", "dialog item 1");
                Assert.Contains("--- ActivityPrzecena ---\ntextView1 TextView \"Młotek stolarski\\nCs=17,99 Stan=12,00\"", ekran);
                // The refusal dialogs have an empty title, hence the two spaces after the colon.
                // The texts are matched exactly as the app spells them.
                foreach (var odmowa in new[] { "Podaj cenę towaru po przecenie", "Nieprawidłowa cena towaru po przecenie",
                    "Cena sprzedaży po przecenie nie możę być równa lub większa niż podstawowa cena towaru.", "Nieprawidłowa ilość", "Nieprawidłowa data obowiązywania przeceny" })
                    Assert.Contains("=== dialog:  ===\n" + odmowa + "\n[OK]", ekran);
                Assert.Contains("=== dialog: Powód przeceny ===", ekran);
                Assert.Equal("1", Wartosc(u, "SELECT COUNT(*) FROM przeceny"));
                // date() drops any time part from the stored expiry. stan records the article's
                // stock of 12 at the moment of the markdown.
                Assert.Equal("17.99|14.99|3|2030-01-31|12|Przecena zwykła", Wartosc(u, "SELECT cenas||'|'||cenasprz||'|'||ilosc||'|'||date(data_waznosci)||'|'||stan||'|'||przyczyna FROM przeceny"));
            }
        }

        [Fact]
        public void IlosciDodatkoweOdrzucaBledneIPokazujeZapisane()
        {
            using (var u = new Urzadzenie())
            {
                // Three refusals come first: an empty minimum, x as the minimum, and a maximum of
                // 5 below the minimum of 10. After the valid save, back and a fresh scan reopen
                // the price check so the stored values are shown again.
                var ekran = Uruchom(u, "", "click buttonIlosci", "type ActivityIlosciDodatkoweEditText1 ", "click OkButton", "dialog OK",
                    "type ActivityIlosciDodatkoweEditText1 x", "click OkButton", "dialog OK",
                    "type ActivityIlosciDodatkoweEditText1 10", "type ActivityIlosciDodatkoweEditText2 5", "click OkButton", "dialog OK",
                    "type ActivityIlosciDodatkoweEditText2 40", "type ActivityIlosciDodatkoweEditText3 20,5", "type ActivityIlosciDodatkoweEditText4 Regał 7",
                    "click ActivityIlosciDodatkoweRadioButton3", "click OkButton", "back", "click ButtonSkanowanie", "scan 5900000000017");
                foreach (var odmowa in new[] { "Podaj ilość minimalną", "Nieprawidłowa ilość minimalna", "Ilość maksymalna nie może być mniejsza niż minimalna." })
                    Assert.Contains("=== dialog: Błąd ===\n" + odmowa + "\n[OK]", ekran);
                // shown on return and again on the next price check
                var pokazane = "labelDodatkowe TextView \"MIN:10 MAX:40 OPT:20,5 Regał 7\" color=#ff000000 bg=#ffffc0c0";
                // Split yields one more piece than there are matches, so 3 means the label text
                // appears exactly twice.
                Assert.Equal(3, ekran.Split(new[] { pokazane }, System.StringSplitOptions.None).Length);
                // The decimal comma in 20,5 is stored as 20.5. kolor holds the value picked by the
                // third radio button.
                Assert.Equal("10|40|20.5|Regał 7|-16192", Wartosc(u, "SELECT ilosc_min||'|'||ilosc_max||'|'||ilosc_opt||'|'||opis||'|'||kolor FROM dodatkowe WHERE ean='5900000000017'"));
            }
        }
    }
}
