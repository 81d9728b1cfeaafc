/*
 * Covers the fuel-station mode, switched on by StacjaPaliw=True in ecadencier.cfg: creating PZ
 * documents from ActivityListaSP, scanning into them, viewing, deleting and sending them.
 * Przygotuj builds a device whose zamowienia.db holds PZ 1 "Dostawa" next to an inventory
 * document, while the station's own article sits in towarysp.db and a different article only in
 * ecadencier.db, so the tests can show which table a scan searches and which document table a
 * delete touches. The send test switches the output format with spinnerStacjaPaliwTyp between runs
 * and reads pz.txt back from external storage.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Fuel station: ActivityListaSP and its PZ documents (JOBS.md G1).</summary>
    public class StacjaPaliwTesty
    {
        // the station's articles in towarysp.db, an article only in ecadencier.db, PZ 1 "Dostawa" with the given lines (ean, ilosc)
        static Urzadzenie Przygotuj(params string[] pozycje)
        {
            // The device is returned undisposed; each caller wraps it in using so its HOME is
            // deleted afterwards.
            var u = new Urzadzenie();
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "towarysp.db"), "dbCEinit3.sql",
                "INSERT INTO towarysp VALUES ('5901234123457', 'Olej 5W30', 45.5, 69.99, 12, 23)");
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')");
            var sql = new System.Collections.Generic.List<string> {
                "INSERT INTO dokumentysp (opis, flaga, typ, data_start, data_end) VALUES ('Dostawa', 0, 0, '2024-05-06 00:00:00', '2024-05-06 00:00:00')",
                "INSERT INTO dokumentyinw (opis, flaga, typ, data_start, data_end) VALUES ('Regał A', 0, 0, '2024-05-06 00:00:00', '2024-05-06 00:00:00')",
                "INSERT INTO pozycjeinw (IdDok, ean, nazwa, ilosc, ilecoli, ilewcoli, minilosc, itmdostawy, infod) VALUES (1, '5900000000017', 'Młotek', 1, 0, 0, 1, '', '')" };
            // Each entry is "ean ilosc" split on its space, e.g. "5901234123457 0.5" gives a line
            // of 0.5; every line uses the station article's name and prices.
            foreach (var p in pozycje)
                sql.Add("INSERT INTO pozycjesp (IdDok, ean, nazwa, ilosc, ilecoli, ilewcoli, minilosc, itmdostawy, cn, cb, infod, vat, stanstacja, cenaorg) VALUES (1, '" + p.Split(' ')[0] + "', 'Olej 5W30', " + p.Split(' ')[1] + ", 0, 0, 1, '', 45.5, 69.99, '', 23, 12, 0)");
            // The inventory document and its line go into the same database as the PZ so the
            // delete test can check that they survive.
            Urzadzenie.UtworzBaze(Baza(u), "dbCEinit2.sql", sql.ToArray());
            File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "StacjaPaliw=True\n");
            return u;
        }

        static string Baza(Urzadzenie u) => Path.Combine(u.Dane, "zamowienia.db");

        [Fact]
        public void NowyPZOtwieraSkanowanie()
        {
            using (var u = new Urzadzenie())
            {
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "StacjaPaliw=True\n");
                // The first button1 with an empty description brings up the prompt dialog; bt1
                // opens the date picker that the date command answers.
                var ekran = u.Uruchom("click BtStacjaPaliw", "click buttonDodaj", "click button1", "dialog OK",
                    "type textView1 Dostawa oleju", "click bt1", "date 2024-05-06", "click button1", "back");
                Assert.Contains("Uzupełnij opis dokumentu", ekran);
                Assert.Contains("--- ActivitySkanowanieInw ---\ntv1 TextView \"2024-05-06 Dostawa oleju\"", ekran);
                // Cut at the last back, so only the list shown after returning from scanning is
                // checked, with the new PZ as its single row.
                Assert.Contains("--- ActivityListaSP ---\nlistView_Produkty ListView 1 rows\n  [0] 1 | 2024-05-06 | Dostawa oleju\n", ekran.Substring(ekran.LastIndexOf("> back")));
                Assert.Equal(1L, Urzadzenie.Wartosc(Baza(u), "SELECT COUNT(*) FROM dokumentysp"));
            }
        }

        [Fact]
        public void SkanowanieSzukaTylkoWTowarachStacjiIDodajeIlosci()
        {
            using (var u = Przygotuj())
            {
                // Typing the ean into editText1 and pressing button1 stands in for a second scan;
                // the quantity 1,5 uses a decimal comma.
                var ekran = u.Uruchom("click BtStacjaPaliw", "item listView_Produkty 0", "menu Skanuj",
                    "scan 5901234123457", "type textBoxValue 3", "dialog OK",
                    "type editText1 5901234123457", "click button1", "type textBoxValue 1,5", "dialog OK", "scan 5900000000017");
                // Name and running quantity come from towarysp.db: 3 after the first entry, then 3
                // + 1,5 = 4,5 shown with a comma.
                Assert.Contains("textViewNazwa TextView \"Olej 5W30\"\ntextViewIlosc TextView \"W dokumencie: 3\"", ekran);
                Assert.Contains("textViewIlosc TextView \"W dokumencie: 4,5\"", ekran);
                // Młotek exists only in ecadencier.db, so in a PZ it is unknown.
                Assert.Contains("textViewNazwa TextView \"Nieznany towar\"", ekran);
                // The stored line holds 4.5 and carries the prices, VAT and station stock copied
                // from the station article.
                Assert.Equal("4.5|45.5|69.99|23|12", Urzadzenie.Wartosc(Baza(u), "SELECT ilosc||'|'||cn||'|'||cb||'|'||vat||'|'||stanstacja FROM pozycjesp"));
            }
        }

        [Fact]
        public void PodgladIUsuniecieNieRuszajaInwentury()
        {
            using (var u = Przygotuj("5901234123457 2"))
            {
                var ekran = u.Uruchom("click BtStacjaPaliw", "item listView_Produkty 0", "menu Pokaż dokument", "back",
                    "item listView_Produkty 0", "menu Usuń", "dialog Tak");
                // The menu title is the document number.
                Assert.Contains("=== menu: 1 | Skanuj | Pokaż dokument | Wyślij | Usuń ===", ekran);
                Assert.Contains("--- ActivityInwView ---\nlistViewPozycjeZamDetal ListView 1 rows\n  [0] 1 | Olej 5W30 | 2 | 5901234123457", ekran);
                Assert.Contains("toast: Usunięto dokument PZ...\n--- ActivityListaSP ---\nlistView_Produkty ListView 0 rows", ekran);
                Assert.Equal(0L, Urzadzenie.Wartosc(Baza(u), "SELECT COUNT(*) FROM pozycjesp"));
                // Removing the PZ leaves the inventory line in pozycjeinw untouched.
                Assert.Equal(1L, Urzadzenie.Wartosc(Baza(u), "SELECT COUNT(*) FROM pozycjeinw"));
            }
        }

        [Fact]
        public void WyslanieWFormacieWybranymWUstawieniach()
        {
            // Two lines of the same article, 2 and 0.5, are summed to 2.5 in every format.
            using (var u = Przygotuj("5901234123457 2", "5901234123457 0.5"))
            {
                var plik = Path.Combine(u.Zewnetrzny, "pz.txt");
                var wyslij = new[] { "click BtStacjaPaliw", "item listView_Produkty 0", "menu Wyślij" };
                // With the default type the file is XML with one element per field.
                Assert.Contains("toast: Wysłano dokument PZ...", u.Uruchom(wyslij));
                Assert.Contains("<ean>5901234123457</ean>", File.ReadAllText(plik));
                Assert.Contains("<ilosc>2.5</ilosc>", File.ReadAllText(plik));

                u.Uruchom("click BtSettings", "click settingsOgolne", "select spinnerStacjaPaliwTyp 1", "back");
                u.Uruchom(wyslij);
                // Type 1 writes a semicolon-separated line per article in code page 1250, ending
                // with CRLF.
                Assert.EndsWith(";1;5901234123457;Olej 5W30;2.5;0;0;1;;45.5;69.99;0;;23;12;0\r\n", File.ReadAllText(plik, Encoding.GetEncoding(1250)));

                u.Uruchom("click BtSettings", "click settingsOgolne", "select spinnerStacjaPaliwTyp 2", "back");
                u.Uruchom(wyslij);
                // Type 2 writes only ean, quantity, VAT, cn, cb and name; the whole file is
                // compared, so it holds this one line.
                Assert.Equal("5901234123457;2.5;23;45.5;69.99;Olej 5W30\r\n", File.ReadAllText(plik, Encoding.GetEncoding(1250)));
            }
        }

        [Fact]
        public void WyslanieTxtBezZapisanegoPlikuNieMowiZeWyslano()
        {
            using (var u = Przygotuj("5901234123457 2"))
            {
                // Appending keeps StacjaPaliw=True from Przygotuj and selects type 1.
                File.AppendAllText(Path.Combine(u.Home, "ecadencier.cfg"), "StacjaPaliwTyp=1\n");
                // a folder stands where pz.txt goes: the file can't be written
                Directory.CreateDirectory(Path.Combine(u.Zewnetrzny, "pz.txt"));
                var ekran = u.Uruchom("click BtStacjaPaliw", "item listView_Produkty 0", "menu Wyślij");
                Assert.DoesNotContain("Wysłano dokument PZ", ekran);
                // Instead of the success message, a toast naming the pz.txt path is shown.
                Assert.Matches("toast: .*pz\\.txt", ekran);
            }
        }
    }
}
