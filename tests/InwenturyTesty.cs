/*
 * Tests the inventory screens. Przygotuj builds an Urzadzenie with two articles and one inventory
 * document holding the given lines, and the caller must dispose it, as each test does with using.
 * Tests drive the document list, its context menu, the description and date dialog, scanning and
 * the preview screen. They check the transcript together with counts and sums read back from
 * zamowienia.db.
 */
using System;
using System.IO;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Inventories: ActivityListaInwentury and its screens (JOBS.md E1 to E8).</summary>
    public class InwenturyTesty
    {
        // two articles, and inventory 1 "Regał A" of 2024-05-06 with the given lines (ean, ilosc)
        static Urzadzenie Przygotuj(params string[] pozycje)
        {
            var u = new Urzadzenie();
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000024', 'Gwoździe', 5.49, '10000002')");
            // The lines are tied to IdDok 1, the id the single seeded document is expected to get.
            var sql = new System.Collections.Generic.List<string> { "INSERT INTO dokumentyinw (opis, flaga, typ, data_start, data_end) VALUES ('Regał A', 0, 0, '2024-05-06 00:00:00', '2024-05-06 00:00:00')" };
            // Each entry is split on a space into EAN and quantity. The quantity text goes into
            // the SQL as is, so "2.5" keeps its dot. Every line is named Młotek with item
            // 10000001, whatever its EAN.
            foreach (var p in pozycje)
                sql.Add("INSERT INTO pozycjeinw (IdDok, ean, nazwa, ilosc, ilecoli, ilewcoli, minilosc, itmdostawy, infod) VALUES (1, '" + p.Split(' ')[0] + "', 'Młotek', " + p.Split(' ')[1] + ", 0, 0, 1, '10000001', '')");
            Urzadzenie.UtworzBaze(Baza(u), "dbCEinit2.sql", sql.ToArray());
            return u;
        }

        static string Baza(Urzadzenie u) => Path.Combine(u.Dane, "zamowienia.db");

        [Fact]
        public void NowaInwenturaWymagaOpisuINieDublujeSieIOtwieraSkanowanie()
        {
            using (var u = Przygotuj())
            {
                // An empty description is rejected. "Regał A" on 2024-05-06 duplicates the seeded
                // document and is rejected too. "Regał B" is accepted and opens scanning, and back
                // returns to the list.
                var ekran = u.Uruchom("click buttonInwentura", "click buttonDodaj", "click button1", "dialog OK",
                    "type textView1 Regał A", "click bt1", "date 2024-05-06", "click button1", "dialog OK",
                    "type textView1 Regał B", "click button1", "back", "item listView_Produkty 0");
                Assert.Contains("Uzupełnij opis dokumentu", ekran);
                Assert.Contains("Istnieje już dokument z tą datą i opisem", ekran);
                Assert.Contains("--- ActivitySkanowanieInw ---\ntv1 TextView \"2024-05-06 Regał B\"", ekran);
                // The list shows the highest id first.
                Assert.Contains("  [0] 2 | 2024-05-06 | Regał B\n  [1] 1 | 2024-05-06 | Regał A", ekran);
                Assert.Contains("=== menu: 2 | Skanuj | Pokaż dokument | Zmień datę | Wyślij | Usuń ===", ekran);
            }
        }

        [Fact]
        public void ZmianaDatyIOpisu()
        {
            using (var u = Przygotuj())
            {
                // The first edit saves the document unchanged and must not count as a duplicate of
                // itself. The second edit changes it to "Regał C" on 2024-06-01.
                var ekran = u.Uruchom("click buttonInwentura", "item listView_Produkty 0", "menu Zmień datę", "click button1",
                    "item listView_Produkty 0", "menu Zmień datę", "type textView1 Regał C", "click bt1", "date 2024-06-01", "click button1");
                Assert.Contains("bt1 Button \"2024-05-06\"\ntextView1 EditText \"Regał A\"", ekran);
                Assert.DoesNotContain("Istnieje już", ekran);
                Assert.Contains("  [0] 1 | 2024-06-01 | Regał C", ekran);
            }
        }

        [Fact]
        public void UsuniecieWymagaPinu()
        {
            using (var u = Przygotuj("5900000000017 2"))
            {
                // With PIN 1234 configured, a wrong PIN only shows a toast and keeps the document.
                // The right PIN deletes the document together with its lines.
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "PinUsuwania=1234\n");
                var ekran = u.Uruchom("click buttonInwentura", "item listView_Produkty 0", "menu Usuń", "dialog Tak", "type textBoxValue 1111", "dialog OK");
                Assert.Contains("toast: Nieprawidłowe hasło !", ekran);
                Assert.Equal(1L, Urzadzenie.Wartosc(Baza(u), "SELECT COUNT(*) FROM dokumentyinw"));
                ekran = u.Uruchom("click buttonInwentura", "item listView_Produkty 0", "menu Usuń", "dialog Tak", "type textBoxValue 1234", "dialog OK");
                Assert.Contains("toast: Usunięto inwenturę...", ekran);
                Assert.Equal(0L, Urzadzenie.Wartosc(Baza(u), "SELECT COUNT(*) FROM pozycjeinw"));
            }
        }

        [Fact]
        public void WyslanieZapisujePlikAWyslijOnlineUkryteWDemo()
        {
            using (var u = Przygotuj("5900000000017 2.5"))
            {
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "RepozytoriumOnline=True\n");
                u.Ustawienia["DEVICE_SERIAL"] = "19263522501234";
                var ekran = u.Uruchom("click buttonInwentura", "item listView_Produkty 0", "menu Wyślij", "item listView_Produkty 0");
                Assert.Contains("toast: Wysłano inwenturę...", ekran);
                Assert.DoesNotContain("Wyślij online", ekran);
                var plik = File.ReadAllText(Path.Combine(u.Zewnetrzny, "inwentura.txt"));
                Assert.Contains("msprop:opis=\"Regał A\"", plik);
                Assert.Contains("<ean>5900000000017</ean>", plik);
                // The file writes the quantity with a dot, while the screens show a comma.
                Assert.Contains("<ilosc>2.5</ilosc>", plik);
            }
        }

        [Fact]
        public void SkanowanieDodajeIlosciJakSprawdzanieCenZnajdujeTowar()
        {
            using (var u = Przygotuj("5900000000017 2"))
            {
                // The first scan shows 2 before the dialog, and adding 1.5 makes 3,5, with Σ
                // listing each line as "1,5| 2". Typing item 10000002 finds Gwoździe, and 3 is
                // added. A quantity of 0 is rejected, and code 123 is unknown.
                var ekran = u.Uruchom("click buttonInwentura", "item listView_Produkty 0", "menu Skanuj",
                    "scan 5900000000017", "type textBoxValue 1.5", "dialog OK",
                    "type editText1 10000002", "click button1", "type textBoxValue 3", "dialog OK",
                    "scan 5900000000024", "type textBoxValue 0", "dialog OK", "scan 123");
                Assert.Contains("textViewIlosc TextView \"W dokumencie: 2\\nΣ= 2\\nΣ wszystkie dokumenty: 2\"\n=== dialog:  ===\nMłotek\nPodaj ilość (szt.)", ekran);
                Assert.Contains("textViewIlosc TextView \"W dokumencie: 3,5\\nΣ= 1,5| 2\\nΣ wszystkie dokumenty: 3,5\"", ekran);
                Assert.Contains("textViewNazwa TextView \"Gwoździe\"\ntextViewIlosc TextView \"W dokumencie: 3\\nΣ= 3", ekran);
                Assert.Contains("toast: Nieprawidłowa ilość", ekran);
                Assert.Contains("textViewNazwa TextView \"Nieznany towar\"", ekran);
                // Adding creates a new line rather than raising the old one: 2, 1.5 and 3 give
                // three rows.
                Assert.Equal(3L, Urzadzenie.Wartosc(Baza(u), "SELECT COUNT(*) FROM pozycjeinw WHERE IdDok=1"));
            }
        }

        [Fact]
        public void SkanowanieZastepujeIloscAAutomatycznaIloscToJednaSztuka()
        {
            using (var u = Przygotuj("5900000000017 2"))
            {
                // InwentDodawanie=False replaces the quantity, and InwenturaAutoIlosc=True skips
                // the dialog with 1 piece. Two scans of Gwoździe therefore still sum to 1.
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "InwentDodawanie=False\nInwenturaAutoIlosc=True\n");
                var ekran = u.Uruchom("click buttonInwentura", "item listView_Produkty 0", "menu Skanuj",
                    "scan 5900000000017", "scan 5900000000024", "scan 5900000000024");
                Assert.DoesNotContain("Podaj ilość", ekran);
                Assert.Equal(1.0, Convert.ToDouble(Urzadzenie.Wartosc(Baza(u), "SELECT SUM(ilosc) FROM pozycjeinw WHERE ean='5900000000017'")));
                Assert.Equal(1.0, Convert.ToDouble(Urzadzenie.Wartosc(Baza(u), "SELECT SUM(ilosc) FROM pozycjeinw WHERE ean='5900000000024'")));
            }
        }

        [Fact]
        public void PodgladZmianaIlosciIUsunieciePozycji()
        {
            using (var u = Przygotuj("5900000000017 2", "5900000000017 5"))
            {
                var ekran = u.Uruchom("click buttonInwentura", "item listView_Produkty 0", "menu Pokaż dokument",
                    "item listViewPozycjeZamDetal 0", "menu Edytuj ilość", "type textBoxValue 0", "dialog OK",
                    "item listViewPozycjeZamDetal 0", "menu Edytuj ilość", "type textBoxValue 4", "dialog OK",
                    "item listViewPozycjeZamDetal 1", "menu Usuń", "dialog Tak");
                // The line with id 2 and quantity 5 is listed first.
                Assert.Contains("  [0] 2 | Młotek | 5 | 5900000000017\n  [1] 1 | Młotek | 2 | 5900000000017", ekran);
                Assert.Contains("toast: Nieprawidłowa ilość", ekran);
                Assert.Contains("toast: Usunięto pozycję...\n--- ActivityInwView ---\nlistViewPozycjeZamDetal ListView 1 rows\n  [0] 2 | Młotek | 4 | 5900000000017", ekran);
            }
        }
    }
}
