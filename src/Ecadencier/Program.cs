/*
 * Prepares the process-wide state of a handheld-terminal app at startup. The static Program class
 * holds every shared setting, display colour, storage path, lookup table and SQLite connection
 * that the rest of the app reads. Start must run once before any of these are used. It works out
 * the version and storage paths, fills the lookup lists from XML files or from built-in defaults,
 * creates any missing database files from bundled SQL scripts, and then opens the long-lived
 * connections. Last it reads a few feature flags from the databases and clears Inicjalizacja.
 */
using Android.Hardware.Camera2;
using Ecadencier.Klasy;
using Jalvezo;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Symbol.XamarinEMDK;
using Symbol.XamarinEMDK.Notification;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Timers;


namespace Ecadencier
{
    public static class Program
    {
        public static Klasy.classUser Uzytkownik;
        /// <summary>
        /// Stays true until Start reaches its last line, so other code can tell whether startup has
        /// finished.
        /// </summary>
        public static bool Inicjalizacja = true;
        /// <summary>
        /// Row colours are kept as packed ARGB integers rather than Color structs, so they can be
        /// handed straight to APIs that take an int colour.
        /// </summary>
        public static int ColorGreen = System.Drawing.Color.LightGreen.ToArgb();
        public static int ColorYellow = System.Drawing.Color.FromArgb(255, 255, 128).ToArgb();
        public static int ColorRed = System.Drawing.Color.FromArgb(255, 192, 192).ToArgb();
        public static int ColorGray = System.Drawing.Color.Silver.ToArgb();
        public static int ColorBlue = System.Drawing.Color.FromArgb(128, 192, 255).ToArgb();
        public static int ColorBlack = System.Drawing.Color.Black.ToArgb();
        /// <summary>
        /// The five schema and program version numbers below start at 1, and Start overwrites the
        /// first four with a number taken from the package version name.
        /// </summary>
        public static int WersjaBazyTowaryCurrent = 1;
        public static int WersjaBazyZamowieniaCurrent = 1;
        public static int WersjaBazyZamawiaczCurrent = 1;
        public static int WersjaProgramuCurrent = 1;
        public static int WersjaBazyTowarySPCurrent = 1;

        public static bool StacjaPaliw = false;
        public static bool JestInwentaryzacja = false;
        public static bool JestCADENCIER = false;
        public static bool JestPlanogramSklepu = false;
        public static string ApplicationPath = "";
        public static string ApplicationPathInternal = "";
        public static string ApplicationPathExternal = "";
        public static string ApplicationPathDownload = "";
        public static string Model = "";
        public static string ApplicationBackupPath = "";
        /// <summary>
        /// File names only; Start joins each of them with ApplicationPath to get the full database
        /// path.
        /// </summary>
        public static string SQLLITEFile = "ecadencier.db";
        public static string DBSQLLITEFile = "zamowienia.db";
        public static string SPSQLLITEFile = "towarysp.db";
        public static string NazwaProgramu = "PriceChecker";
        public static string Wersja = "";
        public static string Name = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

        public static DateTime SerwerTime = DateTime.Parse("2000-01-01");

        public static enumTTypTerminala TypTerminala = enumTTypTerminala.Nieznany;
        public static string SerialNumber = "";
        public static bool Test = false;
        public static bool Demo = true;
        public static
        bool IstniejaKodyDostaw = false;
        public static bool NoTransmission = false;
        /// <summary>
        /// Indexed by VAT code and filled by Start from Parametry.stawkiVAT; only codes 0 to 9 fit,
        /// and any other code throws during startup.
        /// </summary>
        public static int[] StawkiVat = new int[10];

        public static bool PromocjeWSystemie = false;

        public static bool BluetoothOnAtStart = false;


        public static bool JestListaInterTanio = false;
        public static bool JestListaNajtanszywKategorii = false;
        public static bool JestListaTop = false;
        public static bool JestListaCadencier = false;
        public static bool JestListaNowosci = false;


