/*
 * Tests the import and export screens. Ustaw writes a config with automatic data import turned
 * off, so a start never takes dropped files on its own. UtworzListy fills the orders base with one
 * document and small label, replenishment, repricing and extra-quantity lists. Each test runs a
 * command sequence through Uruchom on one Urzadzenie and then checks the transcript, the files
 * left in the external folder and the counts in the databases. The tests share no state, because
 * each creates and disposes its own Urzadzenie.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Import, export, previews and sending online (JOBS.md H1 to H4).</summary>
    public class ImportEksportTesty
    {
        /// <summary>
        /// AutoImportDanych=False is written first and the given key=value lines follow it. Passing
        /// an empty string leaves only that line.
        /// </summary>
        static void Ustaw(Urzadzenie u, string ustawienia) =>
            File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "AutoImportDanych=False\n" + ustawienia);

        static string Zamowienia(Urzadzenie u) => Path.Combine(u.Dane, "zamowienia.db");

        /// <summary>
        /// Seeds labels for 5900000000017 and 5900000000024 with 1 and 2 pieces, replenishment rows
        /// of 4 and 6 for the same two articles, and one repricing from 12 to 9.5. The dodatkowe
        /// row is inserted without column names, so its values must follow that table's column
        /// order in dbCEinit2.sql.
        /// </summary>
        static void UtworzListy(Urzadzenie u) =>
            Urzadzenie.UtworzBaze(Zamowienia(u), "dbCEinit2.sql",
                "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end) VALUES ('dok', 0, 0, date('now'), date('now'))",
                "INSERT INTO etykiety (ean, nazwa, ilosc, cenas) VALUES ('5900000000017', 'Młotek', 1, 19.99)",
                "INSERT INTO etykiety (ean, nazwa, ilosc, cenas) VALUES ('5900000000024', 'Gwoździe', 2, 5.49)",
                "INSERT INTO uzupelnienie (ean, nazwa, ilosc) VALUES ('5900000000017', 'Młotek', 4)",
                "INSERT INTO uzupelnienie (ean, nazwa, ilosc) VALUES ('5900000000024', 'Gwoździe', 6)",
                "INSERT INTO przeceny (ean, nazwa, ilosc, cenas, cenasprz) VALUES ('5900000000031', 'Klej', 1, 12, 9.5)",
                "INSERT INTO dodatkowe VALUES ('5900000000017', 1, 10, 5, 'regał A', 0, 'Młotek')");

        [Fact]
        public void ImportPokazujeCoPobranoAOknoGlowneOdswiezaLiczbyTowarow()
        {
            using (var u = new Urzadzenie())
            {
                Ustaw(u, "");
                // The dropped base holds one article, so after import the main screen must report
                // Towary: 1.
                Urzadzenie.UtworzBaze(Path.Combine(u.Zewnetrzny, "ecadencier.db"), "dbCEinit.sql",
                    "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')",
                    "CREATE TABLE wypelnienie (dane blob)", "INSERT INTO wypelnienie VALUES (zeroblob(520000))");
                Urzadzenie.UtworzBaze(Path.Combine(u.Zewnetrzny, "hprice.db"), "dbCEinit7.sql");

                // The first button1 press imports both dropped files. The second press finds
                // nothing left and shows the no-files message.
                var ekran = u.Uruchom("click ButtonImport", "click button1", "click button1", "back");
                Assert.Contains("textViewResult TextView \"Pobrano towary: 1\\nPobrano historię dostaw\"", ekran);
                Assert.Contains("Importuj\"\ntextViewResult TextView \"Brak plików do importu\"", ekran);
                Assert.Contains("> back\n--- ActivityOknoGlowne ---", ekran);
                Assert.Contains("txtTowaryIloscTowarow TextView \"Towary: 1\"", ekran);
                // The imported delivery-history file must be removed from the external folder.
                Assert.False(File.Exists(Path.Combine(u.Zewnetrzny, "hprice.db")));
            }
        }

        [Fact]
        public void EkranEksportuOtwieraKazdyTrybEksportu()
        {
            using (var u = new Urzadzenie())
            {
                Ustaw(u, "");
                // The two arrays are paired by index. Each button suffix opens the advanced export
                // screen, whose info line must begin with the matching label and a zero count
                // because no lists are seeded. For example, Ilosci pairs with "Ilość dodatkowe"
                // and StacjaPaliw with "Dokumenty PZ".
                var przyciski = new[] { "Zamowienia", "Inwentury", "StacjaPaliw", "Etykiety", "Straty", "Ilosci", "Kompletacje", "Przeceny", "Naklejki" };
                var liczniki = new[] { "Zamówienia:0", "Inwentury:0", "Dokumenty PZ:0", "Etykiety:0", "Straty:0", "Ilość dodatkowe:0", "Kompletacja:0", "Przecena:0", "Naklejki:0" };
                var polecenia = new List<string> { "click ButtonEksport" };
                // Every mode is closed with back, so each click starts again from the export
                // screen.
                foreach (var p in przyciski) polecenia.AddRange(new[] { "click btEksport" + p, "back" });

                var ekran = u.Uruchom(polecenia.ToArray());
                Assert.Contains("btEksportStacjaPaliw Button \"Stacja paliw\"\n", ekran);
                for (int i = 0; i < przyciski.Length; i++)
                    Assert.Contains("> click btEksport" + przyciski[i] + "\n--- ActivityEksportAdvanced ---\ntextViewInfo TextView \"" + liczniki[i], ekran);
            }
        }

        [Fact]
        public void EksportDlaUsbKopiujeBazyIZapisujeListyAUsuwaWszystkoPoTak()
        {
            using (var u = new Urzadzenie())
            {
                Ustaw(u, "");
                UtworzListy(u);
                // The base prices Młotek at 21.49, unlike the label's 19.99, so the exported label
                // file shows which price is used.
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql",
                    "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 21.49, '10000001')");
                // Orders, extra quantities, labels and losses are each exported with button1; the
                // losses list is empty, so only a toast appears. For replenishment, button3 asks
                // before deleting: Nie keeps both rows, and Tak removes them.
                var ekran = u.Uruchom("click ButtonEksport", "click btEksportZamowienia", "click button1", "back",
                    "click btEksportIlosci", "click button1", "back", "click btEksportEtykiety", "click button1", "back",
                    "click btEksportStraty", "click button1", "back",
                    "click btEksportKompletacje", "click button3", "dialog Nie", "click button3", "dialog Tak");

                Assert.Equal(1L, Urzadzenie.Wartosc(Path.Combine(u.Zewnetrzny, "z_kolektora.db"), "SELECT COUNT(*) FROM dokumenty"));
                var minmax = Path.Combine(u.Zewnetrzny, "minmaxopt.db");
                Assert.Equal(1L, Urzadzenie.Wartosc(minmax, "SELECT COUNT(*) FROM dodatkowe"));
                // minmaxopt.db must hold the dodatkowe table but neither the order table nor the
                // label table.
                Assert.Equal(0L, Urzadzenie.Wartosc(minmax, "SELECT COUNT(*) FROM sqlite_master WHERE name IN ('dokumenty','etykiety')"));
                var etykiety = new DataTable();
                etykiety.ReadXml(Path.Combine(u.Zewnetrzny, "etykiety.txt"));
                Assert.Equal(2, etykiety.Rows.Count);
                // today's price of a known article, the label's own of an unknown one
                Assert.Equal("21.49|5.49", etykiety.Rows[0]["cenas"] + "|" + etykiety.Rows[1]["cenas"]);
                Assert.Contains("toast: Brak listy strat do wysłania", ekran);
                Assert.Contains("> dialog Nie\n--- ActivityEksportAdvanced ---\ntextViewInfo TextView \"Kompletacja:2\"", ekran);
                Assert.Contains("> dialog Tak\ntoast: Usunięto listę kompletacji...\n--- ActivityEksportAdvanced ---\ntextViewInfo TextView \"Kompletacja:0\"", ekran);
                Assert.Equal(0L, Urzadzenie.Wartosc(Zamowienia(u), "SELECT COUNT(*) FROM uzupelnienie"));
            }
        }

        [Fact]
        public void PodgladUsuwaPozycjeIZmieniaIloscWKompletacji()
        {
            using (var u = new Urzadzenie())
            {
                Ustaw(u, "");
                UtworzListy(u);
                // Three previews: the label preview deletes row 0 with Tak, the replenishment
                // preview sets row 1 to 7 through the value dialog, and the repricing preview
                // deletes its only row.
                var ekran = u.Uruchom("click ButtonEksport", "click btEksportEtykiety", "click button2", "item listViewPodglad 0", "dialog Tak", "back", "back",
                    "click btEksportKompletacje", "click button2", "item listViewPodglad 1", "dialog item 0", "type textBoxValue 7", "dialog OK", "back", "back",
                    "click btEksportPrzeceny", "click button2", "item listViewPodglad 0", "dialog Tak", "back");

                Assert.Contains("listViewPodglad ListView 2 rows\n  [0] Młotek\n5900000000017   ilość: 1\n  [1] Gwoździe\n5900000000024   ilość: 2\n", ekran);
                Assert.Contains("> dialog Tak\n--- ActivityPodglad ---\nlistViewPodglad ListView 1 rows\n  [0] Gwoździe", ekran);
                Assert.Contains("> back\n--- ActivityEksportAdvanced ---\ntextViewInfo TextView \"Etykiety:1\"", ekran);
                Assert.Equal("Gwoździe", Urzadzenie.Wartosc(Zamowienia(u), "SELECT group_concat(nazwa) FROM etykiety"));
                Assert.Contains("  [1] Gwoździe\n5900000000024   ilość: 7\n", ekran);
                // Only the second replenishment row changes: 4 stays and 6 becomes 7.
                Assert.Equal("4,7", Urzadzenie.Wartosc(Zamowienia(u), "SELECT group_concat(ilosc) FROM uzupelnienie"));
                // A repricing row shows its id, name, EAN, quantity, and old -> new price with
                // comma decimals, so 12 becomes 12,00 and 9.5 becomes 9,50.
                Assert.Contains("  [0] 1 | Klej\n5900000000031   ilość: 1\n12,00 -> 9,50 | Usuń\n", ekran);
                Assert.Contains("textViewInfo TextView \"Przecena:0\"", ekran);
            }
        }

        [Fact]
        public void EkranEksportuDochodziDoWydrukuEtykietINaklejek()
        {
            using (var u = new Urzadzenie())
            {
                UtworzListy(u);
                // The sticker list is written as DataTable XML with an inline schema, so the file
                // carries typed columns: decimal prices, an int count and a DateTime.
                var naklejki = new DataTable("Naklejki");
                foreach (var k in new[] { "id", "nazwa", "barcode", "marka", "przyczyna" }) naklejki.Columns.Add(k);
                naklejki.Columns.Add("stara_cena", typeof(decimal));
                naklejki.Columns.Add("nowa_cena", typeof(decimal));
                naklejki.Columns.Add("ile", typeof(int));
                naklejki.Columns.Add("data", typeof(DateTime));
                naklejki.Rows.Add("20240101120000", "Klej", "5900000000031", "Kropla", "Uszkodzone", 12m, 9.5m, 2, new DateTime(2030, 1, 1));
                naklejki.WriteXml(Path.Combine(u.Dane, "naklejki.txt"), XmlWriteMode.WriteSchema);

                Ustaw(u, "");
                // With no printer configured, button4 stops at this toast.
                Assert.Contains("toast: Brak zdefiniowanej drukarki etykiet...", u.Uruchom("click ButtonEksport", "click btEksportEtykiety", "click button4"));

                // Once a printer name and MAC address are set, button4 goes on to the clear-list
                // question, and Tak empties etykiety.
                Ustaw(u, "BTPrinterName=ZEBRA\nBTPrinterMacAddress=AC:3F:A4:00:00:01\n");
                var ekran = u.Uruchom("click ButtonEksport", "click btEksportEtykiety", "click button4", "dialog Tak", "back",
                    "click btEksportNaklejki", "click button2");
                Assert.Contains("=== dialog: Ostrzeżenie ===\nCzy wyczyścić listę etykiet?", ekran);
                Assert.Equal(0L, Urzadzenie.Wartosc(Zamowienia(u), "SELECT COUNT(*) FROM etykiety"));
                // A sticker row shows its id, an unchecked box, the name and the barcode.
                Assert.Contains("--- ActivityNaklejki ---\nlv_NaklejkiInw ListView 1 rows\n  [0] 20240101120000 | [ ] Klej\n5900000000031", ekran);
            }
        }

        [Fact]
        public void WysylanieOnlineUkryteWDemoMimoRepozytoriumOnline()
        {
            using (var u = new Urzadzenie())
            {
                // Even with the online repository switched on, the online buttons are listed but
                // hidden. button5 appears on both screens, so the assertions tell them apart by
                // caption.
                Ustaw(u, "RepozytoriumOnline=True\n");
                var ekran = u.Uruchom("click ButtonEksport", "click btEksportZamowienia", "back", "click btEksportEtykiety");
                Assert.Contains("button4 Button \"Wyślij wszystkie zamówienia ONLINE\" (hidden)", ekran);
                Assert.Contains("button5 Button \"Wyślij tylko nowe zamówienia ONLINE\" (hidden)", ekran);
                Assert.Contains("button5 Button \"Wyślij listę etykiet ONLINE\" (hidden)", ekran);
            }
        }
    }
}
