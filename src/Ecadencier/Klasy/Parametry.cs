/*
 * Holds the application's settings as public static fields with defaults and stores them as
 * Name=value lines in ecadencier.cfg in the MyDocuments folder. SaveParameters and LoadParameters
 * find the fields by reflection, so a new public static field is saved with no extra code, and it
 * is loaded back if its type is one LoadParameters handles. SaveParameters writes a field whose
 * name matches Password, ignoring case, through Encrypt with the assembly name as key. getMd5Hash,
 * Encrypt and Decrypt are separate helpers for hashing and for Triple DES with a key derived from
 * an MD5 hash.
 */
using System.IO;
using System;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;

namespace Ecadencier.Klasy
{
    public static class Parametry
    {
        /// <summary>
        /// Taken from the executing assembly's name; as a public field it is also written to the
        /// config file and read back from it.
        /// </summary>
        public static string ProductName = Assembly.GetExecutingAssembly().GetName().Name;
        public static string Language = "";
        public static bool ExceptionLog = true;
        public static string Separator = ";";
        /// <summary>
        /// 0001-01-01 parses to the same value as DateTime.MinValue. These dates are saved with
        /// ToString and read back with DateTime.Parse, both of which use the current culture.
        /// </summary>
        public static DateTime LastUpdate = DateTime.Parse("0001-01-01");
        public static DateTime LastUpdateMZ = DateTime.Parse("0001-01-01");