        /// <summary>
        /// Shared open connections that Start assigns; other code uses them directly instead of
        /// opening its own.
        /// </summary>
        public static SqliteConnection SqlConnTowary;
        public static SqliteConnection SqlConnZamowienia;
        public static SqliteConnection SqlConnTowarySp;
        public static SqliteConnection SqlConnOkresyTygodniowe;
        public static SqliteConnection SqlConnHPrice;

        /// <summary>
        /// In-memory lookup lists, each backed by an XML file in ApplicationPath that Start loads
        /// or creates.
        /// </summary>
        public static DataTable ListaRodzajeEtykiet;
        public static DataTable ListaPrzyczynPrzeceny;
        public static DataTable ListaPowodStrat;
        public static DataTable ListaDostawcowBaza;
        public static DataTable ListaUzytkownikow;

        public static System.Version versja;

        /// <summary>
        /// ABPath10/AExPath10 record the backup and external paths computed for older Android
        /// versions, and ABPath11/AExPath11 the ones used from Android 11 (API R) on; the 11 pair
        /// stays empty on older systems.
        /// </summary>
        public static string ABPath10 = "";
        public static string AExPath10 = "";
        public static string ABPath11 = "";
        public static string AExPath11 = "";

        public static int AndroidWersja = 10;

        public static bool JestDrukarka = false;

        /// <summary>
        /// Tells whether the current terminal model has a physical keyboard. The switch compares
        /// against the upper-cased Model that Start stores, so it gives false for any model not
        /// listed and also when it is read before Start has run.
        /// </summary>
        public static bool Keyboard
        {
            get
            {

                switch (Program.Model)
                {
                    case "TC21":
                        return false;
                    case "TC26":
                        return false;
                    case "TC27":
                        return false;
                    case "MC2200":
                        return true;
                    case "MC2700":
                        return true;
                    case "ET40":
                        return false;
                    case "ET45":
                        return false;

                }
                return false;
            }
        }

        /// <summary>
        /// Runs the whole startup sequence. The order matters: the paths must be set before any
        /// file is read, the lookup lists and VAT table before the databases, and the database
        /// files must exist before the long-lived connections are opened at the end. Most steps
        /// catch and swallow their own exceptions, so a failed step leaves its field unset or at
        /// its default and startup carries on. Parsing the version and the VAT rates is not
        /// guarded, so bad input there throws out of Start.
        /// </summary>
        public static void Start()
        {
            int v1 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
            int v2 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor;
            int v3 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build;
            int v4 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Revision;

            // The package VersionName replaces the assembly version parts read above. It must have
            // at least four dot-separated integer parts, or the parsing below throws.
            var versionNumber = Android.App.Application.Context.PackageManager.GetPackageInfo("com.ixmetix.ecadencier", Android.Content.PM.PackageInfoFlags.Configurations).VersionName;
            v1 = int.Parse(versionNumber.Split('.')[0]);
            v2 = int.Parse(versionNumber.Split('.')[1]);
            v3 = int.Parse(versionNumber.Split('.')[2]);
            v4 = int.Parse(versionNumber.Split('.')[3]);

            // Upper-cased so that the Keyboard switch can match model names without regard to
            // case.
            Model = Android.OS.Build.Model.ToUpper();


            var v = v1.ToString() + "." + v2.ToString() + "." + v3.ToString("00") + "." + v4.ToString("0000");
            versja = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            Program.Wersja = v;

            var wersja = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // Removes the dots to get one integer that serves as the current schema and program
            // version. From "1.2.03.0045" this gives 12030045. A longer version whose digits
            // overflow int would throw here.
            int vBaza = int.Parse(v.Replace(".", ""));
            WersjaBazyTowaryCurrent = vBaza;
            WersjaBazyZamowieniaCurrent = vBaza;
            WersjaBazyZamawiaczCurrent = vBaza;
            WersjaProgramuCurrent = vBaza;
            // The goods-SP database version is pinned at 1 and does not follow the package
            // version.
            WersjaBazyTowarySPCurrent = 1;
            Parametry.ftpUrlMS = "ftp.ixmetix.example";
            Parametry.AppWWW = "https://www.ixmetix.example";
            // ApplicationPath is app-private storage. It holds the XML lookup files and every
            // SQLite database that Start creates below.
            Program.ApplicationPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            ApplicationBackupPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android/data");
            ApplicationPathInternal = ApplicationPath;
            ApplicationPathExternal = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android/data/com.ixmetix.ecadencier/files/");
            
            ABPath10 = ApplicationBackupPath;
            AExPath10 = ApplicationPathExternal;

            // On Android 11 and later the external path is moved to the storage root and the
            // backup path to its Android folder. The values for older versions were saved just
            // above.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.R)
            {
                ApplicationPathExternal = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "");
                ApplicationBackupPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android");

                ABPath11 = ApplicationBackupPath;
                AExPath11 = ApplicationPathExternal;
            }
            var path = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "com.ixmetix.ecadencier");
            

