/*
 * Tests general settings, login, users and dictionaries. Each test calls Uruchom more than once on
 * the same Urzadzenie, so a later run sees the settings and lists saved by an earlier one. Login
 * is switched on either through the settings screen or by writing UzyjLogowania=True to the
 * config. The assertions cover both the visible result and what survives a restart.
 */
using System.IO;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>General settings, login, users and dictionaries, and the modal dialogs they rest on (JOBS.md A3, I2, I5).</summary>
    public class LogowanieSlownikiTesty
    {
        [Fact]
        public void UstawieniaOgolneZapisaneNaWsteczIPrzestrzegane()
        {
            using (var u = new Urzadzenie())
            {
                // Four options are ticked. The main screen must then show the fuel-station button
                // and the Brico logo.
                var ekran = u.Uruchom("click BtSettings", "click settingsOgolne", "check checkAutoImportDanych", "check checkPlayDecodeBeep",
                    "check checkStacjaPaliw", "check checkBrico", "back", "back");
                Assert.Contains("BtStacjaPaliw Button \"Stacja paliw\"\n", ekran);
                Assert.Contains("imageViewOW ImageView image=drawable/logobrico", ekran);

                // a dropped article base is no longer taken at start, and a scan gives no decode beep
                var upuszczona = Path.Combine(u.Zewnetrzny, "ecadencier.db");
                // With automatic import now unticked, the dropped base must stay in the external
                // folder, and a scan must play no decode beep.
                Urzadzenie.UtworzBaze(upuszczona, "dbCEinit.sql", "CREATE TABLE wypelnienie (dane blob)", "INSERT INTO wypelnienie VALUES (zeroblob(520000))");
                ekran = u.Uruchom("click ButtonSkanowanie", "scan 5900000000017", "back", "click BtSettings", "click settingsOgolne");
                Assert.True(File.Exists(upuszczona));
                Assert.DoesNotContain("sound: raw/okok_code128", ekran);
                Assert.Contains("checkAutoImportDanych CheckBox [ ]", ekran);
                Assert.Contains("checkBrico CheckBox [x]", ekran);
            }
        }

        [Fact]
        public void LogowanieUzytkownikaPoWlaczeniuWUstawieniach()
        {
            using (var u = new Urzadzenie())
            {
                u.Uruchom("click BtSettings", "click settingsOgolne", "check checkUzyjLogowania", "back", "back");
                // Code 1111 is rejected with an error dialog. 1234 logs in as admin, the only user
                // offered.
                var ekran = u.Uruchom("type textBox1 1111", "click btOk", "dialog OK", "type textBox1 1234", "click btOk");
                Assert.Contains("comboBox1 Spinner \"admin\" (1 items)", ekran);
                Assert.Contains("=== dialog: Błąd ===\nNieprawidłowy kod autoryzacji", ekran);
                Assert.Contains("labelUserOW TextView \"admin\"", ekran);

                // back on the login screen ends the program: there is no way round the login
                ekran = u.Uruchom("show", "back");
                // After show, the login screen is displayed again, and back from it ends the
                // program without reaching the main window.
                Assert.Contains("--- ActivityLogowanie ---", ekran.Substring(ekran.IndexOf("> show")));
                Assert.Contains("> back\nprogram ended", ekran);
                Assert.DoesNotContain("--- ActivityOknoGlowne ---", ekran.Substring(ekran.IndexOf("> back")));
            }
        }

        [Fact]
        public void SlownikiIUzytkownicyZostajaPoPonownymStarcie()
        {
            using (var u = new Urzadzenie())
            {
                File.WriteAllText(Path.Combine(u.Home, "ecadencier.cfg"), "UzyjLogowania=True\n");
                // Reasons, labels, brands and suppliers are added through button20, and a second
                // "Zgubione" is refused as a duplicate. Users jan with 1111 and ewa with 2222 are
                // added, jan's PIN is changed to 4321, and ewa is removed. Deleting the logged-in
                // admin is refused.
                var ekran = u.Uruchom("type textBox1 1234", "click btOk", "click BtSettings", "click settingsSlowniki",
                    "click button20", "dialog OK", "type textBoxValue Zgubione", "dialog OK",
                    "click button20", "type textBoxValue Zgubione", "key textBoxValue Enter", "dialog OK",
                    "item listaObject 0", "menu Usuń",
                    "check radioButton2", "click button20", "type textBoxValue Cenówka", "dialog OK",
                    "check radioButton3", "click button20", "type textBoxValue Wyprzedaż", "dialog OK",
                    "check radioButton5", "click button20", "type textBoxValue ACME", "dialog OK",
                    "check radioButton12", "click button20", "type textBoxNazwa jan", "type textBoxPin 1111", "click buttonZapisz",
                    "click button20", "type textBoxNazwa ewa", "type textBoxPin 2222", "click buttonZapisz",
                    "item listaObject 2", "menu Zmień PIN", "type textBoxPin 4321", "click buttonZapisz",
                    "item listaObject 1", "menu Usuń", "item listaObject 0", "menu Usuń", "dialog OK");
                Assert.Contains("Istnieje juz taki powód", ekran);
                Assert.Contains("Nie można usunąć użytkownika aktualnie zalogowanego", ekran);

                // The second run logs in with the second spinner entry and PIN 4321. Seeing jan
                // confirms that the PIN change reached jan and survived the restart.
                ekran = u.Uruchom("select comboBox1 1", "type textBox1 4321", "click btOk", "click BtSettings", "click settingsSlowniki",
                    "check radioButton2", "check radioButton3", "check radioButton5", "check radioButton12", "item listaObject 0", "back", "check radioButton1");
                Assert.Contains("labelUserOW TextView \"jan\"", ekran);
                Assert.Contains("listaObject ListView 3 rows\n  [0] Przeterminowane\n  [1] Uszkodzone\n  [2] Zgubione\n", ekran);
                foreach (var wpis in new[] { "Cenówka", "Wyprzedaż", "ACME" }) Assert.Contains("] " + wpis + "\n", ekran);
                // Logged in as jan, the add-user button and the Dodaj and Usuń menu entries are
                // disabled.
                Assert.Contains("button20 Button \"Dodaj użytkownika\" (disabled)\nlistaObject ListView 2 rows\n  [0] admin\n  [1] jan\n", ekran);
                Assert.Contains("=== menu: admin | Dodaj (disabled) | Usuń (disabled) | Zmień PIN ===", ekran);
                // Switching back to radioButton1 restores the enabled loss-reason caption on
                // button20.
                Assert.Contains("button20 Button \"Dodaj przyczynę straty\"\n", ekran.Substring(ekran.LastIndexOf("> check")));
            }
        }
    }
}
