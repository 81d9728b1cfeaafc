using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Mono.Data.Sqlite;

namespace Ecadencier.Tests
{
    /// <summary>A scratch device: its own HOME, the program started from its launcher with a list of commands, the screen read back.</summary>
    public class Urzadzenie : IDisposable
    {
        /// <summary>
        /// A fresh temp HOME per device keeps tests from sharing program files when xUnit runs
        /// classes in parallel.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "ecad-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Ustawienia = new Dictionary<string, string>();
        public int KodWyjscia;

        public Urzadzenie() { Directory.CreateDirectory(Home); }

        /// <summary>The built program: the launcher with the app and its resources beside it.</summary>
        static string Katalog => Path.GetDirectoryName(new Uri(typeof(Urzadzenie).Assembly.CodeBase).LocalPath);

        /// <summary>Where the program keeps its own files (Mono's ApplicationData).</summary>
        public string Dane => Path.Combine(Home, ".config");
        /// <summary>The device's external storage, where the store's PC drops files (SDK 30 and up).</summary>
        public string Zewnetrzny => Path.Combine(Home, "sdcard");

        public string Uruchom(params string[] polecenia)
        {
            var katalog = Katalog;
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(katalog, "Ecadencier.Launcher.exe") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            psi.EnvironmentVariables["HOME"] = Home;
            // Mono takes ApplicationData from XDG_CONFIG_HOME, so the program's databases and
            // lists land in Dane.
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Dane;
            // Device settings are applied last, so they can override HOME or the config path as
            // well.
            foreach (var u in Ustawienia) psi.EnvironmentVariables[u.Key] = u.Value;
            using (var p = Process.Start(psi))
            {
                // Both streams are drained asynchronously before the commands are written, so a
                // full pipe on either cannot stall the program while the test waits.
                var bledy = p.StandardError.ReadToEndAsync();
                var ekran = p.StandardOutput.ReadToEndAsync();
                foreach (var l in polecenia) p.StandardInput.WriteLine(l);
                // Closing input tells the program there are no more commands. Without it, a run
                // would wait until the timeout.
                p.StandardInput.Close();
                if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(ekran.Result); }
                KodWyjscia = p.ExitCode;
                // Error output is appended after the screen, so exceptions show up at the end of
                // what asserts search.
                return ekran.Result + bledy.Result;
            }
        }

        /// <summary>A database made from the app's own asset script (or none), as the store system delivers it.</summary>
        public static void UtworzBaze(string plik, string skrypt, params string[] polecenia)
        {
            var katalog = Katalog;
            // The folder has to exist before the connection creates the database file in it.
            Directory.CreateDirectory(Path.GetDirectoryName(plik));
            using (var c = new SqliteConnection("Data Source=" + plik + ";"))
            {
                c.Open();
                // Scripts are run one line per statement, so each statement in an asset script
                // must sit on one line. Blank lines are skipped, and a null script runs only the
                // given statements.
                var linie = new List<string>(skrypt == null ? new string[0] : File.ReadAllLines(Path.Combine(katalog, "Assets", skrypt)));
                linie.AddRange(polecenia);
                foreach (var l in linie)
                    if (l.Trim() != "")
                        using (var k = new SqliteCommand(l, c)) k.ExecuteNonQuery();
            }
        }

        public static object Wartosc(string plik, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + plik + ";"))
            {
                c.Open();
                // SQLite integers come back as long, hence the 0L, 2L and 3L in the asserts.
                using (var k = new SqliteCommand(sql, c)) return k.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            // A failed cleanup is ignored so that it cannot fail the test.
            try { Directory.Delete(Home, true); } catch { }
        }
    }
}
