/*
 * Drives the program's start and main window through Urzadzenie, a throwaway HOME in which each
 * Uruchom call is one fresh run of the launcher fed the listed commands, and checks the printed
 * screen dump together with the databases and files left in the data folder and in external
 * storage. The tests cover first start, the import of a product database and a min-max quantity
 * file dropped into external storage, the same import from the main window's timer, expired-order
 * cleanup behind the orders button, and the two ways to quit. Settings are given before a run by
 * writing ecadencier.cfg in HOME or by environment variables through Ustawienia.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Start and main window (JOBS.md A1, A2, A4, A5).</summary>
    public class OknoGlowneTesty
    {
        [Fact]
        public void PierwszyStartTworzyBazyIListyKtoreZostajaPoPonownymStarcie()
        {
            using (var u = new Urzadzenie())
            {
                // A run with no commands just starts the program and dumps the main window; a
                // fresh HOME shows the demo version and zero articles.
                var ekran = u.Uruchom();
                Assert.Contains("txtWersjaTekst TextView \"Wersja: 1.0.19.0300 (Demo)\"", ekran);
                Assert.Contains("txtTowaryIloscTowarow TextView \"Towary: 0\"", ekran);
                foreach (var baza in new[] { "ecadencier.db", "zamowienia.db", "towarysp.db", "hprice.db", "weeks_kolektor.db" })
                    Assert.True(File.Exists(Path.Combine(u.Dane, baza)), baza);
                // The order database exists but its document table starts empty.
                Assert.Equal(0L, Urzadzenie.Wartosc(Path.Combine(u.Dane, "zamowienia.db"), "SELECT COUNT(*) FROM dokumenty"));

                // a list read back as the program wrote it, with one entry more, stays so after the next start
                var plik = Path.Combine(u.Dane, "rodzajeetykiet.txt");
                var lista = new DataTable();
                // ReadXml into a bare DataTable relies on the schema stored in the file, which is
                // why the rewrite below keeps it with WriteSchema.
                lista.ReadXml(plik);
                Assert.Equal(new object[] { "Zwykła" }, lista.Rows[0].ItemArray);
                lista.Rows.Add("Nowa");
                lista.WriteXml(plik, XmlWriteMode.WriteSchema);
                // The second run must read the edited list rather than replace it with defaults.
                u.Uruchom();
                lista = new DataTable();
                lista.ReadXml(plik);
                Assert.Equal(4, lista.Rows.Count);
            }
        }

        /// <summary>
        /// Puts an ecadencier.db with three articles and a DataAktualizacji parameter into external
        /// storage; the extra wypelnienie table holds one zero-filled blob of the given number of
        /// bytes, which sets the file's size. The tests show that 520000 bytes of filler gets the
        /// file imported, while 1000 leaves it where it is.
        /// </summary>
        static void UpuscBazeTowarow(Urzadzenie u, int wypelnienie)
        {
            Urzadzenie.UtworzBaze(Path.Combine(u.Zewnetrzny, "ecadencier.db"), "dbCEinit.sql",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000024', 'Gwoździe', 5.49, '10000002')",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000031', 'Klej', 12.00, '10000003')",
                "INSERT INTO parametry (nazwa, datevalue) VALUES ('DataAktualizacji', datetime('now'))",
                "CREATE TABLE wypelnienie (dane blob)",
                "INSERT INTO wypelnienie VALUES (zeroblob(" + wypelnienie + "))");
        }

        [Fact]
        public void ImportUpuszczonychPlikowPrzyStarcie()
        {
            using (var u = new Urzadzenie())
            {
                UpuscBazeTowarow(u, 520000);
                // The min-max file lists 5900000000017 twice, with regał A and then regał B, and
                // 5900000000024 once.
                Urzadzenie.UtworzBaze(Path.Combine(u.Zewnetrzny, "imp_maxminout.db"), null,
                    "CREATE TABLE dodatkowe (ean nvarchar(20), ilosc_min money, ilosc_max money, ilosc_opt money, opis nvarchar(80), kolor integer, nazwa nvarchar(80))",
                    "INSERT INTO dodatkowe VALUES ('5900000000017', 1, 10, 5, 'regał A', 0, 'Młotek')",
                    "INSERT INTO dodatkowe VALUES ('5900000000017', 2, 20, 8, 'regał B', 0, 'Młotek')",
                    "INSERT INTO dodatkowe VALUES ('5900000000024', 3, 30, 9, 'regał C', 0, 'Gwoździe')");

                var ekran = u.Uruchom();
                // Both imports are reported in one toast, the article count first.
                Assert.Contains("toast: Pobrano towary: 3\nPobrano ilosci Min-Max-Opt", ekran);
                Assert.Contains("txtTowaryIloscTowarow TextView \"Towary: 3\"", ekran);
                // A product database that was taken is removed from external storage.
                Assert.False(File.Exists(Path.Combine(u.Zewnetrzny, "ecadencier.db")));
                var zamowienia = Path.Combine(u.Dane, "zamowienia.db");
                // Two rows from three: the duplicated ean keeps a single row, and the check
                // further down shows it is the regał B one.
                Assert.Equal(2L, Urzadzenie.Wartosc(zamowienia, "SELECT COUNT(*) FROM dodatkowe"));
                Assert.Equal("regał C", Urzadzenie.Wartosc(zamowienia, "SELECT opis FROM dodatkowe WHERE ean='5900000000024'"));

                // a file with a row that can't be taken leaves the previous quantities in place
                Urzadzenie.UtworzBaze(Path.Combine(u.Zewnetrzny, "imp_maxminout.db"), null,
                    "CREATE TABLE dodatkowe (ean nvarchar(20), ilosc_min money, ilosc_max money, ilosc_opt money, opis nvarchar(80), kolor integer, nazwa nvarchar(80))",
                    "INSERT INTO dodatkowe VALUES ('5900000000031', 1, 10, 5, 'regał D', 0, 'Klej')",
                    "INSERT INTO dodatkowe VALUES ('5900000000048', 1, NULL, 5, 'regał E', 0, 'Śruby')");
                // The NULL ilosc_max row makes the whole second file be refused, so regał D is not
                // added either and the rows from the first import stay as they were.
                Assert.DoesNotContain("Pobrano ilosci Min-Max-Opt", u.Uruchom());
                Assert.Equal("regał B|regał C", Urzadzenie.Wartosc(zamowienia, "SELECT group_concat(opis, '|') FROM (SELECT opis FROM dodatkowe ORDER BY opis)"));
            }
        }

        [Fact]
        public void ImportPodczasLadowaniaZTimeraOknaGlownego()
        {
            using (var u = new Urzadzenie())
            {
                // dropped while the import was off; once it is on, the main window of the device on an AC charger takes it on its 10 s timer
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "AutoImportDanych=False\n");
                UpuscBazeTowarow(u, 520000);
                // DEVICE_PLUGGED reaches the program as an environment variable and sets the
                // charger the device reports.
                u.Ustawienia["DEVICE_PLUGGED"] = "ac";
                // The two backs return from the general settings to the main window, and the 11000
                // ms wait is longer than the 10 s timer, so at least one tick falls inside the
                // run.
                u.Uruchom("click BtSettings", "click settingsOgolne", "check checkAutoImportDanych", "back", "back", "wait 11000");
                Assert.False(File.Exists(Path.Combine(u.Zewnetrzny, "ecadencier.db")));
                Assert.Equal(3L, Urzadzenie.Wartosc(Path.Combine(u.Dane, "ecadencier.db"), "SELECT COUNT(*) FROM towary"));
            }
        }

        [Fact]
        public void MalaBazaTowarowZostajeNaMiejscu()
        {
            using (var u = new Urzadzenie())
            {
                // With only 1000 bytes of filler the file stays where it was dropped and no
                // article is loaded.
                UpuscBazeTowarow(u, 1000);
                var ekran = u.Uruchom();
                Assert.Contains("txtTowaryIloscTowarow TextView \"Towary: 0\"", ekran);
                Assert.True(File.Exists(Path.Combine(u.Zewnetrzny, "ecadencier.db")));
            }
        }

        [Fact]
        public void PrzyciskZamowienUsuwaPrzeterminowaneDokumentyPoPotwierdzeniu()
        {
            using (var u = new Urzadzenie())
            {
                var baza = Path.Combine(u.Dane, "zamowienia.db");
                // Document 1 ended 30 days ago and holds the only line; document 2 runs from today
                // for three days.
                Urzadzenie.UtworzBaze(baza, "dbCEinit2.sql",
                    "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end) VALUES ('stare', 0, 0, date('now','-40 days'), date('now','-30 days'))",
                    "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end) VALUES ('nowe', 0, 0, date('now'), date('now','+3 days'))",
                    "INSERT INTO pozycje (IdDok, ean, ilosc) VALUES (1, '5900000000017', 2)");

                // The expiry question comes on the way into the orders screen; answering Tak
                // deletes and then opens ActivityZamowienia.
                var ekran = u.Uruchom("click buttonZamowienia", "dialog Tak");
                Assert.Contains("Przeterminowane zamówienia: 1\nCzy usunąć przeterminowane zamówienia?", ekran);
                Assert.Contains("--- ActivityZamowienia ---", ekran);
                Assert.Equal("nowe", Urzadzenie.Wartosc(baza, "SELECT group_concat(opis) FROM dokumenty"));
                // Deleting the expired document also removes its lines.
                Assert.Equal(0L, Urzadzenie.Wartosc(baza, "SELECT COUNT(*) FROM pozycje"));
            }
        }

        [Fact]
        public void WyjscieIPowrotKoncza()
        {
            using (var u = new Urzadzenie())
            {
                // Commands after BtExit are never read, so the dump ends at the exit.
                Assert.EndsWith("> click BtExit\nprogram ended\n", u.Uruchom("click BtExit", "show"));
                Assert.Equal(0, u.KodWyjscia);
                // Back on the main window ends the program the same way.
                Assert.EndsWith("> back\nprogram ended\n", u.Uruchom("back", "show"));
            }
        }
    }
}
