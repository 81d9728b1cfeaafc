/*
 * Shared helpers for an Android price-checking app: a licence or demo check built from an MD5
 * digest of the device serial, labels for promotional prices, sound and keyboard helpers, and
 * routines that run on static SQLite connections held by Program. The export routines read whole
 * tables from Program.SqlConnZamowienia into DataTables and write them to XML files with an
 * embedded schema. The matching Wyczysc and Usun routines delete rows from those same tables. The
 * lookups against Program.SqlConnTowary report whether optional lists exist, read the update date
 * and migrate the schema in place. A sticker list is kept in naklejki.txt and is reread and
 * written back whole on each change, and any DataTable can be saved as an Excel worksheet.
 */
using System;
using System.Text;
using Android.Widget;
using Android.Content;
using Android.App;
using Android.Net;
using System.Data;
using System.IO;
using PriceChecker;
using Android.Media;

namespace Ecadencier.Klasy
{
    public class Common
    {
        /// <summary>
        /// Returns true (demo mode) in any of these cases: no serial number, no stored licence
        /// code, a Demo flag of 1 in Parametry, or a licence code that differs from
        /// getMd5HashOnlyNumbers of the upper-cased serial. It returns false only when every one of
        /// these checks passes.
        /// </summary>
        public bool CheckDemo()
        {
            if (Program.SerialNumber == "")
            {
                return true;
            }

            if (Parametry.KodLicencji == "")
            {
                return true;
            }

            string hashnumber;

            try
            {
                int demo = 0;

                // The Demo flag is read only when the goods connection exists and is open.
                // Otherwise demo stays 0 and the decision falls to the hash comparison below.
                if (Program.SqlConnTowary != null)
                {
                    if (Program.SqlConnTowary.State == ConnectionState.Open)
                        demo = new Jalvezo.JalvezoSQLite().GetInt("Select intvalue FROM Parametry WHERE nazwa='Demo'", Program.SqlConnTowary);
                }

                if (demo == 1)
                {
                    return true;
                }
            }
            catch { }
            // Any failure while reading the flag is swallowed. A missing Parametry table or row
            // therefore leads to the hash comparison instead of an exception.
            hashnumber = "";
            // The serial is upper-cased before hashing, so its letter case does not matter. The
            // stored code must match the digits-only hash exactly, length included.
            hashnumber = getMd5HashOnlyNumbers(Program.SerialNumber.ToUpper());
            if (hashnumber != Parametry.KodLicencji)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the same licence test as CheckDemo but skips the database flag. kod only matters in
        /// one way: an empty value forces demo mode.
        /// </summary>
        public bool CheckDemoOnlyByCode(string kod)
        {
            if (Program.SerialNumber == "")
            {
                return true;
            }

            if (Parametry.KodLicencji == "")
            {
                return true;
            }

            if (kod == "")
            {
                return true;
            }
            string hashnumber;
            hashnumber = "";
            hashnumber = getMd5HashOnlyNumbers(Program.SerialNumber.ToUpper());
            if (hashnumber != Parametry.KodLicencji)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns an MD5 digest into a string of decimal digits. Each digest byte is formatted as
        /// two lowercase hex characters, and the pair is kept only when both characters are digits.
        /// Failures during hashing or formatting are swallowed, so the method returns whatever
        /// digits were collected up to that point.
        /// </summary>
        public string getMd5HashOnlyNumbers(string input)
        {
            // A null input returns a fixed two-character string instead of throwing. That value
            // then goes through the same comparisons as a real hash.
            if (input == null)
            {
                return "11";
            }
            // Spaces, dashes, dots, commas and both quote characters are removed first. As a
            // result, "AB-12 34" and "AB1234" hash to the same value.
            input = input.Replace(" ", "");
            input = input.Replace("-", "");
            input = input.Replace(".", "");
            input = input.Replace(",", "");
            input = input.Replace("'", "");
            input = input.Replace("\"", "");
            StringBuilder sb = new StringBuilder();
            try
            {
                System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
                // The ASCII encoding turns every non-ASCII character into '?' before hashing.
                // Serials that differ only in such characters therefore produce the same digest.
                byte[] data = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(input));

                for (int i = 0; i < data.Length; i++)
                {
                    try
                    {
                        // A byte is kept only when both of its hex digits are 0-9, that is, when
                        // both nibbles are below 10. For digest bytes 0x37, 0xA2, 0x05 the result
                        // gains "37" and "05", skips "a2", and becomes "3705". The output is
                        // always of even length, from 0 to 32 characters.
                        if (char.IsDigit(data[i].ToString("x2")[0]) && char.IsDigit(data[i].ToString("x2")[1]))
                        {
                            int number = int.Parse(data[i].ToString("x2"));
                            sb.Append(data[i].ToString("x2"));
                        }
                    }
                    catch { }
                }
            }
            catch { }
            return sb.ToString();
        }
        /// <summary>
        /// Returns the 32-character upper-case hex MD5 of input, encoded with Encoding.Default. The
        /// same text can hash differently if the default encoding differs. A null input throws from
        /// GetBytes.
        /// </summary>
        public string getMd5Hash(string input)
        {
            // Create a new instance of the MD5 object.
            System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data;
            data = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // Each byte becomes exactly two hex digits, for example 0x0F becomes "0F". Leading
                // zeros are kept, so the length never varies.
                sBuilder.Append(data[i].ToString("x2").ToUpper());

            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Fills three labels for a promotion: the date range, a main price and the old price. When
        /// ipromo is not a promotion, all three are cleared and hidden, and any exception while
        /// doing so is ignored.
        /// </summary>
        public void PokazCenyPromocyjne(TextView labelPromData, TextView labelProm, TextView labelProm2, ClassItemPromo ipromo, ClassItem Item)
        {
            if (!ipromo.IsPromo)
            {
                try
                {
                    labelPromData.Text = labelProm2.Text = labelProm.Text = "";
                    labelPromData.Visibility = labelProm2.Visibility = labelProm.Visibility = Android.Views.ViewStates.Invisible;
                }
                catch { }

                return;
            }
            // The range text uses the yyyy-MM-dd pattern, so the date layout does not depend on
            // the current culture.
            labelPromData.Text = "od " + ipromo.data_start.ToString("yyyy-MM-dd") + " do " + ipromo.data_end.ToString("yyyy-MM-dd");
            // The comparison uses today's date without its time part. Both ends are inclusive when
            // data_start and data_end carry no time. Inside the window, the main label shows the
            // item's current sale price. Outside it, the label shows the stored promotional price.
            // Prices use the "0.00" format, so the decimal separator follows the current culture.
            if (System.DateTime.Now.Date >= ipromo.data_start && System.DateTime.Now.Date <= ipromo.data_end)
            {
                labelProm.Text = Item.CenaSprzedazy.ToString("0.00");
                labelProm2.Text = ipromo.stara.ToString("0.00");
            }
            else
            {
                labelProm.Text = ipromo.promocyjna.ToString("0.00");
                labelProm2.Text = ipromo.stara.ToString("0.00");
            }

            try
            {
                // The labels are made visible only after all three texts are set.
                labelPromData.Visibility = labelProm2.Visibility = labelProm.Visibility = Android.Views.ViewStates.Visible;
            }
            catch { }
        }

        /// <summary>
        /// Plays a raw resource once. The player releases its native resources in its own
        /// Completion handler, so the caller keeps no reference and each call creates a new player.
        /// </summary>
        public void PlaySound(Context context, int id)
        {
            MediaPlayer player = MediaPlayer.Create(context, id);
            player.Completion += (s, e) => player.Release();
            player.Start();
        }

        /// <summary>
        /// Hides the soft keyboard for whichever view has focus, then clears focus from the
        /// window's decor view. When nothing has focus, a null window token is passed to the input
        /// manager.
        /// </summary>
        public void HideKeyboard(Activity activity)
        {
            Android.Views.InputMethods.InputMethodManager imm = activity.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            
                if (imm != null && activity != null)
                {
                    Android.OS.IBinder iBind =activity.CurrentFocus == null ? null : activity.CurrentFocus.WindowToken;

                    imm.HideSoftInputFromWindow(iBind, Android.Views.InputMethods.HideSoftInputFlags.None);

                    activity.Window.DecorView.ClearFocus();
                }

           
        }
        /// <summary>
        /// Exports the etykiety table to the XML file nazwa, with its schema, after refreshing each
        /// row's price from the product lookups. When the method returns, the result is Powodzenie.
        /// Errors while reading the table or writing the file are not caught and reach the caller.
        /// </summary>
        public enumRezultatZapisu ZapiszEtykietyDoPliku(string nazwa)
        {
            // cenas is cast to text so it can be compared and then rewritten as a string with a
            // dot as the decimal separator.
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("select ean,nazwa,rodzaj,CAST (cenas as nvarchar) as [cenas],ilosc from etykiety", Program.SqlConnZamowienia);
            DataTable dtin = new DataTable();
        
                dtin = new Jalvezo.JalvezoSQLite().FillDataTableSQL(c);
                dtin.TableName = "etykiety";
                for (int i = 0; i < dtin.Rows.Count; i++)
                {
                    // The main product search is tried first. If it finds nothing, the additional
                    // search runs with the same EAN. Rows found by neither search keep their
                    // stored price.
                    ClassItem item = ClassSearch.Search(dtin.Rows[i]["ean"].ToString());
                    if (!item.Found)
                    {
                        item = ClassSearch.SearchDodatkowe(dtin.Rows[i]["ean"].ToString());
                    }
                    if (item.Found)
                    {
                        try
                        {
                            // Dots become commas before Convert.ToDecimal, which parses with the
                            // current culture. Under a comma culture, "3.49" becomes "3,49" and
                            // parses to 3.49. A parse failure is swallowed and the row keeps its
                            // old price.
                            if (item.CenaSprzedazy != Convert.ToDecimal(dtin.Rows[i]["cenas"].ToString().Replace(".", ",")))
                            {
                                // The current price is written back with commas replaced by dots,
                                // so "3,99" is stored as "3.99". This matches the dot form that
                                // the stored values are read in.
                                dtin.Rows[i]["cenas"] = item.CenaSprzedazy.ToString().Replace(",", ".");
                            }
                        }
                        catch { }
                    }
                }
                // WriteSchema embeds the column types and the table name etykiety in the file, so
                // a reader can rebuild the table exactly.
                dtin.WriteXml(nazwa, XmlWriteMode.WriteSchema);
          
            return enumRezultatZapisu.Powodzenie;
        }
        /// <summary>
        /// Exports uzupelnienie under the table name kompletacja, with itmdostawy renamed to marka.
        /// Prices are not refreshed, and the method returns Powodzenie when it completes.
        /// </summary>
        public enumRezultatZapisu ZapiszKompletacjaDoPliku(string nazwa)
        {
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("select ean,nazwa,itmdostawy as [marka],ilosc from uzupelnienie", Program.SqlConnZamowienia);
            DataTable dtin = new DataTable();
         
                dtin = new Jalvezo.JalvezoSQLite().FillDataTableSQL(c);
                dtin.TableName = "kompletacja";
             
                dtin.WriteXml(nazwa, XmlWriteMode.WriteSchema);
             
            return enumRezultatZapisu.Powodzenie;
        }
        /// <summary>
        /// Exports straty under the table name straty. The only change to the data is that cenas is
        /// cast to text.
        /// </summary>
        public enumRezultatZapisu ZapiszStratyDoPliku(string nazwa)
        {
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("select ean,nazwa,rodzaj,ilosc,CAST (cenas as nvarchar) as [cenas],operator,marka,czakup,data from straty", Program.SqlConnZamowienia);
            DataTable dtin = new DataTable();
          
                dtin = new Jalvezo.JalvezoSQLite().FillDataTableSQL(c);
                dtin.TableName = "straty";
                dtin.WriteXml(nazwa, XmlWriteMode.WriteSchema);
          
            return enumRezultatZapisu.Powodzenie;
        }
        /// <summary>
        /// Exports przeceny as stored. Unlike the etykiety and straty exports, cenas is not cast to
        /// text here.
        /// </summary>
        public enumRezultatZapisu ZapiszPrzecenyDoPliku(string nazwa)
        {
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("select ean,nazwa,marka,ilosc,stan, cenas,cenasprz,data_waznosci,data,operator,itm8,przyczyna from przeceny", Program.SqlConnZamowienia);
            DataTable dtin = new DataTable();
     
                dtin = new Jalvezo.JalvezoSQLite().FillDataTableSQL(c);
                dtin.TableName = "przeceny";
             
                dtin.WriteXml(nazwa, XmlWriteMode.WriteSchema);
           
            return enumRezultatZapisu.Powodzenie;
        }

        /// <summary>
        /// Exports dodatkowe under the table name iloscidodatkowe. A constant empty nazwa column is
        /// added, so the file carries a name column alongside the quantity limits.
        /// </summary>
        public enumRezultatZapisu ZapiszIlosciDodatkoweDoPliku(string nazwa)
        {
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("select ean,'' as [nazwa],ilosc_min,ilosc_max,ilosc_opt,opis,kolor from dodatkowe", Program.SqlConnZamowienia);
            DataTable dtin = new DataTable();
   
                dtin = new Jalvezo.JalvezoSQLite().FillDataTableSQL(c);
                dtin.TableName = "iloscidodatkowe";
   
                dtin.WriteXml(nazwa, XmlWriteMode.WriteSchema);
          
            return enumRezultatZapisu.Powodzenie;
        }

        /// <summary>
        /// Deletes every row of etykiety. Errors are ignored, and the command is disposed in both
        /// cases. The four Wyczysc methods that follow use the same pattern for their own tables.
        /// </summary>
        public void WyczyscEtykiety()
        {
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("delete from etykiety", Program.SqlConnZamowienia);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { }
            sqlcmd1.Dispose();
        }
        /// <summary>
        /// Clears uzupelnienie, the table that ZapiszKompletacjaDoPliku exports as kompletacja.
        /// </summary>
        public void WyczyscKompletacja()
        {
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("delete from uzupelnienie", Program.SqlConnZamowienia);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { }
            sqlcmd1.Dispose();
        }
        /// <summary>
        /// Clears straty, the source of ZapiszStratyDoPliku.
        /// </summary>
        public void WyczyscStraty()
        {
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("delete from straty", Program.SqlConnZamowienia);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { }
            sqlcmd1.Dispose();

        }

        /// <summary>
        /// Clears przeceny, the source of ZapiszPrzecenyDoPliku.
        /// </summary>
        public void WyczyscPrzeceny()
        {
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("delete from przeceny", Program.SqlConnZamowienia);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { }
            sqlcmd1.Dispose();

        }

        /// <summary>
        /// Clears dodatkowe, the source of the iloscidodatkowe export.
        /// </summary>
        public void WyczyscMinMaxOpt()
        {
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("DELETE FROM dodatkowe", Program.SqlConnZamowienia);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { }
            sqlcmd1.Dispose();

        }

        /// <summary>
        /// Deletes one label row by id, using a bound parameter. It returns false only when the
        /// command throws, so an id that matches no row still returns true. UsunZKompletacji,
        /// ZmienIloscWKompletacji, UsunStrate and UsunPrzecene follow the same contract.
        /// </summary>
        public bool UsunEtykiete(int idpozycji)
        {
            bool isOk = true;
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("DELETE FROM etykiety WHERE id=@id", Program.SqlConnZamowienia);
            sqlcmd1.Parameters.AddWithValue("@id", idpozycji);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { isOk = false; }
            sqlcmd1.Dispose();
            return isOk;
        }
        /// <summary>
        /// Removes one row from uzupelnienie by id, following the UsunEtykiete contract.
        /// </summary>
        public bool UsunZKompletacji(int idpozycji)
        {
            bool isOk = true;
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("DELETE FROM uzupelnienie WHERE id=@id", Program.SqlConnZamowienia);
            sqlcmd1.Parameters.AddWithValue("@id", idpozycji);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { isOk = false; }
            sqlcmd1.Dispose();
            return isOk;
        }
        /// <summary>
        /// Sets ilosc on one uzupelnienie row. If the id does not exist, nothing changes and the
        /// method still returns true.
        /// </summary>
        public bool ZmienIloscWKompletacji(int idpozycji,int nowa)
        {
            bool isOk = true;
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("UPDATE uzupelnienie SET ilosc=@ilosc WHERE id=@id", Program.SqlConnZamowienia);
            sqlcmd1.Parameters.AddWithValue("@id", idpozycji);
            sqlcmd1.Parameters.AddWithValue("@ilosc", nowa);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { isOk = false; }
            sqlcmd1.Dispose();
            return isOk;
        }
        /// <summary>
        /// Removes one row from straty by id. It returns false only on an exception.
        /// </summary>
        public bool UsunStrate(int idpozycji)
        {
            bool isOk = true;
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("DELETE FROM straty WHERE id=@id", Program.SqlConnZamowienia);
            sqlcmd1.Parameters.AddWithValue("@id", idpozycji);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { isOk = false; }
            sqlcmd1.Dispose();
            return isOk;
        }
        /// <summary>
        /// Removes one row from przeceny by id. It returns false only on an exception.
        /// </summary>
        public bool UsunPrzecene(int idpozycji)
        {
            bool isOk = true;
            Mono.Data.Sqlite.SqliteCommand sqlcmd1 = new Mono.Data.Sqlite.SqliteCommand("DELETE FROM przeceny WHERE id=@id", Program.SqlConnZamowienia);
            sqlcmd1.Parameters.AddWithValue("@id", idpozycji);
            try
            {
                sqlcmd1.ExecuteNonQuery();
            }
            catch { isOk = false; }
            sqlcmd1.Dispose();
            return isOk;
        }

        /// <summary>
        /// Builds a multi-line diagnostic text covering the device, the goods, orders,
        /// weekly-period and delivery databases, plus SqlFx counts. Each section runs in its own
        /// try, so a missing table cuts short only the rest of that section. The outer catch
        /// returns whatever text has been built so far.
        /// </summary>
        public string SzczegolyBazyDanych(string systemAndroid)
        {
            // One command is reused for every goods-database query; only CommandText changes
            // between them.
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);
            string info = "";
            try
            {
                info += "Urządzenie: " + Program.Model + "\r\n";
                info += "SN: " + Program.SerialNumber + "\r\n";
                // The Android system line is added only when the caller passes a non-empty string.
                if (systemAndroid != "") info += systemAndroid + "\r\n";

                c.CommandText = "SELECT stringvalue from parametry WHERE nazwa='pdv'";
                string pdv = "";
                try
                {
                    // When the pdv row is missing, ExecuteScalar returns null and ToString throws.
                    // The exception is caught, pdv stays empty, and the PDV line is left out.
                    pdv = c.ExecuteScalar().ToString();
                }
                catch { }
                if (pdv != "") info += "PDV: " + pdv + "\r\n";
                info += "\r\nTOWARY\r\n";
                try
                {
                    info += "Wersja: " + Parametry.WersjaBazyTowary.ToString() + "\r\n";

                    c.CommandText = "SELECT COUNT(*) FROM towary";
                    info += "Ilość towarów: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                    c.CommandText = "SELECT COUNT(*) FROM kodyean";
                    info += "Multikody EAN: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                    c.CommandText = "SELECT COUNT(*) FROM kodydostaw";
                    info += "Kody dostaw: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                    c.CommandText = "SELECT COUNT(*) FROM detencja";
                    info += "Detencja: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                    c.CommandText = "SELECT COUNT(*) FROM okresy";
                    info += "Okresy sprzedaży: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                    // cieszycenka is counted only when the current program version number is above
                    // 10190228.
                    if (Program.WersjaProgramuCurrent > 10190228)
                    {
                        c.CommandText = "SELECT COUNT(*) FROM cieszycenka";
                        info += "Dyskont cena: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                    }
                    // This inner try lets a missing lista_top or lista_cadencier table skip both
                    // counts without losing the update date that follows.
                    try
                    {
                        c.CommandText = "SELECT COUNT(*) FROM lista_top";
                        info += "Towary TOP: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                        c.CommandText = "SELECT COUNT(*) FROM lista_cadencier";
                        info += "Towary CADENCIER: " + Convert.ToInt32(c.ExecuteScalar()).ToString() + "\r\n";
                    }
                    catch
                    { }
                    c.CommandText = "SELECT DateValue FROM parametry WHERE nazwa ='DataAktualizacji'";
                    try
                    {
                        // The date is printed as yyyy-MM-dd HH:mm. A missing or non-date value
                        // skips the line.
                        DateTime dataaktualizacji = Convert.ToDateTime(c.ExecuteScalar());
                        info += "Data aktualizacji: " + dataaktualizacji.ToString("yyyy-MM-dd HH:mm") + "\r\n";
                    }
                    catch { }
                }
                catch { }
                info += "\r\n";
                c.Dispose();

                info += "DOKUMENTY\r\n";
                // The document counts use the orders connection. The per-type counts are joined on
                // one line, separated by commas, with no trailing line break.
                Mono.Data.Sqlite.SqliteCommand c1 = new Mono.Data.Sqlite.SqliteCommand("SELECT COUNT(*) FROM dokumenty", Program.SqlConnZamowienia);
                try
                {
                    info += "Wersja: " + Parametry.WersjaBazyZamowienia.ToString() + "\r\n";
                    info += "Ilość dokumentów: " + Convert.ToInt32(c1.ExecuteScalar()).ToString() + "\r\n";
                    c1.CommandText = "SELECT COUNT(*) FROM pozycje";
                    info += "Ilosć pozycji: " + Convert.ToInt32(c1.ExecuteScalar()).ToString() + "\r\n";
                    c1.CommandText = "SELECT COUNT(*) FROM dokumenty WHERE typ=0";
                    info += "Standardowe: " + Convert.ToInt32(c1.ExecuteScalar()).ToString();
                    info += ",  ";
                    c1.CommandText = "SELECT COUNT(*) FROM dokumenty WHERE typ=1";
                    info += "Promocyjne: " + Convert.ToInt32(c1.ExecuteScalar()).ToString();
                    info += ",  ";
                    // Inventories are counted from dokumentyinw rows with typ=1, not from
                    // dokumenty.
                    c1.CommandText = "SELECT COUNT(*) FROM dokumentyinw WHERE typ=1";
                    info += "Inwentury: " + Convert.ToInt32(c1.ExecuteScalar()).ToString();
                }
                catch { }
                c1.Dispose();

                Mono.Data.Sqlite.SqliteCommand c2 = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnOkresyTygodniowe);
                // The header starts with two line breaks because the document section ends
                // mid-line.
                info += "\r\n\r\nOKRESY TYGODNIOWE\r\n";
                try
                {
                    // Only files with stan of zero or more are counted as weekly-period files.
                    c2.CommandText = "SELECT COUNT (id) FROM pliki WHERE stan>=0";
                    info += "Pliki z okresami sprzedaży: " + Convert.ToInt32(c2.ExecuteScalar()).ToString() + "\r\n";
                }
                catch { }
                c1.Dispose();
                c2.Dispose();

                // The delivery file count comes from the HPrice connection and includes every row
                // in pliki.
                Mono.Data.Sqlite.SqliteCommand c3 = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnHPrice);
                info += "DOSTAWY\r\n";
                try
                {
                    c3.CommandText = "SELECT COUNT (id) FROM pliki";
                    info += "Pliki dostaw: " + Convert.ToInt32(c3.ExecuteScalar()).ToString() + "\r\n";
                }
                catch { }
                c3.Dispose();

                info += "\r\n";

                // The last counts come from SqlFx properties and end with "\n" instead of "\r\n".
                // The fuel-station count appears only when Parametry.StacjaPaliw is set.
                info += "ETYKIETY: " + new SqlFx().IleEtykiet + "\n";
                info += "STRATY: " + new SqlFx().IleStraty + "\n";
                if (Ecadencier.Klasy.Parametry.StacjaPaliw) info += "TOWARY STACJA PALIW: " + new SqlFx().IleTowarySp + "\n";
            }
            catch { }
            return info;
        }
        /// <summary>
        /// Returns the DataAktualizacji date from parametry. If the query fails or the value cannot
        /// be converted, it returns 0001-01-01, the same as DateTime.MinValue.
        /// </summary>
        public DateTime InfoOstatniaAktualizacja()
        {
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);
            c.CommandText = "SELECT DateValue FROM parametry WHERE nazwa ='DataAktualizacji'";
            DateTime dataaktualizacji = DateTime.Parse("0001-01-01");
            try
            {
                dataaktualizacji = Convert.ToDateTime(c.ExecuteScalar());
            }
            catch { }
            c.Dispose();
            return dataaktualizacji;
        }
        /// <summary>
        /// Returns true when at least one product has wplanogramie=1. LIMIT 1 stops the query at
        /// the first match. Query errors, such as a missing column, give false.
        /// </summary>
        public bool SprawdzCzyJestPlanogramSklepu()
        {
            bool czyjest = false;
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);