        public static DateTime LastSpUpdate = DateTime.Parse("0001-01-01");
        public static DateTime LastOnlineMinMaxOptUpdate = DateTime.Parse("0001-01-01");
        public static DateTime LastOnlineDostawytUpdate = DateTime.Parse("0001-01-01");
        public static DateTime LastOnlineZamowieniaUpdate = DateTime.Parse("0001-01-01");
        public static DateTime LastOnlineOkresyUpdate = DateTime.Parse("0001-01-01");
        public static DateTime LastOnlineTowarySP = DateTime.Parse("0001-01-01");
        public static DateTime LastOnlineKompletacjaZEmea = DateTime.Parse("0001-01-01");
        public static bool RemoveFromRecentAfterExit = true;
        public static bool AutoImportDanych = true;
        public static bool Brico = false;
        public static bool RepozytoriumOnline = false;
        public static bool PlaySound = true;
        public static bool ShowOrange = false;
        public static bool ShowYellow = false;
        public static bool ShowMiniCenka = false;
        public static bool ShowNowaNizszaCena = false;
        public static bool ShowCieszyCenka = true;
        public static bool OdtworzoneDaneZwersji10 = false;
        public static bool ShowNowosci = false;
        public static bool TransmisjaUSB = true;
        public static string TransmisjaDefaultHost = "PPP_PEER";
        public static string TransmisjaUserHost = "";
        public static int TransmisjaDefaultPort = 8080;
        public static int TransmisjaTimeout = 15;
        public static bool TransmisjaDefaultPC = true;
        public static int IlePol = 9;                                               //ile pól w polu kodkres?
        public static string KodLicencji = "";
        public static string Licencjobiorca = "";
        /// <summary>
        /// Holds two SQL statements separated by ';', each adding a column to the table dodatkowe.
        /// </summary>
        public static string UpdateTowary = "alter table dodatkowe add column kolor integer;alter table dodatkowe add column nazwa nvarchar(80)";
        public static bool InwentDodawanie = true;
        public static bool NiebieskiKolorTylkoDzisiaj = true;
        public static bool SzukajPoITM8 = true;
        public static string PinEdycji = "";
        public static string PinUsuwania = "";
        public static bool ShowDetencja = false;
        public static bool ShowOkresy = true;
        public static bool PrzyDodawaniuAtualizuj = true;
        public static int PrzechowujDokumentyDni = 14;
        public static bool CheckITMStandardowe = true;
        public static bool ZezwalajIlosci = true;                                   //blokuje gazetke z odblokowaniem
        public static string stawkiVAT = "1:23|2:8|3:0|6:5|7:0|9:0";                       //stawki vat dla branży apteka
        public static bool UzyjLogowania = false;
        public static int WersjaBazyTowary = 0;
        public static int WersjaBazyZamowienia = 0;
        public static int WersjaBazyZamawiacz = 0;
        public static int WersjaProgramu = 0;
        public static string NowyTowar = "Nowy towar";
        public static bool ShowMarzazDodatkowych = false;
        public static bool InwenturaAutoIlosc = false;
        public static bool ImportKompletacjiOnline = false;
        public static bool RememberLastSearch = true;
        public static string SearchTNom = "";
        public static string SearchTNazwa = "";
        public static string SearchTMarka = "";
        public static string SearchDostawca = "";
        public static string SearchCS1 = "";
        public static string SearchCS2 = "";
        public static string SearchMaxStan = "";
        public static int SearchR100 = 0;
        public static int SearchR200 = 0;
        public static int SearchR300 = 0;
        public static int SearchR400 = 0;
        public static int SearchLimit= 100;
        public static bool SearchPrioOnly = false;
        public static bool ProponujNomenklature = true;
        public static bool PlanogramyWszsytkie = true;
        public static bool ShowFace = true;
        public static bool PlayDecodeBeep = true;
        public static bool LcdTFT = false;
        public static bool StacjaPaliw = false;
        public static int StacjaPaliwTyp = 0;
        public static bool PokazZapas = false;
        public static string ShowCieszyCenkaMethod = "B";
        public static string DeviceAlias = "";
        public static string ftpUrlMS = "ftp.vendor.example";
        public static bool InwentaryzacjaAutoOknoIlosci = false;
        public static bool InwentaryzacjaAutoIloscSwitchVisible = true;
        public static bool InwentaryzacjaSprawdzajCene2d = true;
        public static bool PodawajIloscEtykiet = false;
        public static bool PytajRodzajEtykiet = false;
        public static bool AllowInactiveTowar = true;
        public static bool OstrzegajZmienioneZamowienia = false;
        public static bool StratyZapiszPriorytetowy = true;
        public static bool StratyFullInfo = false;
        public static bool ZmiennowagoweGetIlosc = true;
        public static bool ZapisujPrzyczynePrzeceny = false;
        public static bool ExcelExportTylkoIleColi = false;
        public static bool skanuj2Deancena = true;
        public static string AppWWW = "https://www.vendor.example";
        public static string BTPrinterPort = "COM1";
        public static int BTPrinterBaudrate = 19200;
        public static string BTPrinterName = "";
        public static string BTPrinterMacAddress = "";
        /// <summary>
        /// Computed property that is true exactly when BTPrinterMacAddress is non-empty. GetFields
        /// does not return properties, so it is never saved or loaded and always follows the MAC
        /// address field.
        /// </summary>
        public static bool BTPrinterUse { get { if(BTPrinterMacAddress == "") { return false; } else { return true; } } }
        public static bool BTPrinter2 = false;
        public static string BTPrinterName2 = "";
        public static string BTPrinterMacAddress2 = "";
        public static int BTPRinterDpi = 200;
        public static bool BTPrinter2DKontrolny = true;
        public static string EtykietyStratySzablon = "";
        public static bool EtykietyStratyPowtarzaj = false;
        public static bool PolkiDrukujRozszerzone = true;
        public static bool PolkiAutoWyborPromo = true;
        public static string BTPolkaEtykietaSize = "52,5x38";
        public static bool BTSleepModeOn = true;
        public static int BTSleepModeTimeout = 5;
        public static int BTPrinterOffTimeout = 10;
        public static bool BTWiFiEnabled = false;
        public static string BTPIN = "";
        public static int BTEtykietaPrzesuniecie = 0;
        public static string BTPrinterHeadAction = "short cal";
        public static bool BTEtykietaJakoNaklejka = false;
        public static bool BTEtykietaTermotransfer = false;
        public static bool BTNowyFormatEtykiet = true;
        public static bool BTZgodneOmnibus = true;
        public static bool sbnTylkoAktywne = false;     //sortowanie bonów cenowych
        public static string sbmNom = "";                      //sortowanie bonów cenowych
        public static string sbnStan = "dowolny";               //sortowanie bonów cenowych
        public static string sbnRotacja = "dowolna";            //sortowanie bonów cenowych
        public static int sbnQtyWarehouse = 0;          //sortowanie bonów cenowych
        public static int sbnQtyRotacja = 0;            //sortowanie bonów cenowych
        public static string sbnNazwa = "";             //sortowanie bonów cenowych
        public static string sbnSortColumn = "nazwa";           //sortowanie bonów cenowych
        public static string sbnSortOrder = "asc";              //sortowanie bonów cenowych
        public static bool SumaWeWszystkichDokumentach = false;