            ApplicationPathDownload = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Download/");
            var bluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            // The adapter state is recorded before anything changes it. Bluetooth is switched on
            // only when it is off and a printer name is configured.
            BluetoothOnAtStart = bluetoothAdapter.IsEnabled;
            if (bluetoothAdapter.IsEnabled == false)
            {
                if (Parametry.BTPrinterName != "")
                {
                    bluetoothAdapter.Enable();
                }
            }
            try
            {
                // Creating the external folder is best effort; any failure is ignored and startup
                // goes on.
                if (!System.IO.Directory.Exists(Program.ApplicationPathExternal))
                {
                    System.IO.Directory.CreateDirectory(Program.ApplicationPathExternal);
                }
            }
            catch (Exception err)
            {
            }
            Program.Uzytkownik = new Klasy.classUser();

            //wczytanie listy rodzajów etykiet
            try
            {
                Program.ListaRodzajeEtykiet = new DataTable();
                Program.ListaRodzajeEtykiet.ReadXml(Path.Combine(Program.ApplicationPath, "rodzajeetykiet.txt"));
            }
            catch (Exception err)
            {
                Program.ListaRodzajeEtykiet = new DataTable();
                Program.ListaRodzajeEtykiet.TableName = "RodzajeEtykiet";
                Program.ListaRodzajeEtykiet.Columns.Add("nazwa", typeof(System.String));
                Program.ListaRodzajeEtykiet.Rows.Add(new object[] { "Zwykła" });
                Program.ListaRodzajeEtykiet.Rows.Add(new object[] { "Promocyjna" });
                Program.ListaRodzajeEtykiet.Rows.Add(new object[] { "Bocian" });
                Program.ListaRodzajeEtykiet.WriteXml(Path.Combine(Program.ApplicationPath, "rodzajeetykiet.txt"), XmlWriteMode.WriteSchema);
            }

