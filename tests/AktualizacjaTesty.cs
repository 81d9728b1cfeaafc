/*
 * Checks the update screen against the local update server: checking the version, downloading a
 * newer package and installing a downloaded one. ZSerwerem places a package built by Pakiet and a
 * version file in a folder under the device's home, then points UPDATE_SERVER, its login and a
 * slow rate at that folder. Each test opens settings and the information screen, then presses one
 * button. Results are read from the last screen in the output, from toast and dialog lines, and
 * from the files the device leaves in its Download and installed folders.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Xunit;

namespace Ecadencier.Tests
{
    /// <summary>Program update from the update server (JOBS.md I4, second part).</summary>
    public class AktualizacjaTesty
    {
        /// <summary>
        /// The two clicks that reach the information screen, run before each test's own command.
        /// </summary>
        static readonly string[] DoInformacji = { "click BtSettings", "click settingsInformacje" };

        public AktualizacjaTesty()
        {
            // the update server is this machine (.ci/run): no test may reach an outside address
            Assert.True(Regex.IsMatch(File.ReadAllText("/etc/hosts"), @"(?m)^127\.0\.0\.1\s+updates\.example\s*$"),
                "updates.example is not 127.0.0.1 in /etc/hosts: run the update server's lines of .ci/run");
        }

        /// <summary>
        /// Read from the file again on every access, so changing one returned array leaves later
        /// reads intact. The file sits in META-INF beside the test assembly.
        /// </summary>
        static byte[] CertyfikatAplikacji =>
            File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(new Uri(typeof(AktualizacjaTesty).Assembly.CodeBase).LocalPath), "META-INF", "CERT.RSA"));

        /// <summary>A package as the device reads it: its manifest, its signer's certificate and some content.</summary>
        static void Pakiet(string plik, string nazwa, string wersja, byte[] certyfikat)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(plik));
            using (var zip = new ZipArchive(File.Create(plik), ZipArchiveMode.Create))
            {
                using (var w = new StreamWriter(zip.CreateEntry("AndroidManifest.xml").Open()))
                    w.Write("<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" package=\"" + nazwa + "\" android:versionName=\"" + wersja + "\" />");
                using (var s = zip.CreateEntry("META-INF/CERT.RSA").Open())
                    s.Write(certyfikat, 0, certyfikat.Length);
                // Random(1) gives the same 16000 bytes on every run. Random bytes barely compress,
                // so the package stays large enough to need several chunks at the throttled rate.
                var tresc = new byte[16000];
                new Random(1).NextBytes(tresc);
                using (var s = zip.CreateEntry("classes.dex").Open())
                    s.Write(tresc, 0, tresc.Length);
            }
        }

        /// <summary>A device whose update server offers the version given, slowly enough to watch the download.</summary>
        static Urzadzenie ZSerwerem(string wersja)
        {
            var u = new Urzadzenie();
            var katalog = Path.Combine(u.Home, "serwer", "pricechecker");
            Pakiet(Path.Combine(katalog, "com.ixmetix.ecadencier.apk"), "com.ixmetix.ecadencier", wersja, CertyfikatAplikacji);
            File.WriteAllText(Path.Combine(katalog, "wersja_android.txt"), wersja + "\r\n");
            // The server folder is the parent of pricechecker, so both files are requested under
            // /pricechecker/.
            u.Ustawienia["UPDATE_SERVER"] = Path.GetDirectoryName(katalog);
            u.Ustawienia["UPDATE_SERVER_LOGIN"] = "updater:<UPDATE_PASSWORD>";
            // UpdateServer sends 8 × 256 = 2048 bytes every 250 ms, about 8 kB per second, so a
            // package of more than 16000 bytes takes around two seconds.
            u.Ustawienia["UPDATE_SERVER_RATE"] = "8";
            return u;
        }

        /// <summary>
        /// Cuts the output at its last line starting with '&gt; ', which is the screen after the
        /// final command. With no such line, Substring gets -1 and throws.
        /// </summary>
        static string Ostatni(string ekran) => ekran.Substring(ekran.LastIndexOf("\n> "));

        [Fact]
        public void TaSamaWersjaNaSerwerzeToBrakAktualizacji()
        {
            using (var u = ZSerwerem("1.0.19.0300"))
            {
                // This is the version the test treats as installed, so no dialog may appear and no
                // package may be saved.
                var ekran = u.Uruchom(DoInformacji[0], DoInformacji[1], "click btAktualizacja");
                Assert.Contains("toast: Brak dostępnych aktualizacji", ekran);
                Assert.Contains("lblAktualizacja TextView \"Brak dostępnych aktualizacji\"", Ostatni(ekran));
                Assert.DoesNotContain("=== dialog", ekran);
                Assert.False(File.Exists(Path.Combine(u.Zewnetrzny, "Download", "com.ixmetix.ecadencier.apk")));
            }
        }

        [Fact]
        public void NowszaWersjaPobieranaPokazujeInstaluj()
        {
            using (var u = ZSerwerem("1.0.19.0301"))
            {
                // One version higher, so the download must run, and the downloaded file must match
                // the one on the server byte for byte.
                var koniec = Ostatni(u.Uruchom(DoInformacji[0], DoInformacji[1], "click btAktualizacja"));
                Assert.Contains("lblAktualizacja TextView \"Pobieranie zakończone.\"", koniec);
                Assert.Contains("lblPobranaWersja TextView \"Pobrany pakiet instalacyjny:\\n1.0.19.0301\"", koniec);
                Assert.Contains("btInstaluj Button \"Instaluj\"\n", koniec);
                Assert.Equal(File.ReadAllBytes(Path.Combine(u.Home, "serwer", "pricechecker", "com.ixmetix.ecadencier.apk")),
                    File.ReadAllBytes(Path.Combine(u.Zewnetrzny, "Download", "com.ixmetix.ecadencier.apk")));
            }
        }

        [Fact]
        public void InstalacjaPytaOdrzucaPakietInnejNazwyLubPodpisuIInstalujeZgodny()
        {
            var obcy = CertyfikatAplikacji;
            // Flipping the last bit gives a certificate that differs from the app's but keeps its
            // length.
            obcy[obcy.Length - 1] ^= 1;
            foreach (var (nazwa, certyfikat) in new[] { ("com.ixmetix.inna", CertyfikatAplikacji), ("com.ixmetix.ecadencier", obcy), ("com.ixmetix.ecadencier", CertyfikatAplikacji) })
                using (var u = new Urzadzenie())
                {
                    Pakiet(Path.Combine(u.Zewnetrzny, "Download", "com.ixmetix.ecadencier.apk"), nazwa, "1.0.19.0301", certyfikat);
                    var ekran = u.Uruchom(DoInformacji[0], DoInformacji[1], "click btInstaluj", "dialog Tak");
                    Assert.Contains("Czy zainstalować pobraną aplikację ECADENCIER?\n[Tak] [Nie]", ekran);
                    var zainstalowany = Path.Combine(u.Zewnetrzny, "installed", "com.ixmetix.ecadencier.apk");
                    // A reference comparison: obcy is its own array and CertyfikatAplikacji
                    // returns a new one on each access, so this picks out only the second case.
                    if (certyfikat == obcy || nazwa != "com.ixmetix.ecadencier")
                    {
                        Assert.Contains("Pobrany pakiet nie jest zgodny z zainstalowaną aplikacją ECADENCIER.", Ostatni(ekran));
                        Assert.DoesNotContain("package installer", ekran);
                    }
                    else
                    {
                        Assert.Contains("package installer: installed com.ixmetix.ecadencier 1.0.19.0301 as " + zainstalowany, ekran);
                        Assert.Contains("status Success (INSTALL_SUCCEEDED)", ekran);
                        Assert.True(File.Exists(zainstalowany));
                    }
                }
            // Android 12 installs it too
            using (var u = new Urzadzenie())
            {
                // The same install, with the device reporting SDK level 31.
                u.Ustawienia["DEVICE_SDK"] = "31";
                Pakiet(Path.Combine(u.Zewnetrzny, "Download", "com.ixmetix.ecadencier.apk"), "com.ixmetix.ecadencier", "1.0.19.0301", CertyfikatAplikacji);
                Assert.Contains("status Success (INSTALL_SUCCEEDED)", u.Uruchom(DoInformacji[0], DoInformacji[1], "click btInstaluj", "dialog Tak"));
            }
        }
    }
}