        /// <summary>
        /// Overwrites ecadencier.cfg on each call (append is false) and writes one Name=value line
        /// per public field. A field whose value throws, for example a null value, is skipped and
        /// the rest are still written.
        /// </summary>
        public static void SaveParameters()
        {
            Type mytype = typeof(Parametry);
            // GetFields with no arguments returns public fields only, both static and instance, so
            // properties such as BTPrinterUse are left out.
            FieldInfo[] myfield = mytype.GetFields();             //zwraca kolekcję typu FeildInfo
            StreamWriter wrt = new StreamWriter(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "ecadencier.cfg"), false);
            foreach (FieldInfo fi in myfield)
            {
                try
                {
                    if (fi.Name.ToUpper() == "Password".ToUpper())
                    {
                        // Encrypt is keyed with the assembly name, the same text ProductName holds
                        // by default.
                        wrt.WriteLine(fi.Name + "=" + Encrypt(fi.GetValue(typeof(Parametry)).ToString(), Assembly.GetExecutingAssembly().GetName().Name));
                    }
                    else
                    {
                        // Plain ToString writes booleans as True or False, which bool.Parse in
                        // LoadParameters accepts.
                        wrt.WriteLine(fi.Name + "=" + fi.GetValue(typeof(Parametry)).ToString());
                    }
                }
                catch
                {

                }
            }
            // Close flushes the buffered lines to the file.
            wrt.Close();
        }

