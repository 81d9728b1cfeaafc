/*
 * Checks the article-history screen against a seeded article base and orders base, in which one
 * order and one promotion both list the same item. The test drives the screen through four
 * lookups: a scan, a typed extra code confirmed with Enter, a known article with no documents, and
 * an unknown code. Each lookup must render the expected name and history list in the returned
 * transcript. The promotion starts earlier, and it is expected first, marked PROMOCJA and carrying
 * its MEA number.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Article history in documents (JOBS.md J1).</summary>
    public class HistoriaIPromocjeTesty
    {
        /// <summary>
        /// Seeds two articles with different item numbers. Any extra statements run after the
        /// towary rows.
        /// </summary>
        static void Towary(Urzadzenie u, params string[] polecenia)
        {
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql", new[] {
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000024', 'Gwoździe', 5.49, '10000002')" }.Concat(polecenia).ToArray());
        }

        [Fact]
        public void HistoriaTowaruWDokumentachPoSkanieIKodzieDodatkowym()
        {
            using (var u = new Urzadzenie())
            {
                // Both codes map to item 10000001, so either one reaches both documents.
                // 5900000000024 has no kodyean row and no pozycje, so it gets an empty list.
                Towary(u, "INSERT INTO kodyean (ean, itm8, nazwa) VALUES ('5900000000017', '10000001', 'Młotek')",
                    "INSERT INTO kodyean (ean, itm8, nazwa) VALUES ('5900000000048', '10000001', 'Młotek duży')");
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "zamowienia.db"), "dbCEinit2.sql",
                    "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end, nrmea) VALUES ('Zamówienie A', 0, 0, '2026-12-01 00:00:00', '2099-01-03 00:00:00', '')",
                    "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end, nrmea) VALUES ('Promo B', 0, 1, '2026-11-01 00:00:00', '2026-11-05 00:00:00', 'M123')",
                    "INSERT INTO pozycje (IdDok, ean, nazwa, ilosc, ilecoli, ilewcoli, itmdostawy) VALUES (1, '5900000000017', 'Młotek', 12, 2, 6, '10000001')",
                    "INSERT INTO pozycje (IdDok, ean, nazwa, ilosc, ilecoli, ilewcoli, itmdostawy) VALUES (2, '5900000000048', 'Młotek duży', 3, 3, 1, '10000001')");

                var ekran = u.Uruchom("click ButtonSkanowanieHistoria", "scan 5900000000017",
                    "type editText1 5900000000048", "key editText1 Enter", "type editText1 5900000000024", "click button1", "type editText1 123", "click button1");
                // Each quantity line shows ilosc, then ilecoli x ilewcoli: 12 = 2 x 6 and 3 = 3 x
                // 1.
                var historia = "listViewHistoria ListView 2 rows\n" +
                    "  [0] 2026-11-01 - 2026-11-05  PROMOCJA\nPromo B\nNr MEA M123\nIlość: 3 szt. (3 x 1)\n" +
                    "  [1] 2026-12-01 - 2099-01-03\nZamówienie A\nIlość: 12 szt. (2 x 6)\n";
                Assert.Contains("> scan 5900000000017\n--- ActivitySkanowanieHistoria ---\neditText1 EditText \"\"\nbutton1 Button \"Szukaj\"\ntextViewNazwa TextView \"Młotek\"\n" + historia, ekran);
                // a code of the same article from kodyean brings its whole history
                Assert.Contains("textViewNazwa TextView \"Młotek duży\"\n" + historia, ekran);
                Assert.Contains("textViewNazwa TextView \"Gwoździe\"\nlistViewHistoria ListView 0 rows", ekran);
                // Code 123 matches no article, so the name falls back to the unknown-article
                // label.
                Assert.Contains("textViewNazwa TextView \"Nieznany towar\"\nlistViewHistoria ListView 0 rows", ekran);
            }
        }
    }
}
