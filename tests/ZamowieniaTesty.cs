/*
 * Exercises the orders screens: the lists of standard and promotional orders with their row menu,
 * creating an order, scanning into it, editing and deleting lines in the preview, changing date
 * and description, deleting under a password, sending, and export to Excel. Przygotuj writes two
 * articles sold by the coli, Młotek with 6 pieces a coli at 19.99 and Gwoździe with 12 at 5.49,
 * plus a standard order 1 "Dostawa" and a promotional order 2 "Promocja", both starting today.
 * Order 1 receives the requested number of lines of 6 colis and 36 pieces each, so the expected
 * sums can be worked out by hand.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Orders (JOBS.md D1 to D9).</summary>
    public class ZamowieniaTesty
    {
        /// <summary>
        /// The order database path, used both for setup and for reading results.
        /// </summary>
        string Zamowienia(Urzadzenie u) => Path.Combine(u.Dane, "zamowienia.db");

        /// <summary>Two articles, an order of each kind; the first holds the given number of lines (6 colis of a 6-piece article).</summary>
        void Przygotuj(Urzadzenie u, int linii = 1)
        {
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql",
                "INSERT INTO towary (ean, nazwa, csprzedazy, czakupu, coli, itm8) VALUES ('5900000000017', 'Młotek', 19.99, 10.5, '6', '10000001')",
                "INSERT INTO towary (ean, nazwa, csprzedazy, czakupu, coli, itm8) VALUES ('5900000000024', 'Gwoździe', 5.49, 2, '12', '10000002')");
            var sql = new[] {
                "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end) VALUES ('Dostawa', 0, 0, date('now'), date('now','+3 days'))",
                "INSERT INTO dokumenty (opis, flaga, typ, data_start, data_end) VALUES ('Promocja', 0, 1, date('now'), date('now','+5 days'))" }.ToList();
            for (int i = 0; i < linii; i++)
                sql.Add("INSERT INTO pozycje (IdDok, ean, nazwa, ilosc, ilecoli, ilewcoli, itmdostawy, cn, cb, dvl) VALUES (1, '59000000000" + (17 + i) + "', 'Młotek', 36, 6, 6, '10000001', 10.5, 19.99, 0)");
            Urzadzenie.UtworzBaze(Zamowienia(u), "dbCEinit2.sql", sql.ToArray());
        }

        [Fact]
        public void ListyStandardowychIPromocyjnychZamowienIMenuWiersza()
        {
            using (var u = new Urzadzenie())
            {
                Przygotuj(u);
                // Switching to rbPromocyjne before picking row 0 makes order 2 the selected one,
                // as the menu title shows.
                var ekran = u.Uruchom("click buttonZamowienia", "click rbPromocyjne", "item listView1 0");
                var dzis = DateTime.Today.ToString("yyyy-MM-dd");
                // Each list row shows number, start date, end date and description, the dates
                // taken from today because the documents are dated relative to the run.
                Assert.Contains("[0] 1 | " + dzis + " | " + DateTime.Today.AddDays(3).ToString("yyyy-MM-dd") + " | Dostawa\n", ekran);
                Assert.Contains("[0] 2 | " + dzis + " | " + DateTime.Today.AddDays(5).ToString("yyyy-MM-dd") + " | Promocja\n", ekran);
                Assert.Contains("=== menu: 2 | Skanuj | Pokaż dokument | Zmień datę | Wyślij | Eksport do Excela | Usuń ===", ekran);
            }
        }

        [Fact]
        public void NoweZamowienieBezOpisuIPowtorzoneOdrzucone()
        {
            using (var u = new Urzadzenie())
            {
                Przygotuj(u);
                // The first button1 with no description is refused; "Dostawa" is refused as a
                // document with the same date and description; "Nowa" with an end date from bt2
                // and radioButton2 for type 1 is accepted.
                var ekran = u.Uruchom("click buttonZamowienia", "click buttonDodaj", "click button1", "dialog OK",
                    "type textView1 Dostawa", "click button1", "dialog OK",
                    "type textView1 Nowa", "click bt2", "date 2030-01-15", "click radioButton2", "click button1");
                Assert.Contains("Uzupełnij opis dokumentu", ekran);
                Assert.Contains("Istnieje już dokument z tą datą i opisem", ekran);
                // The new order gets IdDok 3 and opens straight into scanning.
                Assert.Contains("tv1 TextView \"Zamówienie 3: Nowa\"", ekran);
                Assert.Equal("Nowa|1|2030-01-15 00:00:00", Urzadzenie.Wartosc(Zamowienia(u), "SELECT opis||'|'||typ||'|'||data_end FROM dokumenty WHERE IdDok=3"));
                Assert.Equal(3L, Urzadzenie.Wartosc(Zamowienia(u), "SELECT COUNT(*) FROM dokumenty"));
            }
        }

        [Fact]
        public void SkanowanieDodajeColiISumujePozycje()
        {
            using (var u = new Urzadzenie())
            {
                Przygotuj(u);
                // 123 is not an article, so the add button asks for a scan; 0 colis are refused; 2
                // colis go onto the existing line; Gwoździe is then found by its itm8 typed into
                // editText1 and added with Enter.
                var ekran = u.Uruchom("click buttonZamowienia", "item listView1 0", "menu Skanuj",
                    "scan 123", "click buttonDodaj",
                    "scan 5900000000017", "type editTextIlosc 0", "click buttonDodaj", "type editTextIlosc 2", "click buttonDodaj",
                    "type editText1 10000002", "key editText1 Enter", "type editTextIlosc 3", "key editTextIlosc Enter");
                Assert.Contains("textViewNazwa TextView \"Nieznany towar\"", ekran);
                Assert.Contains("toast: Zeskanuj towar", ekran);
                Assert.Contains("toast: Nieprawidłowa ilość COLI", ekran);
                // The line already held 6 colis from the setup.
                Assert.Contains("W zamówieniu COLI: 6\"", ekran);
                // Adding 2 colis of 6 pieces to 36 gives 48 pieces, and 48 × 19.99 = 959.52.
                Assert.Contains("textViewSuma TextView \"Pozycji: 1  Sztuk: 48  Wartość: 959,52\"", ekran);
                // Gwoździe adds 3 × 12 = 36 pieces worth 36 × 5.49 = 197.64, giving 84 pieces and
                // 1157.16.
                Assert.Contains("textViewSuma TextView \"Pozycji: 2  Sztuk: 84  Wartość: 1157,16\"", ekran);
                Assert.Equal("8|48;3|36", Urzadzenie.Wartosc(Zamowienia(u), "SELECT group_concat(ilecoli||'|'||ilosc, ';') FROM pozycje WHERE IdDok=1"));
                // The new line takes itm8 as itmdostawy, czakupu 2 as cn and csprzedazy 5.49 as
                // cb.
                Assert.Equal("10000002|2|5.49", Urzadzenie.Wartosc(Zamowienia(u), "SELECT itmdostawy||'|'||cn||'|'||cb FROM pozycje WHERE ean='5900000000024'"));
            }
        }

        [Fact]
        public void PodgladZmieniaIloscIUsuwaPozycje()
        {
            using (var u = new Urzadzenie())
            {
                // Two lines, ids 1 and 2; the preview lists id 2 first.
                Przygotuj(u, 2);
                var ekran = u.Uruchom("click buttonZamowienia", "item listView1 0", "menu Pokaż dokument",
                    "item listViewPozycjeZam 0", "menu Edytuj ilość", "type textBoxValue 4", "dialog OK",
                    "item listViewPozycjeZam 1", "menu Usuń", "dialog Tak");
                // The dialog shows the line's current 6 colis before asking for the new count.
                Assert.Contains("Aktualna ilość COLI: 6\nPodaj nową ilość COLI", ekran);
                Assert.Contains("  [0] 2 | Młotek | 4 | 24 | 5900000000018\n  [1] 1 |", ekran);
                Assert.Contains("listViewPozycjeZam ListView 1 rows\n  [0] 2 | Młotek | 4 | 24 |", ekran);
                Assert.Equal("2|4|24", Urzadzenie.Wartosc(Zamowienia(u), "SELECT group_concat(id||'|'||ilecoli||'|'||ilosc) FROM pozycje"));
            }
        }

        [Fact]
        public void ZmianaDatyIOpisu()
        {
            using (var u = new Urzadzenie())
            {
                Przygotuj(u);
                var ekran = u.Uruchom("click buttonZamowienia", "item listView1 0", "menu Zmień datę",
                    "click bt2", "date 2030-02-01", "type textView1 Dostawa B", "click button1");
                // The dialog opens with the current description filled in.
                Assert.Contains("textView1 EditText \"Dostawa\"", ekran);
                Assert.Contains("| 2030-02-01 | Dostawa B\n", ekran);
                // The new end date is saved with a zero time.
                Assert.Equal("Dostawa B|2030-02-01 00:00:00", Urzadzenie.Wartosc(Zamowienia(u), "SELECT opis||'|'||data_end FROM dokumenty WHERE IdDok=1"));
            }
        }

        [Fact]
        public void UsuniecieZHaslemBledneOdrzucone()
        {
            using (var u = new Urzadzenie())
            {
                Przygotuj(u);
                // A deletion password in ecadencier.cfg makes Usuń ask for it after the
                // confirmation.
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "PinUsuwania=1234\n");
                var ekran = u.Uruchom("click buttonZamowienia", "item listView1 0", "menu Usuń", "dialog Tak", "type textBoxValue 99", "dialog OK",
                    "item listView1 0", "menu Usuń", "dialog Tak", "type textBoxValue 1234", "dialog OK");
                // 99 is refused and the document stays, so the second attempt still finds it in
                // row 0.
                Assert.Contains("toast: Nieprawidłowe hasło !", ekran);
                Assert.Contains("toast: Usunięto dokument...", ekran);
                // Deleting order 1 removes its line; order 2 stays.
                Assert.Equal(0L, Urzadzenie.Wartosc(Zamowienia(u), "SELECT COUNT(*) FROM pozycje"));
                Assert.Equal("Promocja", Urzadzenie.Wartosc(Zamowienia(u), "SELECT group_concat(opis) FROM dokumenty"));
            }
        }

        [Fact]
        public void WyslanieZapisujeDokumentNajwyzej10PozycjiWDemo()
        {
            using (var u = new Urzadzenie())
            {
                // Twelve lines on order 1, more than the demo writes.
                Przygotuj(u, 12);
                Assert.Contains("toast: Wysłano dokument...", u.Uruchom("click buttonZamowienia", "item listView1 0", "menu Wyślij"));
                var dt = new DataTable();
                dt.ReadXml(Path.Combine(u.Zewnetrzny, "dokument.txt"));
                // The demo version writes only 10 of the 12 lines; the file is DataTable XML whose
                // extended property opis holds the description.
                Assert.Equal(10, dt.Rows.Count);
                Assert.Equal("Dostawa", dt.ExtendedProperties["opis"]);
            }
        }

        [Fact]
        public void EksportDoExcelaWPobranych()
        {
            using (var u = new Urzadzenie())
            {
                Przygotuj(u);
                var ekran = u.Uruchom("click buttonZamowienia", "item listView1 0", "menu Eksport do Excela");
                // The name joins the order number and today's date, zam1_ plus yyyyMMdd, and the
                // file lands under Download in external storage.
                var plik = "zam1_" + DateTime.Today.ToString("yyyyMMdd") + ".xlsx";
                Assert.Contains("toast: Zapisano Plik\n" + plik, ekran);
                using (var p = new OfficeOpenXml.ExcelPackage(new FileInfo(Path.Combine(u.Zewnetrzny, "Download", plik))))
                {
                    var ark = p.Workbook.Worksheets["Arkusz1"];
                    // Row 1 is the header; row 2 holds ean, name, colis and pieces of the single
                    // line.
                    Assert.Equal("ilosc sztuk", ark.Cells[1, 4].Text);
                    Assert.Equal("5900000000017|Młotek|6|36", string.Join("|", Enumerable.Range(1, 4).Select(k => ark.Cells[2, k].Text)));
                }
            }
        }

        [Fact]
        public void WyslijOnlineUkryteWDemo()
        {
            using (var u = new Urzadzenie())
            {
                Przygotuj(u);
                // A serial and RepozytoriumOnline=True are set, yet the screen still shows (Demo).
                u.Ustawienia["DEVICE_SERIAL"] = "21000000000001";
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "RepozytoriumOnline=True\n");
                var ekran = u.Uruchom("click buttonZamowienia", "item listView1 0");
                Assert.Contains("(Demo)", ekran);
                // The menu is the same as without the online repository, with no online send
                // entry.
                Assert.Contains("=== menu: 1 | Skanuj | Pokaż dokument | Zmień datę | Wyślij | Eksport do Excela | Usuń ===", ekran);
            }
        }
    }
}