            try
            {
                Program.ListaPrzyczynPrzeceny = new DataTable();
                Program.ListaPrzyczynPrzeceny.ReadXml(Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"));
            }
            catch (Exception err)
            {
                Program.ListaPrzyczynPrzeceny = new DataTable();
                Program.ListaPrzyczynPrzeceny.TableName = "PrzyczynyPrzecen";
                Program.ListaPrzyczynPrzeceny.Columns.Add("nazwa", typeof(System.String));
                Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Promocje" });
                Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Przecena zwykła" });
                Program.ListaPrzyczynPrzeceny.Rows.Add(new object[] { "Przecena na krótkich kodach" });
                Program.ListaPrzyczynPrzeceny.WriteXml(Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"), XmlWriteMode.WriteSchema);
            }

            try
            {
                Program.ListaDostawcowBaza = new DataTable();
                Program.ListaDostawcowBaza.ReadXml(Path.Combine(Program.ApplicationPath, "dostawcybaza.txt"));
            }
            catch (Exception err)
            {
                Program.ListaDostawcowBaza = new DataTable();
                Program.ListaDostawcowBaza.TableName = "DostawcyBaza";
                Program.ListaDostawcowBaza.Columns.Add("nazwa", typeof(System.String));
                Program.ListaDostawcowBaza.Rows.Add(new object[] { "SCA" });
                Program.ListaDostawcowBaza.Rows.Add(new object[] { "MGI" });
                Program.ListaDostawcowBaza.Rows.Add(new object[] { "SCAPR POLSKA SP.Z.O.O." });
                Program.ListaDostawcowBaza.WriteXml(Path.Combine(Program.ApplicationPath, "dostawcybaza.txt"), XmlWriteMode.WriteSchema);
            }

            String dbPath = System.IO.Path.Combine(Program.ApplicationPath, Program.SQLLITEFile);


            //wczytanie listy użytkowników

            try
            {
                // Loads the user table with columns nazwa, typ and hash. If an "admin" row has an
                // empty hash, ChangePin is called for admin with the default PIN, and the loop
                // stops at the first such row.
                Program.ListaUzytkownikow = new DataTable();
                Program.ListaUzytkownikow.ReadXml(Path.Combine(Program.ApplicationPath, "users.txt"));
                for(int i=0;i < Program.ListaUzytkownikow.Rows.Count;i++)
                {
                    if (Program.ListaUzytkownikow.Rows[i]["nazwa"].ToString() == "admin" && Program.ListaUzytkownikow.Rows[i]["hash"].ToString() == "")
                    {
                        Klasy.classUser cu = new Klasy.classUser();
                        cu.ChangePin("admin", "1234");
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                // Reached when users.txt cannot be read. It builds a table with one admin user of
                // typ 1, whose hash is the MD5 of the default PIN, and saves it with its schema.
                Program.ListaUzytkownikow = new DataTable();
                Program.ListaUzytkownikow.TableName = "users";
                Program.ListaUzytkownikow.Columns.Add("nazwa", typeof(System.String));
                Program.ListaUzytkownikow.Columns.Add("typ", typeof(System.Int32));
                Program.ListaUzytkownikow.Columns.Add("hash", typeof(System.String));
                var dr = Program.ListaUzytkownikow.NewRow();
                dr["nazwa"] = "admin";
                dr["typ"] = 1;
                dr["hash"] = new Klasy.Common().getMd5Hash("1234");
                Program.ListaUzytkownikow.Rows.Add(dr);
                Program.ListaUzytkownikow.WriteXml(Path.Combine(Program.ApplicationPath, "users.txt"), XmlWriteMode.WriteSchema);
            }

            try
            {
                Program.ListaPowodStrat = new DataTable();
                Program.ListaPowodStrat.ReadXml(Path.Combine(Program.ApplicationPath, "powodystrat.txt"));
            }
            catch (Exception err)
            {
                Program.ListaPowodStrat = new DataTable();
                Program.ListaPowodStrat.TableName = "PowodyStrat";
                Program.ListaPowodStrat.Columns.Add("nazwa", typeof(System.String));
                Program.ListaPowodStrat.Rows.Add(new object[] { "Uszkodzone" });
                Program.ListaPowodStrat.Rows.Add(new object[] { "Przeterminowane" });
                Program.ListaPowodStrat.Rows.Add(new object[] { "Inne" });
                Program.ListaPowodStrat.WriteXml(Path.Combine(Program.ApplicationPath, "powodystrat.txt"), XmlWriteMode.WriteSchema);
            }

            // stawkiVAT holds "code:rate" pairs separated by '|'. For example, "0:23|1:8" sets
            // StawkiVat[0]=23 and StawkiVat[1]=8. A pair that is not numeric or lacks a colon
            // throws here, because this loop is not inside a try.
            foreach (var vat in Parametry.stawkiVAT.Split('|'))
            {
                Program.StawkiVat[Convert.ToInt32(vat.Split(':')[0])] = Convert.ToInt32(vat.Split(':')[1]);
            }

            dbPath = System.IO.Path.Combine(Program.ApplicationPath, Program.SQLLITEFile);
            // Creates the goods database only when its file is missing. The bundled script is run
            // one line at a time, each non-empty line as one SQL statement, so a statement may not
            // span lines. If any statement fails, the half-built file is deleted so that the next
            // start tries again.
            if (!System.IO.File.Exists(dbPath))
            {
                SqliteConnection.CreateFile(dbPath);
                Program.SqlConnTowary = new SqliteConnection("Data Source=" + dbPath + ";");
                try
                {
                    Program.SqlConnTowary.Open();
                    SqliteCommand mySqliteCommand = new SqliteCommand("", Program.SqlConnTowary);
                    var stream = Android.App.Application.Context.Assets.Open("dbCEinit.sql");
                    StreamReader plik = new StreamReader(stream);

                    string codeblock = "";
                    while ((codeblock = plik.ReadLine()) != null)
                    {
                        if (codeblock != "")
                        {
                            mySqliteCommand.CommandText = codeblock;
                            mySqliteCommand.ExecuteNonQuery();
                        }
                    }
                    plik.Close();
                    mySqliteCommand.Dispose();
                    Program.SqlConnTowary.Close();
                }
                catch (Exception err)
                {
                    System.IO.File.Delete(dbPath);
                }
            }

            // Same create-from-script pattern for the orders database, using its own bundled
            // script.
            dbPath = Path.Combine(Program.ApplicationPath, Program.DBSQLLITEFile);
            if (!System.IO.File.Exists(dbPath))
            {
                SqliteConnection.CreateFile(dbPath);
                Program.SqlConnZamowienia = new SqliteConnection("Data Source=" + dbPath + ";");
                try
                {
                    Program.SqlConnZamowienia.Open();
                    SqliteCommand mySqliteCommand = new SqliteCommand("", Program.SqlConnZamowienia);
                    var stream = Android.App.Application.Context.Assets.Open("dbCEinit2.sql");
                    StreamReader plik = new StreamReader(stream);

                    string codeblock = "";
                    while ((codeblock = plik.ReadLine()) != null)
                    {
                        if (codeblock != "")
                        {
                            mySqliteCommand.CommandText = codeblock;
                            mySqliteCommand.ExecuteNonQuery();
                        }
                    }
                    plik.Close();
                    mySqliteCommand.Dispose();
                    Program.SqlConnZamowienia.Close();
                }
                catch (Exception err)
                {
                    System.IO.File.Delete(dbPath);
                }
            }




            try
            {
                // A zero-length goods-SP file is treated as missing and deleted, so the block
                // below recreates it from its script.
                dbPath = Path.Combine(Program.ApplicationPath, Program.SPSQLLITEFile);
                if (System.IO.File.Exists(dbPath))
                {
                    FileInfo fileSPinfo = new FileInfo(dbPath);
                    if (fileSPinfo.Length == 0)
                    {
                        System.IO.File.Delete(dbPath);
                    }
                }
            }
            catch (Exception err)
            {
            }
            dbPath = Path.Combine(Program.ApplicationPath, Program.SPSQLLITEFile);
            if (!System.IO.File.Exists(dbPath))
            {
                SqliteConnection.CreateFile(dbPath);
                Program.SqlConnTowarySp = new SqliteConnection("Data Source=" + dbPath + ";");
                try
                {
                    Program.SqlConnTowarySp.Open();
                    SqliteCommand mySqliteCommand = new SqliteCommand("", Program.SqlConnTowarySp);
                    var stream = Android.App.Application.Context.Assets.Open("dbCEinit3.sql");
                    StreamReader plik = new StreamReader(stream);
                    string codeblock = "";
                    while ((codeblock = plik.ReadLine()) != null)
                    {
                        if (codeblock != "")
                        {
                            mySqliteCommand.CommandText = codeblock;
                            mySqliteCommand.ExecuteNonQuery();
                        }
                    }


                    plik.Close();
                    mySqliteCommand.Dispose();
                    Program.SqlConnTowarySp.Close();
                }
                catch (Exception err)
                {
                    System.IO.File.Delete(dbPath);
                }
            }



            // The weekly-periods database has its schema written inline rather than taken from a
            // script. It is two tables, with indexes on ean and itm8 and on the period start and
            // end dates. On success the connection stays open and assigned. On failure it is
            // closed and disposed, but the file is kept.
            dbPath = Path.Combine(Program.ApplicationPath, "weeks_kolektor.db");
            if (!System.IO.File.Exists(dbPath))
            {
                try
                {
                    SqliteConnection.CreateFile(dbPath);
                    Program.SqlConnOkresyTygodniowe = new SqliteConnection("Data Source=\"" + dbPath + "\";");
                    Program.SqlConnOkresyTygodniowe.Open();
                    SqliteCommand mySqliteWeeks = new SqliteCommand("", Program.SqlConnOkresyTygodniowe);
                    mySqliteWeeks.CommandText = "create table pliki (Id integer PRIMARY KEY,nazwa nvarchar(100),dlugosc long,data datetime,stan int,okres_start date,okres_end date)";
                    mySqliteWeeks.ExecuteNonQuery();
                    mySqliteWeeks.CommandText = "create table pozycje_okresy(Id integer primary key autoincrement, IdPlik int,ean integer,itm8 integer,ilosc money,cena money)";
                    mySqliteWeeks.ExecuteNonQuery();
                    mySqliteWeeks.CommandText = " CREATE INDEX i1 On pozycje_okresy (ean)";
                    mySqliteWeeks.ExecuteNonQuery();
                    mySqliteWeeks.CommandText = "CREATE INDEX i2 On pozycje_okresy (itm8)";
                    mySqliteWeeks.ExecuteNonQuery();
                    mySqliteWeeks.CommandText = "CREATE INDEX i3 On pliki (okres_start)";
                    mySqliteWeeks.ExecuteNonQuery();
                    mySqliteWeeks.CommandText = "CREATE INDEX i4 On pliki (okres_end)";
                    mySqliteWeeks.ExecuteNonQuery();
                    mySqliteWeeks.Dispose();
                }
                catch (Exception err)
                {
                    try
                    {
                        if (Program.SqlConnOkresyTygodniowe != null)
                        {
                            if (Program.SqlConnOkresyTygodniowe.State == ConnectionState.Open) { Program.SqlConnOkresyTygodniowe.Close(); }
                            Program.SqlConnOkresyTygodniowe.Dispose();
                        }
                    }
                    catch (Exception err1)
                    {
                    }
                }
            }
            else
            {
                try
                {
                    // For an existing weekly-periods file the connection is simply opened. If
                    // opening fails it is closed and disposed, and startup continues without it.
                    Program.SqlConnOkresyTygodniowe = new SqliteConnection("Data Source=\"" + dbPath + "\";");
                    Program.SqlConnOkresyTygodniowe.Open();
                }
                catch (Exception err)
                {
                    try
                    {
                        if (Program.SqlConnOkresyTygodniowe != null)
                        {
                            if (Program.SqlConnOkresyTygodniowe.State == ConnectionState.Open) { Program.SqlConnOkresyTygodniowe.Close(); }
                            Program.SqlConnOkresyTygodniowe.Dispose();
                        }
                    }
                    catch (Exception err1)
                    {
                    }
                }
            }



            // The hprice database is created from its script when missing; if the script fails,
            // the file is deleted. Unlike the other scripted databases, the connection is not
            // closed after a successful script run, so it stays open for later use.
            dbPath = Path.Combine(Program.ApplicationPath, "hprice.db");
            if (!System.IO.File.Exists(dbPath))
            {
                SqliteConnection.CreateFile(dbPath);
                Program.SqlConnHPrice = new SqliteConnection("Data Source=" + dbPath + ";");
                try
                {
                    Program.SqlConnHPrice.Open();
                    SqliteCommand mySqliteCommand = new SqliteCommand("", Program.SqlConnHPrice);
                    var stream = Android.App.Application.Context.Assets.Open("dbCEinit7.sql");
                    StreamReader plik = new StreamReader(stream);

                    string codeblock = "";
                    while ((codeblock = plik.ReadLine()) != null)
                    {
                        if (codeblock != "")
                        {
                            mySqliteCommand.CommandText = codeblock;
                            mySqliteCommand.ExecuteNonQuery();
                        }
                    }
                    plik.Close();
                    mySqliteCommand.Dispose();
                }
                catch (Exception err)
                {
                    System.IO.File.Delete(dbPath);
                }
            }
            else
            {
                // An existing hprice file is opened directly, and a failed open is ignored.
                Program.SqlConnHPrice = new SqliteConnection("Data Source=" + dbPath + ";");
                try
                {
                    Program.SqlConnHPrice.Open();
                }
                catch (Exception err)
                {
                }
            }


            // Opens a fresh long-lived goods connection and brings its schema up to date. The
            // stored goods version is recorded and saved only if the update did not throw, because
            // an exception skips both lines.
            Program.SqlConnTowary = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Program.ApplicationPath, Program.SQLLITEFile) + ";");
            try
            {
                Program.SqlConnTowary.Open();
                new Klasy.Common().UpdateDatabaseTowary();
                Parametry.WersjaBazyTowary = Program.WersjaBazyTowaryCurrent;
                Klasy.Parametry.SaveParameters();
            }
            catch (Exception err)
            {
            }
            Program.SqlConnZamowienia = new SqliteConnection("Data Source=" + Path.Combine(Program.ApplicationPath, Program.DBSQLLITEFile) + ";");
            try
            {
                Program.SqlConnZamowienia.Open();

                // The orders schema is upgraded only when the current version is above the saved
                // one. A SELECT probes for the uzupelnienie table, and the table is created only
                // when the probe throws. The new version is saved even if creating the table
                // fails.
                if (Program.WersjaBazyZamowieniaCurrent > Parametry.WersjaBazyZamowienia)
                {
                    SqliteCommand SQLtest = new SqliteCommand(Program.SqlConnZamowienia);
                    SQLtest.CommandText = "SELECT id FROM uzupelnienie LIMIT 1";
                    try
                    {
                        SQLtest.ExecuteScalar();
                    }
                    catch
                    {
                        SQLtest.CommandText = "create table uzupelnienie(Id integer primary key autoincrement, IdDok int, ean nvarchar(20), nazwa nvarchar(80), ilosc money, ilecoli int, ilewcoli int, minilosc decimal, itmdostawy nvarchar(40), cenas money, rodzaj nvarchar(30))";
                        try
                        {
                            SQLtest.ExecuteNonQuery();
                        }
                        catch
                        {
                        }
                    }
                    SQLtest.Dispose();

                    Klasy.Parametry.WersjaBazyZamowienia = Program.WersjaBazyZamowieniaCurrent;
                    Klasy.Parametry.SaveParameters();
                }
            }
            catch (Exception err)
            {
            }

            try
            {
                // The goods-SP connection is opened last among the databases; a failure leaves it
                // unopened without stopping startup.
                Program.SqlConnTowarySp = new SqliteConnection("Data Source=" + Path.Combine(Program.ApplicationPath, Program.SPSQLLITEFile) + ";");
                Program.SqlConnTowarySp.Open();
            }
            catch (Exception err) { }

            try
            {
                // Set to true only when the value returned for the first kodydostaw row is greater
                // than zero. Any exception, such as a missing table, leaves it false.
                Program.IstniejaKodyDostaw = new JalvezoSQLite().GetInt("SELECT itm8 FROM kodydostaw LIMIT 1", Program.SqlConnTowary) > 0;
            }
            catch (Exception err)
            {
            }
            try
            {
                // Uses the JestInwentaryzacja row in parametry first. A missing row gives a null
                // scalar, which Convert.ToInt32 turns into 0 and so false. Both that case and a
                // failed query fall back to SqlFx's own check.
                Program.JestInwentaryzacja = Convert.ToInt32(new SqliteCommand("SELECT intvalue FROM parametry WHERE nazwa='JestInwentaryzacja'", Program.SqlConnTowary).ExecuteScalar()) == 1;
                if (Program.JestInwentaryzacja == false)
                {
                    Program.JestInwentaryzacja = new Klasy.SqlFx().SprawdzCzyJestInwentaryzacja;
                }
            }
            catch (Exception err)
            {
                Program.JestInwentaryzacja = new Klasy.SqlFx().SprawdzCzyJestInwentaryzacja;
            }
            try
            {
                // Set to true when the first promocjewsystemie row gives a non-empty ean; a failed
                // query leaves it false.
                Program.PromocjeWSystemie = new JalvezoSQLite().GetString("select ean from promocjewsystemie limit 1", Program.SqlConnTowary) != "";
            }
            catch (Exception err)
            {

            }
            // Reached only when no unguarded step above threw, so a true Inicjalizacja after Start
            // means startup was cut short.
            Program.Inicjalizacja = false;

        }

    }

  


}