        /// <summary>
        /// Returns false when the file is missing and otherwise starts from true. Lines that name
        /// no field are ignored, so unknown keys do no harm, and fields absent from the file keep
        /// their defaults.
        /// </summary>
        public static bool LoadParameters()
        {
            string FilePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "ecadencier.cfg");
            bool Status = false;
            if (!File.Exists(FilePath))
                return false;
            StreamReader rdr = new StreamReader(FilePath);
            if (rdr == null)
                return Status;
            Status = true;
            string line = "";
            while ((line = rdr.ReadLine()) != null)
            {
                // Only linedata[0] is used to find the field, and the value is cut from the
                // original line, so a value that contains '=' stays whole.
                string[] linedata = line.Split('=');
                Type mytype = typeof(Parametry);
                FieldInfo[] myfield = mytype.GetFields();             //zwraca kolekcję typu FeildInfo

                foreach (FieldInfo fi in myfield)
                {
                    // Exact, case-sensitive name match, unlike the Password check in
                    // SaveParameters.
                    if (fi.Name == linedata[0])
                    {
                        // Example: for the line "Separator=;" the name has 9 characters, so the
                        // value starts at index 10 and is ";".
                        string wartosc = line.Substring(fi.Name.Length + 1);
                        try
                        {
                            // Dispatches on the field type's short name, such as Boolean, Int32 or
                            // DateTime; a field of any other type reaches the final else and keeps
                            // its current value.
                            if (fi.FieldType.Name == TypeCode.Boolean.ToString())
                            {
                                fi.SetValue(typeof(Parametry), bool.Parse(wartosc));
                            }
                            else if (fi.FieldType.Name == TypeCode.Int32.ToString())
                            {
                                fi.SetValue(typeof(Parametry), int.Parse(wartosc));
                            }
                            else if (fi.FieldType.Name == TypeCode.UInt64.ToString())
                            {
                                fi.SetValue(typeof(Parametry), ulong.Parse(wartosc));
                            }
                            else if (fi.FieldType.Name == TypeCode.String.ToString())
                            {
                                fi.SetValue(typeof(Parametry), wartosc);
                            }
                            else if (fi.FieldType.Name == TypeCode.Decimal.ToString())
                            {
                                fi.SetValue(typeof(Parametry), decimal.Parse(wartosc));
                            }
                            else if (fi.FieldType.Name == TypeCode.DateTime.ToString())
                            {
                                fi.SetValue(typeof(Parametry), DateTime.Parse(wartosc));
                            }
                            else if (fi.FieldType.Name == "enumTrybTransmisji")
                            {
                                // Parsed into the enumTrybTransmisji type, ignoring case.
                                fi.SetValue(typeof(Parametry), Enum.Parse(typeof(enumTrybTransmisji), wartosc, true));
                            }
                            else
                            {
                                Status = true;
                            }
                        }
                        catch
                        {
                            // A value that fails to parse leaves its field unchanged and marks the
                            // load as failed, but reading goes on with the next line.
                            Status = false;
                        }
                    }
                }
            }
            rdr.Close();
            return Status;
        }

        /// <summary>
        /// Returns the MD5 digest of input as 32 uppercase hex characters. The text is encoded with
        /// Encoding.Default, so the result for non-ASCII input depends on that encoding.
        /// </summary>
        public static string getMd5Hash(string input)
        {
            // Utwórz instancj MD5CryptoServiceProvider object
            MD5 md5Hasher = MD5.Create();

            // Bajty w input string
            // i utwórz tablic bajtów na których
           // operujemy
            byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));

            // Utwórz tablic StringBuilder tak by mieć string
            StringBuilder sBuilder = new StringBuilder();

            // Pętla do sformatowania każdego bajtu jako szesnastkowy string
            for (int i = 0; i < data.Length; i++)
            {
                // x2 gives two lowercase hex digits per byte, which ToUpper then raises; for
                // example, byte 0x0A becomes 0A.
                sBuilder.Append(data[i].ToString("x2").ToUpper());
            }

            // Zwruć hexadecymalny string
            return sBuilder.ToString();

        }

        /// <summary>
        /// The key is the 16-byte MD5 hash of strKey, which Triple DES accepts as a two-part key.
        /// Encryption uses ECB mode with the provider's default padding, takes ASCII input and
        /// returns Base64 output. Any exception makes the method return text starting with "Wrong
        /// Input. " instead of throwing, so callers must check the result.
        /// </summary>
        public static string Encrypt(string strToEncrypt, string strKey)
        {
            try
            {
                TripleDESCryptoServiceProvider objDESCrypto =
                    new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider objHashMD5 = new MD5CryptoServiceProvider();

                byte[] byteHash, byteBuff;
                string strTempKey = strKey;
                byteHash = objHashMD5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(strTempKey));
                objHashMD5 = null;
                objDESCrypto.Key = byteHash;
                objDESCrypto.Mode = CipherMode.ECB; //CBC, CFB
                // Encoding.ASCII replaces characters above 127 with '?', so such input does not
                // come back unchanged from Decrypt.
                byteBuff = System.Text.Encoding.ASCII.GetBytes(strToEncrypt);

                return Convert.ToBase64String(objDESCrypto.CreateEncryptor().
                    TransformFinalBlock(byteBuff, 0, byteBuff.Length));
            }
            catch (Exception ex)
            {
                return ("Wrong Input. " + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors Encrypt with the same MD5-derived key and ECB mode, taking Base64 input and
        /// returning ASCII text. Invalid Base64 or a padding failure, which a wrong key usually
        /// causes, ends in the "Wrong Input. " text.
        /// </summary>
        public static string Decrypt(string strEncrypted, string strKey)
        {
            try
            {
                TripleDESCryptoServiceProvider objDESCrypto =
                    new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider objHashMD5 = new MD5CryptoServiceProvider();
                byte[] byteHash, byteBuff;
                string strTempKey = strKey;
                byteHash = objHashMD5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(strTempKey));
                objHashMD5 = null;
                objDESCrypto.Key = byteHash;
                objDESCrypto.Mode = System.Security.Cryptography.CipherMode.ECB; //CBC, CFB
                byteBuff = Convert.FromBase64String(strEncrypted);
                // Decrypts the buffer twice with two decryptors. The second result only supplies
                // the length, which equals that of the first, so the whole plaintext is returned.
                string strDecrypted = System.Text.Encoding.ASCII.GetString(objDESCrypto.CreateDecryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length),0, (System.Text.Encoding.ASCII.GetString(objDESCrypto.CreateDecryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length)).Length));

                objDESCrypto = null;
                return strDecrypted;
            }
            catch (Exception ex)
            {

                return ("Wrong Input. " + ex.Message);
            }
        }
    }
}
