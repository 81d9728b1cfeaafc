/*
 * Drives the price check screen through scripted commands and checks its rendered text, its sounds
 * and the search screen it opens. Each test builds a device sandbox, seeds ecadencier.db through
 * BazaTowarow, runs one command list, and cuts the transcript with Ekrany so that each assertion
 * sees the screen left by one command. Extra SQL passed to BazaTowarow runs after the shared seed,
 * so a test can change seeded rows or add price history. One test also creates the weekly sales
 * and delivery databases, and another reads back the settings file the program writes.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Price check and search (JOBS.md B1, B2, B3, ClassOmnibusv2).</summary>
    public class CenaTowaruTesty
    {
        /// <summary>ecadencier.db as the store system delivers it, with the price history tables and min30price columns.</summary>
        static void BazaTowarow(Urzadzenie u, params string[] dodatkowe)
        {
            // The ALTERs put the two min30 columns at the end of towary and promocjewsystemie,
            // which is why a later positional INSERT into promocjewsystemie gives eight values.
            // The four articles cover a stocked priority article, one with zero stock, a weighed
            // in-store code, and an inactive article with negative stock. Only the first is on the
            // top and NK lists and has a running promotion.
            var sql = new[] {
                "create table traceart(Id integer PRIMARY KEY AUTOINCREMENT, creationtime date)",
                "create table pozycje_traceart(Id integer primary key autoincrement, IdTraceart int, ean nvarchar(20), c_przekreslona money, c_promocyjna money, data_start date, data_end date)",
                "ALTER TABLE towary ADD COLUMN min30price money", "ALTER TABLE towary ADD COLUMN min30price_date date",
                "ALTER TABLE promocjewsystemie ADD COLUMN min30price money", "ALTER TABLE promocjewsystemie ADD COLUMN min30price_date date",
                "INSERT INTO towary (ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,priorytet,nom,dostawca,aktywny,vat) VALUES " +
                "('5900000000017','Młotek stolarski',17.99,12,1.5,'6','STANLEY',11.2,'10000001',1,'12 34 56','Narzędzia SA','Tak',0)," +
                "('5900000000024','Gwoździe 50mm',5.49,0,0.3,'10','FIX',3.1,'10000002',0,'12 34 57','Okucia sp','Tak',0)," +
                "('2100001000000','Ser na wagę',32,4.5,2,'1','SERY',20,'10000003',0,'44 10 01','Mleczarnia','Tak',0)," +
                "('5900000000031','Klej',12,-2,0.1,'12','KLEJMAX',7,'10000004',0,'12 40 01','Okucia sp','Nie',0)",
                "INSERT INTO promocjewsystemie (ean,itm8,stara,nowa,data_start,data_end) VALUES ('5900000000017','10000001',21.99,17.99,date('now','-2 days'),date('now','+5 days'))",
                "INSERT INTO lista_top VALUES ('5900000000017','10000001')",
                "INSERT INTO lista_nk VALUES ('5900000000017','10000001')",
                // Młotek: 18.49 from 40 days ago is still in force 32 days ago; 17.99 of the running promo doesn't count
                "INSERT INTO traceart (creationtime) VALUES (date('now','-40 days')),(date('now','-10 days')),(date('now','-1 days'))",
                "INSERT INTO pozycje_traceart (IdTraceart,ean,c_przekreslona,c_promocyjna,data_start,data_end) VALUES (1,'5900000000017',18.49,0,NULL,NULL),(2,'5900000000017',21.99,0,NULL,NULL),(3,'5900000000017',21.99,17.99,date('now','-2 days'),date('now','+5 days'))",
            };
            // The shared seed runs first and the test's statements after it, so an UPDATE passed
            // in dodatkowe finds the seeded rows.
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql", sql.Concat(dodatkowe).ToArray());
        }

        /// <summary>The screen after each command: [0] the start, [i] after the i-th command.</summary>
        static string[] Ekrany(string wyjscie) => wyjscie.Split(new[] { "\n> " }, StringSplitOptions.None);

        /// <summary>
        /// Command k leaves screen e[k]. e[2] follows tapping the info text before any scan, e[3]
        /// the first scan, e[5] an itm8 confirmed with Enter, e[7] and e[9] typed codes, e[12] an
        /// unknown code, and e[13] a scan that carries a label price.
        /// </summary>
        [Fact]
        public void SkanowanyIWpisanyKodPokazujaTowar()
        {
            using (var u = new Urzadzenie())
            {
                BazaTowarow(u);
                var e = Ekrany(u.Uruchom("click ButtonSkanowanie", "click textView8", "scan 5900000000017",
                    "type editText1 10000002", "key editText1 Enter", "type editText1 2100001012345", "click button1",
                    "type editText1 5900000000031", "click button1", "scan 5900000000017", "type editText1 123", "click button1",
                    "scan 5900000000017;18,99 datamatrix", "dialog OK"));
                // no article yet: tapping its info opens no copy menu
                Assert.DoesNotContain("=== menu", e[2]);
                Assert.Contains("sound: raw/okok_code128\nsound: raw/okok\n", e[3]);
                Assert.Contains("textViewNazwa TextView \"Młotek stolarski\"", e[3]);
                // Stock and rotation use a decimal comma. PRIO appears because this article's
                // priorytet is 1, while the others have 0.
                Assert.Contains("textView8 TextView \"5900000000017   T   12 34 56\\nNarzędzia SA\\nSTANLEY\\nStan:12\\n\\nRotacja:1,5\\nCOLI:6\\nPRIO\\n", e[3]);
                Assert.Contains("textViewCenaSP TextView \"CS:17,99\"", e[3]);
                // The period is the data_start and data_end of the seeded promocjewsystemie row,
                // two days back and five days ahead.
                Assert.Contains("textViewPromData TextView \"od " + DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd") + " do " + DateTime.Today.AddDays(5).ToString("yyyy-MM-dd") + "\"\n", e[3]);
                // The promotion's stara value, 21.99, is shown struck through next to the current
                // price.
                Assert.Contains("textViewProm2 TextView \"21,99\" struck\n", e[3]);
                // Traced from the seed, the candidates are 18.49 and 21.99, with the running
                // promotion's 17.99 left out. The lowest is 18,49.
                Assert.Contains("TextView30dni TextView \"NC30: 18,49\"", e[3]);
                // The top and NK icons show because the article has rows in lista_top and
                // lista_nk. It has no cadencier entry, so that icon is hidden.
                Assert.Contains("pictureBoxTowarTop ImageButton\n", e[3]);
                Assert.Contains("pictureBoxTowarCadencier ImageButton (hidden)", e[3]);
                Assert.Contains("pictureBoxTowarNK ImageButton\n", e[3]);
                Assert.Contains("textViewNazwa TextView \"Gwoździe 50mm\"", e[5]);
                // The typed 2100001012345 differs from the stored 2100001000000 after its first
                // seven digits, yet the weighed cheese is found.
                Assert.Contains("textViewNazwa TextView \"Ser na wagę\"", e[7]);
                // Klej is shown although it is inactive and its stock is negative.
                Assert.Contains("textViewNazwa TextView \"Klej\"", e[9]);
                // 123 matches no EAN or itm8, so the screen reports an unknown article.
                Assert.Contains("textView8 TextView \"Nieznany towar\"", e[12]);
                // no import yet: no update date
                Assert.Contains("label_lastupdate TextView \"Aktualizowano:  ----\"", e[12]);
                // The NK icon is hidden again once no article is shown.
                Assert.Contains("pictureBoxTowarNK ImageButton (hidden)", e[12]);
                // The datamatrix payload carries a price after the semicolon. Its 18,99 differs
                // from the sale price 17,99, so a dialog lists both.
                Assert.Contains("Cena sprzedaży: 17,99\r\nCena na etykiecie: 18,99\r\n", e[13]);
                // Confirming the dialog leaves the price check screen open.
                Assert.Contains("--- ActivityPriceCheck ---", e[14]);
            }
        }

        [Fact]
        public void NajnizszaCena30DniBezPromocjiIPrzedPrzyszlaPromocja()
        {
            using (var u = new Urzadzenie())
            {
                BazaTowarow(u,
                    // no promotion: the lowest of today's price, min30price and a promotion 20 days ago, not one that ended 40 days ago
                    "UPDATE towary SET min30price=4.99, min30price_date=date('now','-5 days') WHERE ean='5900000000024'",
                    "INSERT INTO pozycje_traceart (IdTraceart,ean,c_przekreslona,c_promocyjna,data_start,data_end) VALUES (2,'5900000000024',5.49,2.00,date('now','-50 days'),date('now','-40 days'))",
                    // a promotion from the day after tomorrow: today's price counts, and its min30price
                    "INSERT INTO promocjewsystemie VALUES ('5900000000031','10000004',12,9.99,date('now','+2 days'),date('now','+9 days'),11.5,NULL)");
                // Each scan replaces the shown article, so e[2] is Gwoździe and e[3] is Klej.
                var e = Ekrany(u.Uruchom("click ButtonSkanowanie", "scan 5900000000024", "scan 5900000000031"));
                // Today's 5.49 against min30price 4.99 gives 4,99. The 2.00 promotion row stays
                // out.
                Assert.Contains("TextView30dni TextView \"NC30: 4,99\"", e[2]);
                // The future promotion's min30price of 11.5 is below today's 12, so NC30 shows
                // 11,50.
                Assert.Contains("TextView30dni TextView \"NC30: 11,50\"", e[3]);
                // The future promotion's new price is shown even though the promotion has not
                // started.
                Assert.Contains("textViewProm TextView \"9,99\"", e[3]);
            }
        }

        /// <summary>
        /// An empty code opens search (e[2]), and the name "e" matches every seeded name (e[4]).
        /// e[5] to e[7] sort by name, price and stock. e[10], e[14] and e[18] filter by brand,
        /// supplier and nomenclature, and e[25] applies the options screen.
        /// </summary>
        [Fact]
        public void PustyKodOtwieraWyszukiwanieAWybranyTowarWraca()
        {
            using (var u = new Urzadzenie())
            {
                BazaTowarow(u);
                var e = Ekrany(u.Uruchom("click ButtonSkanowanie", "click button1", "type textBoxNazwa e", "click buttonSzukaj",
                    "click buttonsortNazwa", "click buttonsortCena", "click buttonsortStan",
                    "type textBoxNazwa ", "type textBoxMarka fix", "click buttonSzukaj",
                    "type textBoxMarka ", "click radioButton202", "type textBoxDostawca okucia", "click buttonSzukaj",
                    "click radioButton201", "type textBoxn1 12", "type textBoxn2 34", "click buttonSzukaj",
                    "click buttonOpcje", "type editTextCenaOd 5", "type editTextCenaDo 20", "click radioButton305", "back",
                    "click buttonClearNom", "click buttonSzukaj", "item listView2 0", "click buttonOK"));
                Assert.Contains("--- ActivitySearch ---", e[2]);
                Assert.Contains("toast: Znalezione towary: 4", e[4]);
                // the list shows the rows in reverse order of the query (the adapter's order)
                Assert.Contains("[0] 3 | Ser na wagę | 4,5 | 32,00 | SERY\n  [1] 2 | Młotek stolarski | 12 | 17,99 | STANLEY\n  [2] 1 | Klej | -2 | 12,00 | KLEJMAX\n  [3] 0 | Gwoździe 50mm | 0 | 5,49 | FIX\n", e[4]);
                // Sorting by name puts Gwoździe first. Sorting by price puts Ser at 32 first, and
                // sorting by stock puts Młotek with 12 first.
                Assert.Contains("[0] 3 | Gwoździe 50mm", e[5]);
                Assert.Contains("[0] 3 | Ser na wagę", e[6]);
                Assert.Contains("[0] 3 | Młotek stolarski", e[7]);
                // The brand text "fix" matches FIX whatever the case and leaves one row.
                Assert.Contains("listView2 ListView 1 rows\n  [0] 0 | Gwoździe 50mm", e[10]);
                // With the supplier radio, "okucia" matches "Okucia sp", which both Gwoździe and
                // Klej have.
                Assert.Contains("listView2 ListView 2 rows\n  [0] 1 | Gwoździe 50mm | 0 | 5,49 | FIX\n  [1] 0 | Klej", e[14]);
                // Nomenclature 12 34 keeps 12 34 56 and 12 34 57 and drops Klej's 12 40 01. The
                // supplier text no longer filters after radio201, since Młotek's supplier differs.
                Assert.Contains("listView2 ListView 2 rows\n  [0] 1 | Młotek stolarski | 12 | 17,99 | STANLEY\n  [1] 0 | Gwoździe 50mm", e[18]);
                // The range 5..20 keeps Młotek 17.99, Gwoździe 5.49 and Klej 12. The stock rule
                // then drops the last two, whose stock is 0 and -2.
                Assert.Contains("--- ActivitySearchSettings ---", e[19]);
                // price 5..20 and stock above 0, kept in the settings file
                Assert.Contains("listView2 ListView 1 rows\n  [0] 0 | Młotek stolarski", e[25]);
                // Picking the row and confirming returns to the price check with that article.
                Assert.Contains("textViewNazwa TextView \"Młotek stolarski\"", e[27]);
                var ustawienia = File.ReadAllText(Path.Combine(u.Home, "ecadencier.cfg"));
                // The price bound and the stock option are persisted as keys in ecadencier.cfg
                // under the home folder.
                Assert.Contains("SearchCS1=5\n", ustawienia);
                Assert.Contains("SearchR300=4\n", ustawienia);
            }
        }

        /// <summary>
        /// Reopening search keeps n1 and n2 from the previous visit (e[6]). The priority-only
        /// option leaves Młotek, the only article with priorytet 1 (e[11]). Unticking it and
        /// searching by name then finds the paint.
        /// </summary>
        [Fact]
        public void WyszukiwaniePamietaNomenklatureFiltrujePrioIWybieraNazweZ80()
        {
            using (var u = new Urzadzenie())
            {
                // char(128) appends the character with code point 128 to the name.
                BazaTowarow(u, "INSERT INTO towary (ean,nazwa,csprzedazy,stan,marka,itm8) VALUES ('5900000000048','Farba '||char(128),49.99,3,'DEKORAL','10000005')");
                var e = Ekrany(u.Uruchom("click ButtonSkanowanie", "click button1", "type textBoxn1 12", "type textBoxn2 40", "back",
                    "click button1", "click buttonClearNom", "click buttonOpcje", "click checkBoxTylkoPrio", "back", "click buttonSzukaj",
                    "type textBoxNazwa Farba", "click buttonOpcje", "click checkBoxTylkoPrio", "back", "click buttonSzukaj",
                    "item listView2 0", "click buttonOK"));
                Assert.Contains("textBoxn1 EditText \"12\"\ntextBoxn2 EditText \"40\"\ntextBoxn3 EditText \"\"\n", e[6]);
                Assert.Contains("listView2 ListView 1 rows\n  [0] 0 | Młotek stolarski", e[11]);
                Assert.Contains("listView2 ListView 1 rows\n  [0] 0 | Farba ", e[16]);
                // The price check shows no text after the space, so the code point 128 character
                // does not appear.
                Assert.Contains("textViewNazwa TextView \"Farba \"", e[18]);
            }
        }

        [Fact]
        public void WyszukiwanieObramowujeTylkoTowaryZPlanogramuTakzePoPrzewinieciu()
        {
            using (var u = new Urzadzenie())
            {
                // Ten articles with EANs 5900000000100 to 5900000000109, prices 10 + i and stock
                // 1. Only Towar 9 has wplanogramie 1.
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql", "INSERT INTO towary (ean,nazwa,csprzedazy,itm8,marka,stan,wplanogramie) VALUES " +
                    string.Join(",", Enumerable.Range(0, 10).Select(i => "('59000000001" + i.ToString("00") + "','Towar " + i + "'," + (10 + i) + ",'100000" + i.ToString("00") + "','M',1," + (i == 9 ? 1 : 0) + ")")));
                // scrolled down a row, the planogram article's row view comes back for another one, without the border
                var ekran = u.Uruchom("click ButtonSkanowanie", "click button1", "click buttonSzukaj", "item listView2 8");
                // Towar 9 is row 0 because the list runs in reverse query order, and it alone
                // carries the green border.
                Assert.Contains("  [0] 9 | Towar 9 | 1 | 19,00 | M | bg=drawable/bordergreen2px\n", ekran);
                // Row 8, Towar 1, is not in the planogram and has no background.
                Assert.Contains("  [8] 1 | Towar 1 | 1 | 11,00 | M\n", ekran);
            }
        }

        /// <summary>
        /// F1 opens the weekly sales popup (e[3]) and back closes it. e[5] opens the same table
        /// from its button, e[7] shows deliveries and e[9] the copy menu. e[10] copies the name and
        /// e[11] taps the NK icon.
        /// </summary>
        [Fact]
        public void SprzedazTygodniowaDostawyKopiowanieIIkonyList()
        {
            using (var u = new Urzadzenie())
            {
                BazaTowarow(u);
                // The second period's line has ean 0, so it can match only through itm8, like the
                // second delivery with an empty EAN.
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "weeks_kolektor.db"), null,
                    "create table pliki (Id integer PRIMARY KEY,nazwa nvarchar(100),dlugosc long,data datetime,stan int,okres_start date,okres_end date)",
                    "create table pozycje_okresy(Id integer primary key autoincrement, IdPlik int,ean integer,itm8 integer,ilosc money,cena money)",
                    "INSERT INTO pliki VALUES (1,'t1',0,'2026-11-30',0,'2026-11-23','2026-11-29'),(2,'t2',0,'2026-12-07',0,'2026-11-30','2026-12-06')",
                    "INSERT INTO pozycje_okresy (IdPlik,ean,itm8,ilosc,cena) VALUES (1,5900000000017,10000001,4,79.96),(2,0,10000001,3,56.97)");
                Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "hprice.db"), "dbCEinit7.sql",
                    "INSERT INTO pliki VALUES (1,'2026-11-20 10:00:00','FV/1'),(2,'2026-12-01 10:00:00','FV/2')",
                    "INSERT INTO pozycje VALUES (1,'5900000000017','10000001',11.5,19.99,12,'2027-05-01','','ZAM1','')",
                    "INSERT INTO pozycje VALUES (2,'','10000001',11.2,19.99,6,'','','12345','')");
                var e = Ekrany(u.Uruchom("click ButtonSkanowanie", "scan 5900000000017", "key editText1 F1", "back",
                    "click buttonOkresyTygodniowe", "back", "click buttonDostawy", "back",
                    "click textView8", "menu Kopiuj nazwę", "click pictureBoxTowarNK"));
                // The average price is value over quantity: 56.97 / 3 = 18.99 and 79.96 / 4 =
                // 19.99. The later period is listed first.
                Assert.Contains("=== popup ===\ntextPopup TextView \"Sprzedaż w tygodniach:\\nMłotek stolarski\\nStan: 12\\n\\nOd         Do       Ilość  Śr.Cena\\n" +
                    "----------------------------------\\n2026-11-30 12-06     3,00    18,99\\n2026-11-23 11-29     4,00    19,99\\n\"", e[3]);
                Assert.DoesNotContain("=== popup", e[4]);
                Assert.Contains("2026-11-30 12-06     3,00    18,99", e[5]);
                // Deliveries are listed newest first. First comes purchase price 11,20 and
                // quantity 6 with no date or order. Then comes 11,50 and 12, with a date and order
                // ZAM1.
                Assert.Contains("--------------------------------------------\\n2026-12-01  11,20   6                \\n2026-11-20  11,50   12    2027-05-01 ZAM1\\n\"", e[7]);
                Assert.Contains("=== menu: Kopiuj EAN | Kopiuj nazwę ===", e[9]);
                Assert.Contains("clipboard: Młotek stolarski\ntoast: Skopiowano nazwę towaru do schowka", e[10]);
                // Tapping the NK icon names the list the article is on in a toast.
                Assert.Contains("toast: Towar na liście Najtańszy w kategorii", e[11]);
            }
        }
    }
}