            c.CommandText = "SELECT ean from towary WHERE wplanogramie=1 LIMIT 1";
            Mono.Data.Sqlite.SqliteDataReader reader = null;
            try
            {
                reader = c.ExecuteReader();
                if (reader.Read())
                {

                    czyjest = true;
                }
                // On success the reader is closed and then disposed. If anything in the try
                // throws, the catch disposes whatever reader was created.
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                    }
                    reader.Dispose();
                }
            }
            catch
            {
                if (reader != null) reader.Dispose();
            }
            c.Dispose();
            return czyjest;
        }
        /// <summary>
        /// The same existence check as SprawdzCzyJestPlanogramSklepu, for products with czakupuCAD
        /// above zero. Errors give false.
        /// </summary>
        public bool SprawdzCzyJestCADENCIER()
        {
            bool czyjest = false;
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);

            c.CommandText = "SELECT ean from towary WHERE czakupuCAD>0 LIMIT 1";
            Mono.Data.Sqlite.SqliteDataReader reader = null;
            try
            {
                reader = c.ExecuteReader();
                if (reader.Read())
                {

                    czyjest = true;
                }
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                    }
                    reader.Dispose();
                }
            }
            catch
            {
                if (reader != null) reader.Dispose();
            }
            c.Dispose();
            return czyjest;
        }
        /// <summary>
        /// Returns true only when an active network exists and reports itself connected. No active
        /// network, or any exception, gives false.
        /// </summary>
        public Boolean IsOnline()
        {
            Boolean result = false;
            try
            {

                ConnectivityManager cm =
                    (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                NetworkInfo netInfo = cm.ActiveNetworkInfo;
                if (netInfo != null)
                {
                    result = netInfo.IsConnected;
                }

            }
            catch
            {

            }
            return result;
        }
        /// <summary>
        /// Defines the sticker table schema. Every method that reads or writes naklejki.txt starts
        /// from this table, so the file always maps onto these columns and the table name Naklejki.
        /// </summary>
        public DataTable NaklejkiUtworzTabele()
        {
            DataTable dt = new DataTable();
            dt.TableName = "Naklejki";
            dt.Columns.Add("id", typeof(string)); //identyfikator naklejki
            dt.Columns.Add("stara_cena", typeof(decimal)); //stara cena
            dt.Columns.Add("nowa_cena", typeof(decimal)); //nowa cena
            dt.Columns.Add("ile", typeof(int)); //ile sztuk
            dt.Columns.Add("przyczyna", typeof(string)); //przyczyna
            dt.Columns.Add("data", typeof(DateTime)); //data wazności
            dt.Columns.Add("typ_naklejki", typeof(string)); //gotowka, promocja, 30/70
            dt.Columns.Add("barcode", typeof(string)); //barcode
            dt.Columns.Add("bez_przeceny", typeof(bool)); //nie pokazuj informacji o od/do
            dt.Columns.Add("bez_ceny", typeof(bool)); //nie pokazuj informacji o cenie
            dt.Columns.Add("jm", typeof(string)); //jm
            dt.Columns.Add("przelicznik", typeof(decimal)); //przelicznik na jm towaru
            dt.Columns.Add("nazwa", typeof(string)); // nazwa
            dt.Columns.Add("marka", typeof(string)); // marka
            return dt;
        }
        /// <summary>
        /// Appends one sticker to naklejki.txt. If the file exists, it is loaded into a new schema
        /// table; then one row is added and the whole table is written back with its schema.
        /// </summary>
        public void NaklejkiDodaj(decimal cena_stara, decimal cena_nowa, ClassItem item, int ile_etykiet,
            string przyczyna, DateTime data_waznosci, string typ_naklejki, string barcode, bool bezPrzeceny, bool BezCeny)
        {
            DataTable dt = NaklejkiUtworzTabele();
            if (File.Exists(Path.Combine(Program.ApplicationPath, "naklejki.txt")))
            {
                dt.ReadXml(Path.Combine(Program.ApplicationPath, "naklejki.txt"));
            }
            DataRow dr = dt.NewRow();
            // The id is the current time to the second, in yyyyMMddHHmmss form. Two stickers added
            // in the same second get the same id.
            dr["id"] = DateTime.Now.ToString("yyyyMMddHHmmss");
            dr["stara_cena"] = cena_stara;
            dr["nowa_cena"] = cena_nowa;
            dr["ile"] = ile_etykiet;
            dr["przyczyna"] = przyczyna;
            dr["data"] = data_waznosci;
            dr["typ_naklejki"] = typ_naklejki;
            dr["barcode"] = barcode;
            dr["bez_przeceny"] = bezPrzeceny;
            dr["bez_ceny"] = BezCeny;
            // Unit, conversion factor, name and brand are copied from item. The price, count and
            // flags come from the caller.
            dr["jm"] = item.jm;
            dr["przelicznik"] = item.przelicznik;
            dr["nazwa"] = item.Nazwa;
            dr["marka"] = item.Marka;
            dt.Rows.Add(dr);
            dt.AcceptChanges();
            dt.WriteXml(Path.Combine(Program.ApplicationPath, "naklejki.txt"), XmlWriteMode.WriteSchema);

        }
        /// <summary>
        /// Removes the first sticker whose id matches, then rewrites the file. With no file,
        /// nothing happens. With no match, the file is rewritten unchanged. When ids are
        /// duplicated, only the earliest row is removed.
        /// </summary>
        public void NaklejkiUsunNaklejke(string id)
        {
            DataTable dt = NaklejkiUtworzTabele();
            if (File.Exists(Path.Combine(Program.ApplicationPath, "naklejki.txt")))
            {
                dt.ReadXml(Path.Combine(Program.ApplicationPath, "naklejki.txt"));
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["id"].ToString() == id)
                    {
                        dt.Rows.RemoveAt(i);
                        break;
                    }
                }
                dt.WriteXml(Path.Combine(Program.ApplicationPath, "naklejki.txt"), XmlWriteMode.WriteSchema);
            }

        }
        /// <summary>
        /// Overwrites naklejki.txt with an empty table that still carries the schema, so later
        /// reads load zero rows.
        /// </summary>
        public void NaklejkiWyczysc()
        {
            DataTable dt = NaklejkiUtworzTabele();
            dt.WriteXml(Path.Combine(Program.ApplicationPath, "naklejki.txt"), XmlWriteMode.WriteSchema);
        }
        /// <summary>
        /// Counts stickers by loading the whole file through NaklejkiOtworz. A missing file gives
        /// 0.
        /// </summary>
        public int NaklejkiIle()
        {
            return NaklejkiOtworz().Rows.Count;
        }
        /// <summary>
        /// Returns the stored stickers. If the file is missing, it returns an empty table with the
        /// schema.
        /// </summary>
        public DataTable NaklejkiOtworz()
        {
            DataTable dt = NaklejkiUtworzTabele();
            if (File.Exists(Path.Combine(Program.ApplicationPath, "naklejki.txt")))
            {
                dt.ReadXml(Path.Combine(Program.ApplicationPath, "naklejki.txt"));
            }
            return dt;
        }
        /// <summary>
        /// Writes dt to a single worksheet in a new Excel file through the EPPlus package. An empty
        /// path returns at once. Success or failure is shown in a long toast, and exceptions are
        /// not rethrown.
        /// </summary>
        public void ZapiszTabeleDoExcel2(DataTable dt, string file, string nazwa_arkusza, bool nazwy_kolumn, string file_onlyname, Activity activity)
        {
            if (file == "")
                return;
            OfficeOpenXml.ExcelPackage pck = new OfficeOpenXml.ExcelPackage();
            try
            {
                //Create the worksheet 
                if (nazwa_arkusza == "")
                {
                    // An empty sheet name falls back to "Arkusz 1".
                    nazwa_arkusza = "Arkusz 1";
                }
                OfficeOpenXml.ExcelWorksheet ws = pck.Workbook.Worksheets.Add(nazwa_arkusza);
                int colstart = 1;
                int rowstart = 1;
                if (nazwy_kolumn)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Bitmap columns are skipped in both the header and the data rows, so each
                        // data value stays under its own header.
                        if (dt.Columns[j].DataType == typeof(System.Drawing.Bitmap)) { continue; }
                        ws.Cells[rowstart, colstart].Value = dt.Columns[j].ColumnName;
                        colstart++;

                    }
                    // With a header row, data starts on row 2, because data row i is written to
                    // row rowstart + i.
                    rowstart++;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // colstart is reset for each row and moves on only when a cell is written.
                    // This places each written column's value in exactly one cell, in order.
                    colstart = 1;
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        try
                        {
                            if (dt.Columns[j].DataType == typeof(System.Drawing.Bitmap)) { continue; }
                        }
                        catch
                        {

                        }
                        bool writed = false;
                        // DateTime values are written as yyyy-MM-dd text rather than as Excel
                        // dates.
                        if (dt.Columns[j].DataType == typeof(DateTime))
                        {
                            try
                            {
                                // A DBNull value formats as "", which skips every typed branch and
                                // leaves the raw value to the fallback below.
                                if (dt.Rows[i][j].ToString() != "")
                                {
                                    ws.Cells[rowstart + i, colstart].Value = ((DateTime)dt.Rows[i][j]).ToString("yyyy-MM-dd");
                                    colstart++;
                                    writed = true;

                                }
                            }
                            catch { }
                        }
                        // Decimal and int values are stored as numbers with the General format.
                        // Because of the else, int conversion is tried only for columns that are
                        // not decimal.
                        if (dt.Columns[j].DataType == typeof(decimal))
                        {
                            try
                            {
                                if (dt.Rows[i][j].ToString() != "")
                                {
                                    ws.Cells[rowstart + i, colstart].Value = Convert.ToDecimal(dt.Rows[i][j]);
                                    ws.Cells[rowstart + i, colstart].Style.Numberformat.Format = "General";
                                    colstart++;
                                    writed = true;
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            if (dt.Columns[j].DataType == typeof(int))
                            {
                                try
                                {
                                    if (dt.Rows[i][j].ToString() != "")
                                    {
                                        ws.Cells[rowstart + i, colstart].Value = Convert.ToInt32(dt.Rows[i][j]);
                                        ws.Cells[rowstart + i, colstart].Style.Numberformat.Format = "General";
                                        colstart++;
                                        writed = true;
                                    }
                                }
                                catch { }
                            }
                        }
                        // The fallback covers columns of other types, empty values, and values
                        // whose conversion threw. These are written unchanged.
                        if (!writed)
                        {
                            ws.Cells[rowstart + i, colstart].Value = dt.Rows[i][j];
                            colstart++;
                        }



                    }
                }
                FileInfo excelFile = new FileInfo(file);
                pck.SaveAs(excelFile);
                
                // The toast is posted through RunOnUiThread so it appears on the UI thread
                // whichever thread calls this method. It shows file_onlyname, not the full path.
                activity.RunOnUiThread(() => { Android.Widget.Toast.MakeText(activity, "Zapisano Plik" + "\n" + file_onlyname, Android.Widget.ToastLength.Long).Show(); });

            }
            catch (Exception e)
            {
                activity.RunOnUiThread(() => { Android.Widget.Toast.MakeText(activity, e.Message, Android.Widget.ToastLength.Long).Show(); });

            }
            // The package is disposed after either the save or a caught failure.
            pck.Dispose();
        }
        /// <summary>
        /// Brings the goods database schema up to date in place, and each step can run again
        /// without effect. Tables and indexes use IF NOT EXISTS, and a column is added only when a
        /// probing SELECT on it fails.
        /// </summary>
        public void UpdateDatabaseTowary()
        {

            Mono.Data.Sqlite.SqliteCommand c2 = new Mono.Data.Sqlite.SqliteCommand(Program.SqlConnTowary);

            c2.CommandText = "CREATE TABLE IF NOT EXISTS lista_nowosci (ean nvarchar(20),itm8 nvarchar(20))";
            try
            {
                // Errors from the CREATE and index statements are ignored, so the migration goes
                // on to the column checks.
                c2.ExecuteNonQuery();
            }
            catch (Exception e)
            {

            }
            c2.CommandText = "CREATE INDEX IF NOT EXISTS lstnow On lista_nowosci (itm8)";
            try
            {
                c2.ExecuteNonQuery();
            }
            catch (Exception e)
            {

            }
            c2.CommandText = "CREATE INDEX IF NOT EXISTS lstnow On lista_nowosci (ean)";
            try
            {
                c2.ExecuteNonQuery();
            }
            catch (Exception e)
            {

            }
            // ExecuteNonQuery on this SELECT fails when the column is missing. The catch then adds
            // the column and sets it to 0 on existing rows. Errors inside the catch are not
            // handled and reach the caller.
            c2.CommandText = "SELECT rotacjasiec  FROM towary LIMIT 1";
            try
            {
                c2.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                c2.CommandText = "ALTER TABLE towary ADD COLUMN rotacjasiec money;";
                c2.ExecuteNonQuery();
                c2.CommandText = "UPDATE towary SET rotacjasiec=0";
                c2.ExecuteNonQuery();
            }
            c2.CommandText = "CREATE TABLE IF NOT EXISTS nomenklatury_full (kod nvarchar(8),nazwa nvarchar(50))";
            try
            {
                c2.ExecuteNonQuery();
            }
            catch { }
            try
            {
                // The same probe for altjm. A newly added column is filled with empty strings.
                c2.CommandText = "SELECT altjm FROM towary LIMIT 1";
                c2.ExecuteNonQuery();
            }
            catch
            {
                c2.CommandText = "ALTER TABLE towary ADD COLUMN altjm nvrchar(10)";
                c2.ExecuteNonQuery();
                c2.CommandText = "UPDATE towary set altjm=''";
                c2.ExecuteNonQuery();
            }
            c2.CommandText = "SELECT min30price  FROM towary LIMIT 1";
            try
            {
                c2.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // One probe on towary.min30price adds min30price and min30price_date to both
                // towary and promocjewsystemie, each statement pair running as one command. If the
                // towary column already exists, promocjewsystemie is not checked.
                c2.CommandText = "ALTER TABLE towary ADD COLUMN min30price money;ALTER TABLE towary ADD COLUMN min30price_date date";
                c2.ExecuteNonQuery();
                c2.CommandText = "UPDATE towary SET min30price=0";
                c2.ExecuteNonQuery();
                c2.CommandText = "ALTER TABLE promocjewsystemie ADD COLUMN min30price money;ALTER TABLE promocjewsystemie ADD COLUMN min30price_date date";
                c2.ExecuteNonQuery();
                c2.CommandText = "UPDATE promocjewsystemie SET min30price=0";
                c2.ExecuteNonQuery();
            }

            //trace
            c2.CommandText = "SELECT id  FROM traceart LIMIT 1";
            try
            {
                // When traceart is missing, it is created along with pozycje_traceart and an index
                // on each, in that order.
                c2.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                c2.CommandText = "create table traceart(Id integer PRIMARY KEY AUTOINCREMENT, creationtime date)";
                c2.ExecuteNonQuery();
                c2.CommandText = "create table pozycje_traceart(Id integer primary key autoincrement, IdTraceart int, ean nvarchar(20), c_przekreslona money, c_promocyjna money, data_start date, data_end date)";
                c2.ExecuteNonQuery();
                c2.CommandText = "create index ti1 on traceart(creationtime)";
                c2.ExecuteNonQuery();
                c2.CommandText = "CREATE index ti2 on pozycje_traceart(ean)";
                c2.ExecuteNonQuery();
            }
            // The command is disposed only when every probe that reached a catch succeeded in its
            // ALTER or CREATE steps.
            c2.Dispose();
        }

        /// <summary>
        /// Returns true when cieszycenka has at least one row. A missing table lands in the catch
        /// and gives false. The reader is closed after the try on both paths.
        /// </summary>
        public bool JestListaInterTanio()
        {
            bool czyjest = false;
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);

            c.CommandText = "SELECT ean from cieszycenka LIMIT 1";
            Mono.Data.Sqlite.SqliteDataReader reader = null;

            try
            {
                reader = c.ExecuteReader();
                if (reader.Read())
                {
                    czyjest = true;
                }

            }
            catch
            {
                // they don't exist
            }
            if (reader != null)
            {
                if (!reader.IsClosed)
                {
                    reader.Close();
                }
                reader.Dispose();
            }
            c.Dispose();
            return czyjest;
        }

        /// <summary>
        /// The same existence check for lista_nk. It is false when the table is empty or missing.
        /// </summary>
        public bool JestListaNajtanszyWKategorii()
        {
            bool czyjest = false;
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);

            c.CommandText = "SELECT ean from lista_nk LIMIT 1";
            Mono.Data.Sqlite.SqliteDataReader reader = null;

            try
            {
                reader = c.ExecuteReader();
                if (reader.Read())
                {
                    czyjest = true;
                }

            }
            catch
            {
                // they don't exist
            }
            if (reader != null)
            {
                if (!reader.IsClosed)
                {
                    reader.Close();
                }
                reader.Dispose();
            }
            c.Dispose();
            return czyjest;
        }

        /// <summary>
        /// The same existence check for lista_top. It is false when the table is empty or missing.
        /// </summary>
        public bool JestListaTop()
        {
            bool czyjest = false;
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);

            c.CommandText = "SELECT ean from lista_top LIMIT 1";
            Mono.Data.Sqlite.SqliteDataReader reader = null;

            try
            {
                reader = c.ExecuteReader();
                if (reader.Read())
                {
                    czyjest = true;
                }

            }
            catch
            {
                // they don't exist
            }
            if (reader != null)
            {
                if (!reader.IsClosed)
                {
                    reader.Close();
                }
                reader.Dispose();
            }
            c.Dispose();
            return czyjest;
        }
        /// <summary>
        /// The same existence check for lista_cadencier. It is false when the table is empty or
        /// missing.
        /// </summary>
        public bool JestListaCadencier()
        {
            bool czyjest = false;
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);

            c.CommandText = "SELECT ean from lista_cadencier  LIMIT 1";
            Mono.Data.Sqlite.SqliteDataReader reader = null;

            try
            {
                reader = c.ExecuteReader();
                if (reader.Read())
                {
                    czyjest = true;
                }

            }
            catch
            {
                // they don't exist
            }
            if (reader != null)
            {
                if (!reader.IsClosed)
                {
                    reader.Close();
                }
                reader.Dispose();
            }
            c.Dispose();
            return czyjest;
        }
        /// <summary>
        /// The same existence check for lista_nowosci. UpdateDatabaseTowary creates this table, so
        /// after migration a false result usually means the table is empty.
        /// </summary>
        public bool JestListaNowosci()
        {
            bool czyjest = false;
            Mono.Data.Sqlite.SqliteCommand c = new Mono.Data.Sqlite.SqliteCommand("", Program.SqlConnTowary);

            c.CommandText = "SELECT ean from lista_nowosci  LIMIT 1";
            Mono.Data.Sqlite.SqliteDataReader reader = null;

            try
            {
                reader = c.ExecuteReader();
                if (reader.Read())
                {
                    czyjest = true;
                }

            }
            catch
            {
                // they don't exist
            }
            if (reader != null)
            {
                if (!reader.IsClosed)
                {
                    reader.Close();
                }
                reader.Dispose();
            }
            c.Dispose();
            return czyjest;
        }
    }
}
