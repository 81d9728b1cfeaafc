/*
 * Exercises label printing over Bluetooth: picking a paired printer and its settings, shelf labels
 * from the price check, and price-reduction stickers that are saved and reprinted from the export
 * screen. Paired devices come from the device's DEVICE_BT setting, the chosen printer from
 * ecadencier.cfg written by Ustawienia, and articles from Towary. Output for the printer
 * accumulates in one file per MAC, which Wydruk reads. Tests split it on ^XZ, so N labels give N +
 * 1 parts, and they delete the file to start counting again.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Shelf labels and price-reduction stickers on the Bluetooth printer (JOBS.md C1 to C5).</summary>
    public class DrukowanieTesty
    {
        /// <summary>
        /// One paired device as name, MAC and device class joined by |. Several devices are joined
        /// by ; in DEVICE_BT.
        /// </summary>
        const string Zebra = "Zebra ZD|AC:3F:A4:11:22:33|Imaging";

        /// <summary>What the paired printer got, as the program sent it (code page 1250).</summary>
        static string Wydruk(Urzadzenie u)
        {
            // The file is named after the MAC without colons. With no file, nothing was printed
            // and the result is an empty string.
            var plik = Path.Combine(u.Zewnetrzny, "printer-output", "AC3FA4112233.zpl");
            return File.Exists(plik) ? File.ReadAllText(plik, Encoding.GetEncoding(1250)) : "";
        }

        /// <summary>
        /// Overwrites the whole settings file, so earlier settings such as PolkiAutoWyborPromo do
        /// not carry over to the next call.
        /// </summary>
        static void Ustawienia(Urzadzenie u, string linie) =>
            File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "BTPrinterName=Zebra ZD\nBTPrinterMacAddress=AC:3F:A4:11:22:33\n" + linie);

        static void Towary(Urzadzenie u, params string[] polecenia) =>
            Urzadzenie.UtworzBaze(Path.Combine(u.Dane, "ecadencier.db"), "dbCEinit.sql", polecenia);

        /// <summary>
        /// Without paired devices the finder reports none. With two devices only the printer is
        /// offered. The test label then uses size index 1 (52,5x30), a 2 mm shift and thermal
        /// transfer, and a later run shows these settings saved.
        /// </summary>
        [Fact]
        public void DrukarkaWybranaZeSparowanychUstawieniaZapamietaneIWydrukTestowy()
        {
            using (var u = new Urzadzenie())
            {
                var ekran = u.Uruchom("click BtSettings", "click btsettingsPrinter", "click btFindPrinters");
                Assert.Contains("Nie znaleziono sparowanych urządzeń bluetooth.", ekran);

                u.Ustawienia["DEVICE_BT"] = Zebra + ";Telefon|11:22:33:44:55:66|Phone";
                ekran = u.Uruchom("click BtSettings", "click btsettingsPrinter", "click btFindPrinters", "dialog item 0",
                    "select comboBoxEtykietaSize 1", "select numericUpDownBTPrzesuniecie 2", "click checkBoxWydrukTermotransferowy",
                    "click buttonSaveExit", "click buttonTest", "click checkBoxSleepMode", "select numericUpDownSleepTimeout 15",
                    "click checkBoxWiFi", "type textBoxPIN 1234", "select comboBoxHeadAction 0", "back", "back");
                // only the printer is offered, not the phone
                Assert.Contains("Listview_WyborLista ListView 1 rows\n  [0] Zebra ZD | AC:3F:A4:11:22:33\n", ekran);
                // the test label: 52,5x30, shifted by 2 mm, thermal transfer
                var wydruk = Wydruk(u);
                // 30 mm gives 240 label dots at 8 dots per mm, and the 2 mm shift becomes a home
                // offset of 16 dots.
                Assert.Contains("^PW416\r\n^LL240\r\n^LH0,16\r\n^FO8,4^A0N,20,17^FB336,2,0,L^FDKOSTKA WC LEMON RINGS^FS", wydruk);
                // The thermal transfer checkbox shows up as ^MTT.
                Assert.Contains("^MTT\r\n", wydruk);

                ekran = u.Uruchom("click BtSettings", "click btsettingsPrinter", "click buttonTest");
                // Once a printer is saved, its name and MAC are shown and the finder button is
                // hidden.
                Assert.Contains("labelPrinterName TextView \"Zebra ZD\\nAC:3F:A4:11:22:33\"\nbtFindPrinters Button \"Wybierz drukarkę\" (hidden)", ekran);
                Assert.Contains("comboBoxEtykietaSize Spinner \"52,5x30\" (4 items)\nnumericUpDownBTPrzesuniecie Spinner \"2\"", ekran);
                // Values set on the second screen in the first run come back here. The printer-off
                // timeout was not touched and shows 10.
                Assert.Contains("--- ActivitySettingsPrinter2 ---\ncheckBoxSleepMode CheckBox [ ] \"Tryb uśpienia drukarki\"\n" +
                    "numericUpDownSleepTimeout Spinner \"15\" (61 items)\nnumericUpDownPrinterOff Spinner \"10\" (61 items)\n" +
                    "checkBoxWiFi CheckBox [x] \"WiFi drukarki włączone\"\ntextBoxPIN EditText \"1234\"\ncomboBoxHeadAction Spinner \"feed\" (5 items)", ekran);
            }
        }

        /// <summary>
        /// With no printer in the settings, a toast appears and nothing is printed. Three scans
        /// then give a standard label, a promotional one and an EAN-8 one. With the automatic
        /// choice switched off, a dialog offers both kinds.
        /// </summary>
        [Fact]
        public void EtykietaZeSprawdzaniaCenStandardowaPromocyjnaIWybrana()
        {
            using (var u = new Urzadzenie())
            {
                u.Ustawienia["DEVICE_BT"] = Zebra;
                DateTime od = DateTime.Today.AddDays(-2), doDnia = DateTime.Today.AddDays(5);
                Towary(u, "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('5900000000017', 'Młotek', 19.99, '10000001')",
                    "INSERT INTO towary (ean, nazwa, csprzedazy, itm8, marka) VALUES ('5900000000024', 'Gwoździe', 5.49, '10000002', 'Stalco')",
                    "INSERT INTO towary (ean, nazwa, csprzedazy, itm8) VALUES ('21000010', 'Ser żółty', 12.50, '10000004')",
                    "INSERT INTO promocjewsystemie VALUES ('5900000000024', '10000002', 6.99, 5.49, '" + od.ToString("yyyy-MM-dd") + "', '" + doDnia.ToString("yyyy-MM-dd") + "')");

                var ekran = u.Uruchom("click ButtonSkanowanie", "scan 5900000000017", "click buttonPrint");
                Assert.Contains("toast: Brak zdefiniowanej drukarki etykiet...", ekran);
                Assert.Equal("", Wydruk(u));

                Ustawienia(u, "");
                u.Uruchom("click ButtonSkanowanie", "scan 5900000000017", "click buttonPrint", "scan 5900000000024", "click buttonPrint", "scan 21000010 ean8", "click buttonPrint");
                var etykiety = Wydruk(u).Split(new[] { "^XZ" }, StringSplitOptions.None);
                // Three labels give four parts, the last being what follows the final ^XZ.
                Assert.Equal(4, etykiety.Length);
                // standard: no promotion lines; the price right-aligned from the digit widths
                Assert.Contains("^FDMłotek^FS", etykiety[0]);
                // The price is split into a large "19." and a smaller "99" and "zł". The x
                // positions depend on digit widths, so the "5." of the next label starts at 128
                // instead of 96.
                Assert.Contains("^FO96,120^A0N,130,140^FD19.^FS\r\n^FO256,120^A0N,64,0^FD99^FS\r\n^FO368,178^A0N,36,0^FDzł^FS", etykiety[0]);
                Assert.Contains("^FD5900000000017^FS", etykiety[0]);
                Assert.Contains("^FD5900000000017;19.99^FS\r\n^PQ1,0,1,Y", etykiety[0]);
                Assert.DoesNotContain("PROMO", etykiety[0]);
                Assert.DoesNotContain("^GD", etykiety[0]);
                // promotion running at that price: the promotional label, chosen automatically
                Assert.Contains("^FDStalco^FS", etykiety[1]);
                // The old price 6.99 is printed with a ^GD diagonal line over it, below the PROMO
                // period.
                Assert.Contains("^FDPROMO " + od.ToString("dd/MM/yyyy") + " - " + doDnia.ToString("dd/MM/yyyy") + "^FS\r\n^FO8,96^A0N,24,20^FD6.99zł^FS\r\n^FO8,96^GD96,24,3,B,L^FS", etykiety[1]);
                Assert.Contains("^FO128,120^A0N,130,180^FD5.^FS", etykiety[1]);
                // an in-store EAN-8 as an EAN-8 barcode: the printer adds the check digit
                Assert.Contains("^B8N,28,Y,N^FD2100001^FS", etykiety[2]);

                Ustawienia(u, "PolkiAutoWyborPromo=False");
                // Choosing item 0 prints the standard label although the promotion is running.
                ekran = u.Uruchom("click ButtonSkanowanie", "scan 5900000000024", "click buttonPrint", "dialog item 0");
                Assert.Contains("  [0] Standardowa\n  [1] Promocyjna\r\n" + od.ToString("yyyy-MM-dd") + " do " + doDnia.ToString("yyyy-MM-dd"), ekran);
                etykiety = Wydruk(u).Split(new[] { "^XZ" }, StringSplitOptions.None);
                // Output keeps accumulating in the same file, so the fourth label is part 3 of
                // five.
                Assert.Equal(5, etykiety.Length);
                Assert.Contains("^FDGwoździe^FS", etykiety[3]);
                Assert.DoesNotContain("PROMO", etykiety[3]);
            }
        }

        /// <summary>
        /// 12,50 equals the base price and is rejected, and 9,99 with a past date is rejected too.
        /// A later date, a newly added reason, copies and printing follow, then a second sticker
        /// with the no-reduction box ticked.
        /// </summary>
        [Fact]
        public void NaklejkaPrzecenyOdrzucaCeneIDateDrukujeIZapisujeZNowaPrzyczyna()
        {
            using (var u = new Urzadzenie())
            {
                u.Ustawienia["DEVICE_BT"] = Zebra;
                Ustawienia(u, "");
                // an in-store EAN-8 (prefix 21) whose check digit the sticker screen computes again
                Towary(u, "INSERT INTO towary (ean, nazwa, csprzedazy, itm8, jm, przelicznik) VALUES ('21000010', 'Ser żółty', 12.50, '10000004', 'kg', 1)");
                var ekran = u.Uruchom("click ButtonSkanowanie", "scan 21000010 ean8", "click buttonNaklejka",
                    "type textBoxCenaPoPrecenie 12,50", "click button2", "dialog OK",
                    "type textBoxCenaPoPrecenie 9,99", "click dp1", "date 2020-01-01", "click button2", "dialog OK",
                    "click dp1", "date 2030-01-31", "click btn_add_przyczyna", "type textBoxValue Koniec serii", "dialog OK", "dialog Tak",
                    "select numericUpDown1 2", "click button3", "check checkBoxBezPrzeceny", "click button2");
                Assert.Contains("comboBoxEAN Spinner \"21000010\" (1 items)", ekran);
                Assert.Contains("Cena sprzedaży po przecenie nie możę być równa lub większa niż podstawowa cena towaru.", ekran);
                Assert.Contains("Nieprawidłowa data obowiązywania przeceny", ekran);
                Assert.Contains("toast: Zapisano naklejkę, trwa wydruk...", ekran);

                var naklejki = Wydruk(u).Split(new[] { "^XZ" }, StringSplitOptions.None);
                Assert.Equal(3, naklejki.Length);
                // The header, the reason and the article name come first on the sticker.
                Assert.Contains("^FDPRZECENA^FS\r\n^FO8,46^A0N,18,16^FDKoniec serii^FS\r\n^FO8,68^A0N,22,18^FB400,2,0,L^FDSer żółty^FS", naklejki[0]);
                // The reduction is (12.50 − 9.99) / 12.50 ≈ 20.1%, printed as 20. The per-kg price
                // equals 9,99 because przelicznik is 1, and ^PQ3 asks for three copies.
                Assert.Contains("^FD12,50zł^FS\r\n^FO8,158^GB120,3,3^FS\r\n^FO150,136^A0N,64,50^FD9,99zł^FS\r\n^FO8,204^A0N,18,16^FDCENA ZA kg=9,99zł^FS\r\n" +
                    "^FO8,228^A0N,22,18^FDTaniej o 20%^FS\r\n^FO8,256^A0N,20,17^FDWażne do: 2030.01.31^FS\r\n^FO212,228^BY2^B8N,40,Y,N^FD2100001^FS\r\n^PQ3,0,1,Y", naklejki[0]);
                // without a reduction: the old price, reason, date, percent and box go
                Assert.DoesNotContain("Koniec serii", naklejki[1]);
                Assert.DoesNotContain("^GB", naklejki[1]);
                Assert.DoesNotContain("Taniej", naklejki[1]);
                Assert.Contains("^FD12,50zł^FS", naklejki[1]);

                // the sticker is saved, and the new reason joined the dictionary
                Assert.Contains("<przyczyna>Koniec serii</przyczyna>", File.ReadAllText(Path.Combine(u.Dane, "naklejki.txt")));
                Assert.Contains("Koniec serii", File.ReadAllText(Path.Combine(u.Dane, "przyczynyprzecen.txt")));

                // C4: the saved sticker printed again from the export screen's stickers list, the ticked one, then all
                File.Delete(Path.Combine(u.Zewnetrzny, "printer-output", "AC3FA4112233.zpl"));
                // Printing with no sticker ticked sends nothing.
                u.Uruchom("click ButtonEksport", "click btEksportNaklejki", "click button2", "click bt1");
                Assert.Equal("", Wydruk(u));
                // Ticking row 0 and printing, then printing all, gives two labels that both carry
                // the saved reason.
                ekran = u.Uruchom("click ButtonEksport", "click btEksportNaklejki", "click button2", "item lv_NaklejkiInw 0", "click bt1", "click bt2");
                Assert.Contains(" | [x] Ser żółty\n21000010", ekran);
                naklejki = Wydruk(u).Split(new[] { "^XZ" }, StringSplitOptions.None);
                Assert.Equal(3, naklejki.Length);
                Assert.Contains("^FDKoniec serii^FS", naklejki[0]);
                Assert.Contains("^FDKoniec serii^FS", naklejki[1]);

                // more stickers than fit on the screen: the ticked ones are printed, the one scrolled off the screen too
                var plik = Path.Combine(u.Dane, "naklejki.txt");
                var tabela = new System.Data.DataSet();
                tabela.ReadXml(plik);
                var t = tabela.Tables[0];
                for (int i = 1; i <= 9; i++)
                {
                    // Copies row 0 nine times with new ids and reasons Powód 1 to 9. The file is
                    // written back with its schema so the program can read it.
                    var r = t.Rows.Add(t.Rows[0].ItemArray);
                    r["id"] = "2030010100000" + i;
                    r["przyczyna"] = "Powód " + i;
                }
                t.WriteXml(plik, System.Data.XmlWriteMode.WriteSchema);
                File.Delete(Path.Combine(u.Zewnetrzny, "printer-output", "AC3FA4112233.zpl"));
                // Three ticked rows give three labels: Powód 9, Powód 8 and the original reason,
                // in that order.
                ekran = u.Uruchom("click ButtonEksport", "click btEksportNaklejki", "click button2", "item lv_NaklejkiInw 1", "item lv_NaklejkiInw 9", "item lv_NaklejkiInw 0", "click bt1");
                Assert.Contains("  [1] 20300101000008 | [x] Ser żółty", ekran.Substring(ekran.LastIndexOf("> item lv_NaklejkiInw 0")));
                naklejki = Wydruk(u).Split(new[] { "^XZ" }, StringSplitOptions.None);
                Assert.Equal(4, naklejki.Length);
                Assert.Contains("^FDPowód 9^FS", naklejki[0]);
                Assert.Contains("^FDPowód 8^FS", naklejki[1]);
                Assert.Contains("^FDKoniec serii^FS", naklejki[2]);
            }
        }

        /// <summary>
        /// The price check button on the main screen is hidden, so clicking it is reported as an
        /// error and no activity opens.
        /// </summary>
        [Fact]
        public void SprawdzanieCenZaBramkaDemo()
        {
            using (var u = new Urzadzenie())
            {
                var ekran = u.Uruchom("click btSprawdzanieCen");
                Assert.Contains("btSprawdzanieCen Button \"Sprawdzanie cen\" (hidden)", ekran);
                Assert.Contains("error: btSprawdzanieCen is hidden", ekran);
                Assert.DoesNotContain("ActivityFake", ekran);
            }
        }
    }
}
