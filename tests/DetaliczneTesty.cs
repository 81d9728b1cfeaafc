/*
 * Exercises retail documents kept in zamowienia.db: creating, editing, scanning lines into,
 * previewing, sending and deleting them. Przygotuj returns a new device with two articles in
 * ecadencier.db and document 1 holding the given lines, and each test disposes it through using.
 * Tests run commands from the main screen and check the transcript. Most also read zamowienia.db
 * back with Urzadzenie.Wartosc, or read the file that sending writes.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Retail documents: ActivityListaDetaliczne and its screens (JOBS.md F1).</summary>
    public class DetaliczneTesty
    {
        // two articles, and retail document 1 "Kasa 1" of 2024-05-06 with the given lines (ean ilosc)
        static Urzadzenie Przygotuj(params string[] pozycje)
        {
            // The device goes back to the caller, which owns and disposes it.
            var u = new Urzadzenie();
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')",
                "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000024', 'Gwoździe', 5.49, '10000002')");
            var sql = new System.Collections.Generic.List<string> { "INSERT INTO dokumenty_detal (opis, flaga, data_start) VALUES ('Kasa 1', 0, '2024-05-06 00:00:00')" };
            // Each entry is "ean quantity" split at the space, and the quantity goes into the SQL
            // as written, so it needs a dot, as in "2.5". Only the EAN and quantity vary: every
            // line carries itm8 10000001, the name Młotek and price 19.99, which is why the
            // preview names both lines Młotek.
            foreach (var p in pozycje)
                sql.Add("INSERT INTO pozycje_detal (IdDok, ean, itm8, nazwa, ilosc, cb) VALUES (1, '" + p.Split(' ')[0] + "', '10000001', 'Młotek', " + p.Split(' ')[1] + ", 19.99)");
            // dbCEinit2.sql builds the schema before the document and its lines are inserted, so
            // they get ids from 1 upward.
            Urzadzenie.UtworzBaze(Baza(u), "dbCEinit2.sql", sql.ToArray());
            return u;
        }

        static string Baza(Urzadzenie u) => Path.Combine(u.Dane, "zamowienia.db");

        /// <summary>
        /// Saving without a description is refused, and saving Kasa 1 again with the same date is
        /// refused as a duplicate. Kasa 2 becomes document 2 and opens scanning at once. Back in
        /// the list the newest document is first, and the menu title is its id.
        /// </summary>
        [Fact]
        public void NowyDokumentWymagaOpisuINieDublujeSieIOtwieraSkanowanie()
        {
            using (var u = Przygotuj())
            {
                var ekran = u.Uruchom("click buttonDetaliczne", "click buttonDodaj", "click button1", "dialog OK",
                    "type textView1 Kasa 1", "click bt1", "date 2024-05-06", "click button1", "dialog OK",
                    "type textView1 Kasa 2", "click button1", "back", "item listView_Produkty 0");
                Assert.Contains("Uzupełnij opis dokumentu", ekran);
                Assert.Contains("Istnieje już dokument z tą datą i opisem", ekran);
                Assert.Contains("--- ActivitySkanowanie ---\ntv1 TextView \"Dokument 2: Kasa 2\"", ekran);
                Assert.Contains("  [0] 2 | 2024-05-06 | Kasa 2\n  [1] 1 | 2024-05-06 | Kasa 1", ekran);
                Assert.Contains("=== menu: 2 | Skanuj | Pokaż dokument | Zmień datę | Wyślij | Usuń ===", ekran);
            }
        }

        [Fact]
        public void ZmianaDatyIOpisu()
        {
            using (var u = Przygotuj())
            {
                var ekran = u.Uruchom("click buttonDetaliczne", "item listView_Produkty 0", "menu Zmień datę",
                    "type textView1 Kasa 3", "click bt1", "date 2024-06-01", "click button1");
                // The edit screen is prefilled with the current date and description, and after
                // saving the row shows the new ones.
                Assert.Contains("tv1 TextView \"Zmiana dokumentu\"\ntextView5 TextView \"Data utworzenia\"\nbt1 Button \"2024-05-06\"\ntextView1 EditText \"Kasa 1\"", ekran);
                Assert.Contains("  [0] 1 | 2024-06-01 | Kasa 3", ekran);
            }
        }

        /// <summary>
        /// Document 1 already holds 2.5 of the hammer, and quantity 0 is rejected. Adding 1,5 gives
        /// 4, and 4 × 19.99 = 79.96. Itm8 10000002 with 3 confirmed by Enter adds 3 × 5.49 = 16.47,
        /// for 96.43.
        /// </summary>
        [Fact]
        public void SkanowanieDodajeSztukiWCenieSprzedazy()
        {
            using (var u = Przygotuj("5900000000017 2.5"))
            {
                var ekran = u.Uruchom("click buttonDetaliczne", "item listView_Produkty 0", "menu Skanuj",
                    "scan 5900000000017", "type editTextIlosc 0", "click buttonDodaj", "type editTextIlosc 1,5", "click buttonDodaj",
                    "type editText1 10000002", "key editText1 Enter", "type editTextIlosc 3", "key editTextIlosc Enter");
                Assert.Contains("textViewIlosc TextView \"Ilość sztuk\"", ekran);
                Assert.Contains("CS: 19,99  COLI: \\nW dokumencie: 2,5\"", ekran);
                Assert.Contains("toast: Nieprawidłowa ilość\n", ekran);
                Assert.Contains("textViewSuma TextView \"Pozycji: 1  Wartość: 79,96\"", ekran);
                Assert.Contains("textViewSuma TextView \"Pozycji: 2  Wartość: 96,43\"", ekran);
                // The hammer stays one row with 4 rather than gaining a second line. The new line
                // takes its article's sale price, 5.49.
                Assert.Equal("4|19.99;3|5.49", Urzadzenie.Wartosc(Baza(u), "SELECT group_concat(ilosc||'|'||cb, ';') FROM pozycje_detal WHERE IdDok=1"));
            }
        }

        [Fact]
        public void PodgladPokazujeEanZmienionaIloscWWierszuIUsuwaPozycje()
        {
            using (var u = Przygotuj("5900000000017 2", "5900000000024 5"))
            {
                var ekran = u.Uruchom("click buttonDetaliczne", "item listView_Produkty 0", "menu Pokaż dokument",
                    "item listViewPozycjeZamDetal 1", "menu Edytuj ilość", "type textBoxValue 4", "dialog OK",
                    "item listViewPozycjeZamDetal 0", "menu Usuń", "dialog Tak");
                Assert.Contains("=== dialog:  ===\n5900000000017\nAktualna ilość:2\n", ekran);
                Assert.Contains("> dialog OK\nkeyboard: hidden\n--- ActivityDetalicznyView ---\nlistViewPozycjeZamDetal ListView 2 rows\n  [0] 2 | Młotek |  | 5 | 5900000000024\n  [1] 1 | Młotek |  | 4 | 5900000000017", ekran);
                Assert.Contains("toast: Usunięto pozycję...\n--- ActivityDetalicznyView ---\nlistViewPozycjeZamDetal ListView 1 rows\n  [0] 1 |", ekran);
                Assert.Equal("1|4", Urzadzenie.Wartosc(Baza(u), "SELECT group_concat(id||'|'||ilosc) FROM pozycje_detal"));
            }
        }

        /// <summary>
        /// An empty document is refused. After a line is inserted straight into the database,
        /// sending writes detaliczny.txt to the external folder as DataTable XML, with the
        /// description in its extended properties.
        /// </summary>
        [Fact]
        public void WyslanieZapisujePlikPustegoNie()
        {
            using (var u = Przygotuj())
            {
                Assert.Contains("toast: Dokument nie zawiera żadnych pozycji", u.Uruchom("click buttonDetaliczne", "item listView_Produkty 0", "menu Wyślij"));
                Urzadzenie.UtworzBaze(Baza(u), null, "INSERT INTO pozycje_detal (IdDok, ean, itm8, nazwa, ilosc, cb) VALUES (1, '5900000000017', '10000001', 'Młotek', 2.5, 19.99)");
                Assert.Contains("toast: Wysłano dokument...", u.Uruchom("click buttonDetaliczne", "item listView_Produkty 0", "menu Wyślij"));
                var dt = new DataTable();
                dt.ReadXml(Path.Combine(u.Zewnetrzny, "detaliczny.txt"));
                Assert.Equal("Kasa 1", dt.ExtendedProperties["opis"]);
                // The quantity is formatted with the invariant culture, so 2.5 compares the same
                // under any locale.
                Assert.Equal("5900000000017|2.5", dt.Rows[0]["ean"] + "|" + Convert.ToString(dt.Rows[0]["ilosc"], System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// With PinUsuwania in ecadencier.cfg, deleting asks for a PIN after confirmation. 1111 is
        /// rejected and the document stays, while 1234 deletes it.
        /// </summary>
        [Fact]
        public void UsuniecieWymagaPinu()
        {
            using (var u = Przygotuj("5900000000017 2"))
            {
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "PinUsuwania=1234\n");
                var ekran = u.Uruchom("click buttonDetaliczne", "item listView_Produkty 0", "menu Usuń", "dialog Tak", "type textBoxValue 1111", "dialog OK",
                    "item listView_Produkty 0", "menu Usuń", "dialog Tak", "type textBoxValue 1234", "dialog OK");
                Assert.Contains("toast: Nieprawidłowe hasło !", ekran);
                Assert.Contains("toast: Usunięto dokument...\n--- ActivityListaDetaliczne ---\nlistView_Produkty ListView 0 rows", ekran);
                // Deleting the document removes its lines as well.
                Assert.Equal(0L, Urzadzenie.Wartosc(Baza(u), "SELECT COUNT(*) FROM pozycje_detal"));
            }
        }
    }
}
