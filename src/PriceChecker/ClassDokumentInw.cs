/*
 * Keeps one stock-count document and its item lines in a SQLite orders database reached through
 * the shared Program.SqlConnZamowienia connection, and enriches lines with product data read
 * through Program.SqlConnTowary. TrybStacji chooses the table pair for most methods:
 * dokumentyinw/pozycjeinw when false, dokumentysp/pozycjesp when true. A caller loads the header
 * with one of the Wczytaj overloads, which sets idDok. That id then scopes the per-document reads,
 * updates and exports, and is written into the rows the Dodaj methods insert. The export methods
 * read lines into a DataTable, optionally fill stock columns via Search, and write XML with schema
 * or delimited text through ExportDataTable. Most database errors are swallowed and reported as
 * false, 0 or an unchanged object, while file-writing errors propagate to the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;
using Ecadencier;
using System.IO;
using System.Globalization;
namespace PriceChecker
{
    public class ClassDokumentInw
    {
        /// <summary>
        /// Selects the table pair for every method that checks it, and also changes DodajPozycje
        /// and IloscDokument: DodajPozycje always looks for an existing line first, and
        /// IloscDokument shortens its text. The export methods ignore it: ZapiszDoPliku always
        /// reads pozycjeinw, and the Stacja exports always read pozycjesp.
        /// </summary>
        public bool TrybStacji;
        public ClassDokumentInw()
        {
            this.Init();
        }
        /// <summary>
        /// Init runs first because it resets TrybStacji to false; assigning the mode before calling
        /// Init would lose it.
        /// </summary>
        public ClassDokumentInw(bool _tryb)
        {
            this.Init();
            this.TrybStacji=_tryb;
        }

        /// <summary>
        /// Puts the header into its not-loaded state: id -1, empty description, DateTime.MinValue
        /// for both dates, zero flag and type, inventory mode.
        /// </summary>
        private void Init()
        {
            idDok = -1;
            opis = "";
            
            dataUtworzenia = DateTime.MinValue;
            dataRealizacji = DateTime.MinValue;
            flaga = 0;
            typ = 0;
            TrybStacji = false;
        }
        /// <summary>
        /// Plain cast of the stored int, so a typ value with no matching member still yields an
        /// enum value instead of an exception.
        /// </summary>
        public enumTypZamowienia TypEnum
        {
            get
            {
                return (enumTypZamowienia)typ;
            }
        }
        /// <summary>
        /// idDok stays -1 until a Wczytaj overload finds a row; per-document queries run while it
        /// is -1 simply match no rows.
        /// </summary>
        private int idDok, flaga, typ;
        private DateTime dataUtworzenia, dataRealizacji;
        private string opis;

        public int Typ
        {
            get { return typ; }
            set { typ = value; }
        }
        public int Flaga
        {
            get { return flaga; }
            set { flaga = value; }
        }
         public int  IdDok
        {
            get { return idDok; }
            set { idDok = value; }
        }
        public DateTime  DataUtworzenia
        {
            get { return dataUtworzenia; }
            set { dataUtworzenia =value; }
        }
        public DateTime  DataRealizacji
        {
            get { return dataRealizacji; }
            set { dataRealizacji = value; }
        }
        public string  Opis
        {
            get { return opis; }
            set { opis = value; }
        }
        /// <summary>
        /// Runs a COUNT query on every read, so the value is always current but costs a database
        /// round trip; any failure, including a closed connection, gives 0.
        /// </summary>
        public int IlePozycji
        {
            get
            {
                SqliteCommand cmd = new SqliteCommand("SELECT COUNT (id) FROM pozycjeinw WHERE idDok=@idDok", Program.SqlConnZamowienia);
                if (TrybStacji) { cmd.CommandText = "SELECT COUNT (id) FROM pozycjesp WHERE idDok=@idDok"; }
                cmd.Parameters.AddWithValue("@idDok", idDok);

                int ile = 0;
                try
                {
                    ile =Convert.ToInt32( cmd.ExecuteScalar());

                }
                catch { }

                cmd.Dispose();
                return ile;

            }

        }

        /// <summary>
        /// Zapis do pliku XML
        /// </summary>
        /// <param name="nazwa"></param>
        /// <returns></returns>
        public enumRezultatZapisu ZapiszDoPliku(string nazwa)
        {
            // Reads the inventory lines in id order; idDok is an int, so concatenating it into the
            // SQL produces only digits or a minus sign. CAST to real makes ilosc a floating column
            // regardless of how it was stored.
            SqliteCommand CMD = new SqliteCommand("select Id,IdDok,ean,nazwa,CAST (ilosc as real) as [ilosc],ilecoli,ilewcoli,minilosc,itmdostawy,cn,cb,dvl,infod from pozycjeinw WHERE IdDok=" + idDok.ToString() + " Order by id", Program.SqlConnZamowienia);
            DataTable dt = new DataTable();
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(CMD);
            // The table name becomes the row element name in the XML, and the header fields go
            // into ExtendedProperties so the inline schema carries them alongside the lines.
            dt.TableName = "inwentura";
            dt.ExtendedProperties.Add("typ", typ);
            dt.ExtendedProperties.Add("datastart", dataUtworzenia);
            dt.ExtendedProperties.Add("dataend", dataRealizacji);
            dt.ExtendedProperties.Add("opis", opis);
            dt.ExtendedProperties.Add("flaga", flaga);
            // Five columns absent from pozycjeinw are filled per line from the product table;
            // lines whose EAN is not found keep DBNull in all five.
            dt.Columns.Add("stan", typeof(decimal));
            dt.Columns.Add("stan2", typeof(decimal));
            dt.Columns.Add("roznica", typeof(decimal));
            dt.Columns.Add("marka", typeof(string));
            dt.Columns.Add("rotacja", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // One Search query per line, against the separate product connection; the first
                // row by priorytet descending supplies the values.
                ClassItem Item = this.Search(dt.Rows[i]["ean"].ToString());
                if (Item.Found)
                {
                    dt.Rows[i]["stan"] = Item.StanMag;
                    dt.Rows[i]["stan2"] = Item.Stan2;
                    dt.Rows[i]["roznica"] = Item.Roznica;
                    dt.Rows[i]["marka"] = Item.Marka;
                    dt.Rows[i]["rotacja"] = Item.Rotacja;
                    // Marks the filled row unchanged; the file is written with
                    // XmlWriteMode.WriteSchema, which writes current values without a diff
                    // section.
                    dt.Rows[i].AcceptChanges();
                }
            }
            // Fixes the first eleven columns in this order; the remaining columns (Id, IdDok,
            // minilosc, cn, cb, dvl, infod) keep their relative order after position 10. Each
            // SetOrdinal shifts the columns behind it, so the calls must run in ascending position
            // order.
            dt.Columns["ean"].SetOrdinal(0);
            dt.Columns["marka"].SetOrdinal(1);
            dt.Columns["nazwa"].SetOrdinal(2);
            dt.Columns["stan"].SetOrdinal(3);
            dt.Columns["roznica"].SetOrdinal(4);
            dt.Columns["stan2"].SetOrdinal(5);
            dt.Columns["rotacja"].SetOrdinal(6);
            dt.Columns["ilewcoli"].SetOrdinal(7);
            dt.Columns["ilecoli"].SetOrdinal(8);
            dt.Columns["itmdostawy"].SetOrdinal(9);
            dt.Columns["ilosc"].SetOrdinal(10);

            // WriteSchema embeds the column types and extended properties, so a reader can rebuild
            // the table with decimal stock columns instead of strings.
            dt.WriteXml(nazwa, System.Data.XmlWriteMode.WriteSchema);
            return enumRezultatZapisu.Powodzenie;
        }

        /// <summary>
        /// Zapis do pliku XML
        /// </summary>
        /// <param name="nazwa"></param>
        /// <returns></returns>
        public enumRezultatZapisu ZapiszDoPlikuStacja(string nazwa)
        {
            // GROUP BY ean with SUM(ilosc) collapses repeated scans of one product: two rows of 2
            // and 3 for the same EAN become one row with 5. Columns that are not aggregated, such
            // as Id and nazwa, come from one row of the group, as SQLite allows. There is no ORDER
            // BY, so the row order is whatever SQLite returns.
            SqliteCommand CMD = new SqliteCommand("select Id,IdDok,ean,nazwa,CAST (SUM(ilosc) as real) as [ilosc],ilecoli,ilewcoli,minilosc,itmdostawy,cn,cb,dvl,infod,vat,stanstacja,cenaorg from pozycjesp WHERE IdDok=" + idDok.ToString() + " GROUP BY ean", Program.SqlConnZamowienia);
            DataTable dt = new DataTable();
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(CMD);
            // Same enrichment, reordering and XML writing as ZapiszDoPliku, but under the element
            // name stacjapaliw and with the station columns vat, stanstacja and cenaorg placed
            // after the eleven ordered ones.
            dt.TableName = "stacjapaliw";
            dt.ExtendedProperties.Add("typ", typ);
            dt.ExtendedProperties.Add("datastart", dataUtworzenia);
            dt.ExtendedProperties.Add("dataend", dataRealizacji);
            dt.ExtendedProperties.Add("opis", opis);
            dt.ExtendedProperties.Add("flaga", flaga);
            dt.Columns.Add("stan", typeof(decimal));
            dt.Columns.Add("stan2", typeof(decimal));
            dt.Columns.Add("roznica", typeof(decimal));
            dt.Columns.Add("marka", typeof(string));
            dt.Columns.Add("rotacja", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ClassItem Item = this.Search( dt.Rows[i]["ean"].ToString());
                if (Item.Found)
                {
                    dt.Rows[i]["stan"] = Item.StanMag;
                    dt.Rows[i]["stan2"] = Item.Stan2;
                    dt.Rows[i]["roznica"] = Item.Roznica;
                    dt.Rows[i]["marka"] = Item.Marka;
                    dt.Rows[i]["rotacja"] = Item.Rotacja;
                    dt.Rows[i].AcceptChanges();
                }
            }
            dt.Columns["ean"].SetOrdinal(0);
            dt.Columns["marka"].SetOrdinal(1);
            dt.Columns["nazwa"].SetOrdinal(2);
            dt.Columns["stan"].SetOrdinal(3);
            dt.Columns["roznica"].SetOrdinal(4);
            dt.Columns["stan2"].SetOrdinal(5);
            dt.Columns["rotacja"].SetOrdinal(6);
            dt.Columns["ilewcoli"].SetOrdinal(7);
            dt.Columns["ilecoli"].SetOrdinal(8);
            dt.Columns["itmdostawy"].SetOrdinal(9);
            dt.Columns["ilosc"].SetOrdinal(10);

            dt.WriteXml(nazwa, System.Data.XmlWriteMode.WriteSchema);
            return enumRezultatZapisu.Powodzenie;
        }


        /// <summary>
        /// Zapis do pliku TXT
        /// </summary>
        /// <param name="nazwa"></param>
        /// <returns></returns>
        public enumRezultatZapisu ZapiszDoPlikuStacjaTxt(string nazwa)
        {  
            
            // Same grouped station query as ZapiszDoPlikuStacja, but without Search enrichment or
            // reordering, so the text columns keep the SELECT order.
            SqliteCommand CMD = new SqliteCommand("select Id,IdDok,ean,nazwa,CAST (SUM(ilosc) as real) as [ilosc],ilecoli,ilewcoli,minilosc,itmdostawy,cn,cb,dvl,infod,vat,stanstacja,cenaorg from pozycjesp WHERE IdDok=" + idDok.ToString() + " GROUP by ean", Program.SqlConnZamowienia);
            DataTable dt = new DataTable();
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(CMD);
            dt.TableName = "stacjapaliw";
            dt.ExtendedProperties.Add("typ", typ);
            dt.ExtendedProperties.Add("datastart", dataUtworzenia);
            dt.ExtendedProperties.Add("dataend", dataRealizacji);
            dt.ExtendedProperties.Add("opis", opis);
            dt.ExtendedProperties.Add("flaga", flaga);
            int res=0;

            // No header line is written, and fields are separated by ';'. Errors while opening or
            // writing the file are rethrown by ExportDataTable and reach the caller instead of
            // becoming BrakDanych.
            res=ExportDataTable(dt, nazwa, ";", false);
            if (res > 0)
            {
                return enumRezultatZapisu.Powodzenie;
            }
            else
            {
                return enumRezultatZapisu.BrakDanych;
            }
        }

        /// <summary>
        /// Zapis do pliku TXT
        /// </summary>
        /// <param name="nazwa"></param>
        /// <returns></returns>
        public enumRezultatZapisu ZapiszDoPlikuStacjaTxtMarket(string nazwa)
        {

            // Exports only six columns, in the order ean, summed ilosc, vat, cn, cb, nazwa, one
            // line per EAN.
            SqliteCommand CMD = new SqliteCommand("select ean,CAST (SUM(ilosc) as real) as [ilosc],vat,cn,cb,nazwa from pozycjesp WHERE IdDok=" + idDok.ToString() + " GROUP by ean", Program.SqlConnZamowienia);
            DataTable dt = new DataTable();
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(CMD);
            dt.TableName = "stacjapaliw";
            dt.ExtendedProperties.Add("typ", typ);
            dt.ExtendedProperties.Add("datastart", dataUtworzenia);
            dt.ExtendedProperties.Add("dataend", dataRealizacji);
            dt.ExtendedProperties.Add("opis", opis);
            dt.ExtendedProperties.Add("flaga", flaga);
            int res = 0;

            // Writes the same headerless, ';'-separated text as ZapiszDoPlikuStacjaTxt; only the
            // column set differs.
            res = ExportDataTable(dt, nazwa, ";", false);
            if (res > 0)
            {
                return enumRezultatZapisu.Powodzenie;
            }
            else
            {
                return enumRezultatZapisu.BrakDanych;
            }
        }
        /// <summary>
        /// Zapisuje DataTable do pliku
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="plik"></param>
        /// <param name="separator"></param>
        /// <param name="ZapiszNazwyKolumn"></param>
        /// <returns></returns>
        public int ExportDataTable(DataTable dt, string plik, string separator, bool ZapiszNazwyKolumn)
        {



            string nowy;
            StreamWriter sw = null;
            try
            {
                 sw = new StreamWriter(plik, false, System.Text.Encoding.GetEncoding(1250));
                try
                {
                    // tutaj zbiereams naglowki kolumn
                    nowy = "";
                    // The header text is always built, but it is written only when
                    // ZapiszNazwyKolumn is true.
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        nowy = nowy + dt.Columns[i].ColumnName + separator;
                    }
                    // With zero columns the string is empty, and Substring(0, -1) throws; the
                    // outer catch then disposes the writer and rethrows.
                    nowy = nowy.Substring(0, nowy.Length - 1) + "\r\n";


                    if (ZapiszNazwyKolumn)
                    {
                        // i wpisuje do pliku  jesli tego chcemy
                        sw.Write(nowy);
                    }

                    // tutaj budujemy zbiorczo string do pliku 
                    nowy = "";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        nowy = "";
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            // Values in decimal, float and double columns have every comma
                            // replaced by a dot. Under a culture that formats 2.5 as "2,5", the
                            // field becomes "2.5", so files from different cultures match. Other
                            // types, dates included, are written with their culture-dependent
                            // ToString.
                            if (dt.Columns[j].DataType == typeof(decimal)
                                || dt.Columns[j].DataType == typeof(float)
                                 || dt.Columns[j].DataType == typeof(double))
                            {
                                nowy = nowy + dt.Rows[i].ItemArray[j].ToString().Replace(",", ".") + separator;
                            }
                            else
                            {
                                // DBNull values produce an empty field, so a missing value shows
                                // as two adjacent separators.
                                nowy = nowy + dt.Rows[i].ItemArray[j].ToString() + separator;
                            }
                        }
                        nowy = nowy.Substring(0, nowy.Length - 1) + "\r\n";
                        // i teraq wpisujemy do  pliku

                        sw.Write(nowy);
                        nowy = "";

                    }

                }
                catch
                {
                    throw;
                }
                // Close flushes the buffered text; the Dispose below then runs on an already
                // closed writer, which StreamWriter accepts.
                sw.Close();
            }
            catch { if (sw != null) { sw.Dispose(); } throw; }
            if (sw != null)
            {
                sw.Dispose();
            }
            return 1;
        }
        /// <summary>
        /// Looks up a product by EAN in the towary table through the product connection. When
        /// several rows share the EAN, the highest priorytet wins. The returned ClassItem is filled
        /// and marked Found only when every column read succeeds; otherwise the method returns the
        /// freshly constructed item, on which Found is not set here.
        /// </summary>
        internal ClassItem Search(string ean)
        {
            ClassItem zwrot = new ClassItem();

            SqliteCommand CMD = new SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica FROM towary WHERE ean=@ean order by priorytet desc", Program.SqlConnTowary);
            CMD.Parameters.AddWithValue("@ean", ean);
            // ExecuteReader sits outside the try, so a failing query, such as one on a closed
            // connection, throws to the caller instead of returning an empty item.
            SqliteDataReader DR = CMD.ExecuteReader();
            try
            {
                if (DR.Read())
                {
                    ClassItem Item = new ClassItem();
                    Item.EAN = DR.GetString(0);
                    Item.Nazwa = DR.GetString(1);
                    Item.cenaSprzedazy = DR.GetDecimal(2);
                    // Stock values may be stored as numbers or text, so three reads are tried in
                    // turn: typed decimal, then text with its comma replaced by the separator of a
                    // new NumberFormatInfo ("."), so "3,5" becomes "3.5", then a general Convert
                    // on the raw value. If all three fail, the outer catch abandons the item.
                    try
                    {
                        Item.StanMag = DR.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            Item.StanMag = Convert.ToDecimal(DR.GetString(3).Replace(",", new NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            Item.StanMag = Convert.ToDecimal(DR[3]);
                            
                        }
                    }
                  
                    // These reads have no fallback: a NULL or text value in rotacja, coli, marka,
                    // czakupu or itm8 makes the whole lookup return the not-found item.
                    Item.Rotacja  = DR.GetDecimal(4);
                    Item.COLI = DR.GetString(5);
                    Item.Marka = DR.GetString(6);
                    Item.cenaZakupu = DR.GetDecimal(7);
                    Item.ITM8 = DR.GetString(8);
                    try
                    {
                        Item.Stan2 = DR.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            Item.Stan2 = Convert.ToDecimal(DR.GetString(9).Replace(",", new NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            Item.Stan2 = Convert.ToDecimal(DR[9]);

                        }
                    }
                    // Roznica uses the same three-step conversion as StanMag and Stan2.
                    try
                    {
                        Item.Roznica  = DR.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            Item.Roznica  = Convert.ToDecimal(DR.GetString(10).Replace(",", new NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            Item.Roznica  = Convert.ToDecimal(DR[10]);

                        }
                    }
                    
                    
                    Item.Found = true;
                    // Assigned only after every field is read, so a partially filled item is never
                    // returned.
                    zwrot = Item;
                }

            }
            catch
            {
            }
            // Closing the reader before returning releases the product connection for the next
            // command, such as the next Search call in the export loops.
            if (DR != null)
            {
                if (!DR.IsClosed) { DR.Close(); }
                DR.Dispose();
            }

            CMD.Dispose();
            return zwrot;

        }

        /// <summary>
        /// Returns every column of this document's lines from the shared orders connection, with
        /// the table chosen by TrybStacji.
        /// </summary>
        public DataTable WszystkiePozycje()
        {
            DataTable res = new DataTable();
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            CMD.CommandText = "SELECT     * FROM    pozycjeinw WHERE idDok=@idDok";
            if (TrybStacji) { CMD.CommandText = "SELECT     * FROM    pozycjesp WHERE idDok=@idDok"; }
            
            CMD.Parameters.AddWithValue("@idDok", idDok);
           
            res = new Jalvezo.JalvezoSQLite().FillDataTableSQL(CMD);
            CMD.Dispose();
            return (res);

        }


        /// <summary>
        /// Same query, but on a connection the caller supplies and keeps owning; the command is
        /// disposed, the connection is left open.
        /// </summary>
        public DataTable WszystkiePozycje(SqliteConnection sqlcon)
        {
            DataTable res = new DataTable();
            SqliteCommand CMD = new SqliteCommand("", sqlcon);
            CMD.CommandText = "SELECT     * FROM    pozycjeinw WHERE idDok=@idDok";
            if (TrybStacji) { CMD.CommandText = "SELECT     * FROM    pozycjesp WHERE idDok=@idDok"; }

            CMD.Parameters.AddWithValue("@idDok", idDok);

            res = new Jalvezo.JalvezoSQLite().FillDataTableSQL(CMD);
            CMD.Dispose();
            return (res);

        }

        /// <summary>
        /// Deletes by line id alone, without checking idDok, so any line id in the chosen table can
        /// be removed. Success means the statement ran, even if no row matched.
        /// </summary>
        public bool UsunPozycje(int idpozycji)
        {
            bool res = true;

            SqliteCommand CMD = new SqliteCommand("DELETE FROM pozycjeinw WHERE id=@id", Program.SqlConnZamowienia);
            if (TrybStacji) { CMD.CommandText = "DELETE FROM pozycjesp WHERE id=@id"; }
            CMD.Parameters.AddWithValue("@id", idpozycji);

            try
            {
                CMD.ExecuteNonQuery();

            }
            catch { res = false; }
            CMD.Dispose();
            return res;
        }
        /// <summary>
        /// Overwrites both ilosc and ilecoli with the same new value rather than adding to them: a
        /// line with ilosc 5 given 2 ends with ilosc 2 and ilecoli 2. It returns true even when the
        /// id matches no row.
        /// </summary>
        public bool ZMienIloscPozycji(int IdPozycje, decimal  nowa_ilosc)
        {
            bool res = true;

            SqliteCommand CMD = new SqliteCommand("update pozycjeinw set ilosc=@ilecoli,ilecoli=@ilecoli WHERE id=@id", Program.SqlConnZamowienia);
            if (TrybStacji) { CMD.CommandText = "update pozycjesp set ilosc=@ilecoli,ilecoli=@ilecoli WHERE id=@id"; }

            CMD.Parameters.AddWithValue("@id", IdPozycje);
            CMD.Parameters.AddWithValue("@ilecoli", nowa_ilosc);
            
            try
            {
                CMD.ExecuteNonQuery();

            }
            catch { res = false; }
            CMD.Dispose();
            return res;

        }
        /// <summary>
        /// Loads the header by id from the shared connection. On success every field is replaced
        /// and true is returned. When no row exists the object is unchanged and false is returned.
        /// A read error after idDok is assigned, such as a NULL opis, leaves idDok changed while
        /// the result is false.
        /// </summary>
        public bool Wczytaj(int _id)
        {
            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            CMD.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumentyinw WHERE IdDok=@IdDok";
            if (TrybStacji) { CMD.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumentysp WHERE IdDok=@IdDok"; }
            CMD.Parameters.AddWithValue("@IdDok", _id);

            // Query errors here are not caught and reach the caller; only errors while reading the
            // row are swallowed.
            SqliteDataReader DR = CMD.ExecuteReader();
            try
            {
                if (DR.Read())
                {
                    this.idDok = _id;
                    this.opis = DR.GetString(1);
                    this.flaga = DR.GetInt32(2);
                    this.typ = DR.GetInt32(3);
                    this.dataUtworzenia = DR.GetDateTime(4);
                    this.dataRealizacji = DR.GetDateTime(5);
                    res = true;
                }
            }
            catch { }
            if (DR != null)
            {
                if (!DR.IsClosed) { DR.Close(); }   
                DR.Dispose();
            }
            CMD.Dispose();
            return res;

        }
        /// <summary>
        /// Same loading rules as Wczytaj(int), but on a connection the caller owns.
        /// </summary>
        public bool Wczytaj(int _id, SqliteConnection sqlcon)
        {
            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", sqlcon);
            CMD.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumentyinw WHERE IdDok=@IdDok";
            if (TrybStacji) { CMD.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumentysp WHERE IdDok=@IdDok"; }
            CMD.Parameters.AddWithValue("@IdDok", _id);

            SqliteDataReader DR = CMD.ExecuteReader();
            try
            {
                if (DR.Read())
                {
                    this.idDok = _id;
                    this.opis = DR.GetString(1);
                    this.flaga = DR.GetInt32(2);
                    this.typ = DR.GetInt32(3);
                    this.dataUtworzenia = DR.GetDateTime(4);
                    this.dataRealizacji = DR.GetDateTime(5);
                    res = true;
                }
            }
            catch { }
            if (DR != null)
            {
                if (!DR.IsClosed) { DR.Close(); }
                DR.Dispose();
            }
            CMD.Dispose();
            return res;

        }

        /// <summary>
        /// Finds a header by exact start timestamp, description and type instead of by id, and
        /// takes idDok from the row. If several headers match, the first row SQLite returns is
        /// used. A timestamp that differs in any stored component does not match.
        /// </summary>
        public bool Wczytaj(DateTime data_start,enumTypZamowienia typ,string opis)
        {
            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            CMD.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumentyinw WHERE data_start=@data_start AND opis=@opis AND typ=@typ";
            if (TrybStacji) { CMD.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumentysp WHERE data_start=@data_start AND opis=@opis AND typ=@typ"; }
            CMD.Parameters.AddWithValue("@data_start", data_start);
            CMD.Parameters.AddWithValue("@opis", opis);
            CMD.Parameters.AddWithValue("@typ", (int)typ);
            

            SqliteDataReader DR = CMD.ExecuteReader();
            try
            {
                if (DR.Read())
                {
                    this.idDok = DR.GetInt32(0);
                    this.opis = DR.GetString(1);
                    this.flaga = DR.GetInt32(2);
                    this.typ = DR.GetInt32(3);
                    this.dataUtworzenia = DR.GetDateTime(4);
                    this.dataRealizacji = DR.GetDateTime(5);
                    res = true;
                }
            }
            catch
            {
            }
            if (DR != null)
            {
                if (!DR.IsClosed) { DR.Close(); }
                DR.Dispose();
            }
            CMD.Dispose();
            return res;

        }

        /// <summary>
        /// Dodaje pozycje do bazy danych z informacja o tym czy sprawdzac czy nie ma takiego towaru w SBa
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="ilosc"></param>
        /// <param name="ilewcoli"></param>
        /// <param name="itmdostawy"></param>
        /// <param name="probuj_aktualizowac"></param>
        /// <returns></returns>
        internal bool DodajPozycje(ClassItem Item, decimal  ilosc, int ilewcoli,  string itmdostawy, bool probuj_aktualizowac)
        {
            // Station documents therefore keep one line per EAN; inventory documents called with
            // false get a separate line for each scan.
            if (TrybStacji) { probuj_aktualizowac = true; }
            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            int rec = 0;
            if (probuj_aktualizowac)
            {
                CMD.CommandText = "select COUNT(id) FROM pozycjeinw WHERE ean=@ean AND idDok=@idDok";
                if(TrybStacji){ CMD.CommandText = "select COUNT(id) FROM pozycjesp WHERE ean=@ean AND idDok=@idDok";}
          
                CMD.Parameters.AddWithValue("@ean", Item.EAN);
                CMD.Parameters.AddWithValue("@IdDok", idDok);
                try
                {
                    // If the count fails, rec stays 0 and the method falls through to inserting,
                    // which can create a second line for an EAN already present.
                    rec =Convert.ToInt32( CMD.ExecuteScalar());
                }
                catch { }
                // Clears the count parameters so the insert or update below binds only its own
                // set.
                CMD.Parameters.Clear();
            }

            if (rec == 0)
            {
                if (TrybStacji)
                {
                    // Station lines also store purchase and sale prices, VAT, dvl and the station
                    // stock from Item.Stan2; cenaorg always starts at 0.
                    CMD.CommandText = "INSERT INTO pozycjesp(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,infod,cn,cb,vat,cenaorg,stanstacja,dvl) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@infod,@cn,@cb,@vat,@cenaorg,@stanstacja,@dvl)";
                    CMD.Parameters.AddWithValue("@cn", Item.CenaZakupu);
                    CMD.Parameters.AddWithValue("@cb",Item.CenaSprzedazy );
                    CMD.Parameters.AddWithValue("@cenaorg",0);
                    CMD.Parameters.AddWithValue("@stanstacja", Item.Stan2);
                    CMD.Parameters.AddWithValue("@dvl", Item.dvl);
                    CMD.Parameters.AddWithValue("@vat", Item.vat);


                }
                else
                {
                CMD.CommandText ="INSERT INTO pozycjeinw(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,infod) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@infod)";
            }

                CMD.Parameters.AddWithValue("@IdDok", idDok);
                CMD.Parameters.AddWithValue("@ean", Item.EAN);
                // Every character with code 128 is removed from the name before storing it.
                CMD.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace(((char)128).ToString(),""));
                // New lines start with ilecoli 0 and minilosc 1; ilosc carries the counted amount.
                CMD.Parameters.AddWithValue("@ilecoli", 0);
                CMD.Parameters.AddWithValue("@ilewcoli", ilewcoli);
                CMD.Parameters.AddWithValue("@ilosc", ilosc);
                CMD.Parameters.AddWithValue("@minilosc", 1);
                CMD.Parameters.AddWithValue("@itmdostawy", itmdostawy);
                CMD.Parameters.AddWithValue("@infod", "");

            }
            else
            {
                // Adds to the existing amount: a line holding 2 given 3 ends at 5. ilecoli is
                // incremented by 0 and so stays as it was.
                CMD.CommandText = "update pozycjeinw SET ilecoli=ilecoli+@ilecoli,ilosc=ilosc+@ilosc WHERE ean=@ean AND idDok=@idDok";
                if (TrybStacji) { CMD.CommandText = "update pozycjesp SET ilecoli=ilecoli+@ilecoli,ilosc=ilosc+@ilosc WHERE ean=@ean AND idDok=@idDok"; }
                CMD.Parameters.AddWithValue("@ean", Item.EAN);
                CMD.Parameters.AddWithValue("@ilecoli", 0);
                CMD.Parameters.AddWithValue("@ilosc", ilosc);
                CMD.Parameters.AddWithValue("@IdDok", idDok);
            }


            try
            {
                CMD.ExecuteNonQuery();
                res = true;
            }
            catch
            {
            }
            CMD.Dispose();
            return res;
        }


        /// <summary>
        /// Same insert-or-accumulate logic as the ClassItem overload, for station items. The
        /// station insert stores Item.Stan as stanstacja and has no dvl column, so dvl is left to
        /// the table default.
        /// </summary>
        internal bool DodajPozycje(ClassItemStacjaPaliw Item, decimal ilosc, int ilewcoli, string itmdostawy, bool probuj_aktualizowac)
        {
            if (TrybStacji) { probuj_aktualizowac = true; }
            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            int rec = 0;
            if (probuj_aktualizowac)
            {
                CMD.CommandText = "select COUNT(id) FROM pozycjeinw WHERE ean=@ean AND idDok=@idDok";
                if (TrybStacji) { CMD.CommandText = "select COUNT(id) FROM pozycjesp WHERE ean=@ean AND idDok=@idDok"; }

                CMD.Parameters.AddWithValue("@ean", Item.Ean );
                CMD.Parameters.AddWithValue("@IdDok", idDok);
                try
                {
                    rec = Convert.ToInt32(CMD.ExecuteScalar());
                }
                catch { }
                CMD.Parameters.Clear();
            }

            if (rec == 0)
            {
                if (TrybStacji)
                {
                    CMD.CommandText = "INSERT INTO pozycjesp(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,infod,cn,cb,vat,cenaorg,stanstacja) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@infod,@cn,@cb,@vat,@cenaorg,@stanstacja)";
                    CMD.Parameters.AddWithValue("@cn", Item.CenaZakupu);
                    CMD.Parameters.AddWithValue("@cb", Item.CenaSprzedazy);
                    CMD.Parameters.AddWithValue("@cenaorg", 0);
                    CMD.Parameters.AddWithValue("@stanstacja", Item.Stan);
                    
                    CMD.Parameters.AddWithValue("@vat", Item.Vat);


                }
                else
                {
                    CMD.CommandText = "INSERT INTO pozycjeinw(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,infod) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@infod)";
                }

                CMD.Parameters.AddWithValue("@IdDok", idDok);
                CMD.Parameters.AddWithValue("@ean", Item.Ean);
                CMD.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace(((char)128).ToString(), ""));
                CMD.Parameters.AddWithValue("@ilecoli", 0);
                CMD.Parameters.AddWithValue("@ilewcoli", ilewcoli);
                CMD.Parameters.AddWithValue("@ilosc", ilosc);
                CMD.Parameters.AddWithValue("@minilosc", 1);
                CMD.Parameters.AddWithValue("@itmdostawy", itmdostawy);
                CMD.Parameters.AddWithValue("@infod", "");

            }
            else
            {
                CMD.CommandText = "update pozycjeinw SET ilecoli=ilecoli+@ilecoli,ilosc=ilosc+@ilosc WHERE ean=@ean AND idDok=@idDok";
                if (TrybStacji) { CMD.CommandText = "update pozycjesp SET ilecoli=ilecoli+@ilecoli,ilosc=ilosc+@ilosc WHERE ean=@ean AND idDok=@idDok"; }
                CMD.Parameters.AddWithValue("@ean", Item.Ean);
                CMD.Parameters.AddWithValue("@ilecoli", 0);
                CMD.Parameters.AddWithValue("@ilosc", ilosc);
                CMD.Parameters.AddWithValue("@IdDok", idDok);
            }


            try
            {
                CMD.ExecuteNonQuery();
                res = true;
            }
            catch
            {
            }
            CMD.Dispose();
            return res;
        }

        /// <summary>
        /// Deletes every row of etykiety, not only rows of this document; errors are ignored.
        /// </summary>
        internal void WyczyscEtykiety()
        {
            SqliteCommand CMD = new SqliteCommand("delete from etykiety", Program.SqlConnZamowienia);
            try
            {
                CMD.ExecuteNonQuery();
            }
            catch
            {
            }
            CMD.Dispose();
        }
        /// <summary>
        /// Always inserts a new label row, so repeated calls for one product give repeated rows.
        /// The quantity is 0, the product's ITM8 goes into itmdostawy, and the sale price into
        /// cenas.
        /// </summary>
        internal bool DodajEtykiete(ClassItem Item, string  rodzaj)
        {

            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);

            CMD.CommandText = "INSERT INTO etykiety(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";
            

            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@ean", Item.EAN);
            CMD.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace(((char)128).ToString(), ""));
            CMD.Parameters.AddWithValue("@ilecoli", 0);
            CMD.Parameters.AddWithValue("@ilewcoli", 0);
            CMD.Parameters.AddWithValue("@ilosc", 0);
            CMD.Parameters.AddWithValue("@minilosc", 0);
            CMD.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            CMD.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy );
            CMD.Parameters.AddWithValue("@rodzaj", rodzaj);
          

            try
            {
                CMD.ExecuteNonQuery();
                res = true;
            }
            catch
            {
            }
            CMD.Dispose();
            return res;
        }
        /// <summary>
        /// Same label insert as the overload above, but with the caller's quantity instead of 0.
        /// </summary>
        internal bool DodajEtykiete(ClassItem Item, string rodzaj,int ilosc)
        {

            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);

            CMD.CommandText = "INSERT INTO etykiety(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";


            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@ean", Item.EAN);
            CMD.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace(((char)128).ToString(), ""));
            CMD.Parameters.AddWithValue("@ilecoli", 0);
            CMD.Parameters.AddWithValue("@ilewcoli", 0);
            CMD.Parameters.AddWithValue("@ilosc", ilosc );
            CMD.Parameters.AddWithValue("@minilosc", 0);
            CMD.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            CMD.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            CMD.Parameters.AddWithValue("@rodzaj", rodzaj);


            try
            {
                CMD.ExecuteNonQuery();
                res = true;
            }
            catch
            {
            }
            CMD.Dispose();
            return res;
        }
        /// <summary>
        /// Accumulates a refill quantity per EAN across the whole uzupelnienie table, without
        /// filtering by document. If an existing row is updated, for example 4 plus 2 becoming 6,
        /// it returns true without inserting. A new row is inserted only when the update touched no
        /// row or failed, and it carries this document's id.
        /// </summary>
        internal bool DodajUzupelnienie(ClassItem Item,int ilosc)
        {

            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);

            int rec=0;
            try
            {
                CMD.CommandText = "UPDATE uzupelnienie SET ilosc=ilosc+@ilosc WHERE ean=@ean";
                CMD.Parameters.AddWithValue("@ean", Item.EAN);
                CMD.Parameters.AddWithValue("@ilosc", ilosc);
                
                // ExecuteNonQuery returns the number of rows changed, and 0 is the signal to
                // insert. If the update throws, rec also stays 0 and an insert is attempted.
                rec = CMD.ExecuteNonQuery();
            }
            catch
            {
            }
            if (rec == 0)
            {
                CMD.Parameters.Clear();
                CMD.CommandText = "INSERT INTO uzupelnienie(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";


                CMD.Parameters.AddWithValue("@IdDok", idDok);
                CMD.Parameters.AddWithValue("@ean", Item.EAN);
                CMD.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace(((char)128).ToString(), ""));
                CMD.Parameters.AddWithValue("@ilecoli", 0);
                CMD.Parameters.AddWithValue("@ilewcoli", 0);
                CMD.Parameters.AddWithValue("@ilosc", ilosc);
                CMD.Parameters.AddWithValue("@minilosc", 0);
                // In this table the itmdostawy column receives the product brand (Marka), not the
                // ITM8 code used by labels and losses.
                CMD.Parameters.AddWithValue("@itmdostawy", Item.Marka );
                CMD.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
                CMD.Parameters.AddWithValue("@rodzaj", "");
                

                try
                {
                    CMD.ExecuteNonQuery();
                    res = true;
                }
                catch
                {
                }
            }
            else
            {
                res = true;
                
            }

            CMD.Dispose();
            return res;
        }
        /// <summary>
        /// Records one loss row per call, with no merging of repeats, and the caller-chosen kind in
        /// rodzaj.
        /// </summary>
        internal bool DodajStrate(ClassItem Item, decimal _ilosc,  string _rodzaj)
        {

            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);

            CMD.CommandText = "INSERT INTO straty(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";


            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@ean", Item.EAN);
            CMD.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace(((char)128).ToString(), ""));
            CMD.Parameters.AddWithValue("@ilecoli", 0);
            CMD.Parameters.AddWithValue("@ilewcoli", 0);
            CMD.Parameters.AddWithValue("@ilosc", _ilosc);
            CMD.Parameters.AddWithValue("@minilosc", 0);
            CMD.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            CMD.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            CMD.Parameters.AddWithValue("@rodzaj", _rodzaj );


            try
            {
                CMD.ExecuteNonQuery();
                res = true;
            }
            catch
            {
            }
            CMD.Dispose();
            return res;
        }

        /// <summary>
        /// Extended loss record: it also stores the operator, a separate brand value, the purchase
        /// price given by the caller, and the local time of the call from DateTime.Now.
        /// </summary>
        internal bool DodajStrate(ClassItem Item, decimal _ilosc, string _rodzaj,string oper,string marka,decimal _czakup)
        {

            bool res = false;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);

            CMD.CommandText = "INSERT INTO straty(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj,operator,marka,data,czakup) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj,@operator,@marka,@data,@czakup)";


            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@ean", Item.EAN);
            CMD.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace(((char)128).ToString(), ""));
            CMD.Parameters.AddWithValue("@ilecoli", 0);
            CMD.Parameters.AddWithValue("@ilewcoli", 0);
            CMD.Parameters.AddWithValue("@ilosc", _ilosc);
            CMD.Parameters.AddWithValue("@minilosc", 0);
            CMD.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            CMD.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            CMD.Parameters.AddWithValue("@rodzaj", _rodzaj);
            CMD.Parameters.AddWithValue("@operator", oper);
            CMD.Parameters.AddWithValue("@marka", marka);
            CMD.Parameters.AddWithValue("@data", DateTime.Now);
            CMD.Parameters.AddWithValue("@czakup", _czakup);


            try
            {
                CMD.ExecuteNonQuery();
                res = true;
            }
            catch
            {
            }
            CMD.Dispose();
            return res;
        }
        /// <summary>
        /// Looks up this document's line for an EAN. id is first set to -1, so -1 after the call
        /// means no line was found or reading failed. The other ref arguments are written only when
        /// a row is read and otherwise keep the caller's values. With several matching lines, the
        /// first row SQLite returns is used.
        /// </summary>
        public void ZnajdzPozycje(string  ean, ref int id, ref decimal ilosc, ref string _nazwa, ref string _itm8)
        {
            id = -1;
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            CMD.CommandText = "SELECT id,ilosc,nazwa,itmdostawy FROM pozycjeinw  WHERE IdDok=@IdDok AND ean=@ean";
            if (TrybStacji) { CMD.CommandText = "SELECT id,ilosc,nazwa,itmdostawy FROM pozycjesp  WHERE IdDok=@IdDok AND ean=@ean"; }
          
            
            CMD.Parameters.AddWithValue("@IdDok", idDok);
          
            CMD.Parameters.AddWithValue("@ean", ean);
          
            // Errors in running the query reach the caller; errors while reading columns, such as
            // a NULL nazwa, are swallowed after id may already be set.
            SqliteDataReader DR = CMD.ExecuteReader();
            try
            {
                if (DR.Read())
                {
                    id = DR.GetInt32(0);
                    ilosc = DR.GetDecimal (1);
                    _nazwa = DR.GetString(2);
                    _itm8 = DR.GetString(3);
                }
            }
            catch { }
            if (DR != null)
            {
                if (!DR.IsClosed) { DR.Close(); }
              
                DR.Dispose();
            }

            CMD.Dispose();
            
        }

        /// <summary>
        /// Reverse lookup by line id within this document. No ref argument is reset, so when no row
        /// matches, all of them keep the caller's values, and the caller must compare them with
        /// what it passed in to detect a miss.
        /// </summary>
        public void ZnajdzPozycje(ref string ean, int id, ref int ilecoli,ref decimal ilosc,ref string nazwa)
        {
            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            CMD.CommandText = "SELECT id,ilecoli,nazwa,ean,ilosc FROM pozycjeinw  WHERE IdDok=@IdDok AND id=@id";
            if (TrybStacji) { CMD.CommandText = "SELECT id,ilecoli,nazwa,ean,ilosc FROM pozycjesp WHERE IdDok=@IdDok AND id=@id"; }
            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@id", id);

            SqliteDataReader DR = CMD.ExecuteReader();
            try
            {
                if (DR.Read())
                {
                    ean = DR.GetString(3);
                    nazwa = DR.GetString(2);
                    ilosc = DR.GetDecimal(4);
                    ilecoli = DR.GetInt32(1);
                }
            }
            catch { }
            if (DR != null)
            {
                if (!DR.IsClosed) { DR.Close(); }
               
                DR.Dispose();
            }

            CMD.Dispose();
        }
        /// <summary>
        /// Builds display text for the quantity of an EAN in this document. It shows the sum and,
        /// outside station mode, each line's amount, newest first. Example: lines with ids 1 and 2
        /// holding 2 and 3 give "W dokumencie: 5\nΣ= 3| 2". Numbers are formatted with the current
        /// culture.
        /// </summary>
        public string IloscDokument(string ean)
        {
            decimal ilosc = 0;

            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            CMD.CommandText = "SELECT SUM(ilosc) FROM pozycjeinw  WHERE IdDok=@IdDok AND ean=@ean";
            if (TrybStacji) { CMD.CommandText = "SELECT SUM(ilosc) FROM pozycjesp  WHERE IdDok=@IdDok AND ean=@ean"; }
            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@ean", ean);
            try
            {
                // SUM over no rows returns NULL; converting DBNull throws, the error is caught,
                // and ilosc stays 0.
                ilosc = Convert.ToDecimal (CMD.ExecuteScalar  ());

            }
            catch { }

          

            string lista = "";
            CMD.CommandText = "SELECT ilosc FROM pozycjeinw  WHERE IdDok=@IdDok AND ean=@ean ORDER by id DESC";
            if (TrybStacji) { CMD.CommandText = "SELECT ilosc FROM pozycjesp  WHERE IdDok=@IdDok AND ean=@ean ORDER by id DESC"; }
           
            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@ean", ean);
            SqliteDataReader DR = CMD.ExecuteReader();
            try
            {
                while (DR.Read())
                {
                    // Each amount is followed by "| "; the two trailing characters are cut
                    // afterwards, and only a non-empty list gets the "Σ= " prefix.
                    lista = lista + DR.GetDecimal(0).ToString() + "| " ;
                }
                if (lista!="")
                {
                    lista=lista.Substring(0,lista.Length -2);
                    lista = "Σ= "+ lista;
                }
            }
            catch { }
            if (DR != null)
            {
                if (!DR.IsClosed) { DR.Close(); }
                  
                DR.Dispose();
            }

            CMD.Dispose();
            // A zero total always includes the list, which is empty when there are no lines. A
            // non-zero total includes it only outside station mode. The format "0.###" drops
            // trailing zeros, so 2.50 shows as "2.5".
            if (ilosc == 0)
            {
                return "W dokumencie: " + ilosc.ToString("0.###") + "\n" + lista;
            }
            else
            {
                if (TrybStacji)
                {
                    return "W dokumencie: " + ilosc.ToString("0.###");
                }
                else
                {
                    return "W dokumencie: " + ilosc.ToString("0.###") + "\n" + lista;
                }
            }
        }

        /// <summary>
        /// Outside station mode it sums the EAN across every inventory document, ignoring idDok,
        /// and returns text starting with a newline so it can be appended to IloscDokument. In
        /// station mode the query runs but the result is discarded and an empty string is returned.
        /// </summary>
        public string IloscDokumentyWszystkie(string ean)
        {
            decimal ilosc = 0;

            SqliteCommand CMD = new SqliteCommand("", Program.SqlConnZamowienia);
            CMD.CommandText = "SELECT SUM(ilosc) FROM pozycjeinw  WHERE ean=@ean";
            if (TrybStacji) { CMD.CommandText = "SELECT SUM(ilosc) FROM pozycjesp  WHERE IdDok=@IdDok AND ean=@ean"; }
            
            
            // @IdDok is bound even when the inventory query does not reference it; the unused
            // parameter has no effect on the result.
            CMD.Parameters.AddWithValue("@IdDok", idDok);
            CMD.Parameters.AddWithValue("@ean", ean);
            try
            {
                ilosc = Convert.ToDecimal(CMD.ExecuteScalar());

            }
            catch { }
            string lista = "";



            lista = "\nΣ wszystkie dokumenty: " + ilosc.ToString("0.###");

            CMD.Dispose();
            if (TrybStacji) { lista = ""; }
            return lista;
        }
        /// <summary>
        /// Sets bits without clearing any: flaga 1 with wartosc 4 becomes 5 in both the table and
        /// the object, and there is no way here to remove a bit. The field is updated whenever the
        /// statement runs without error, even if no header row matched idDok.
        /// </summary>
        public void SetFlaga(int wartosc)
        {
            SqliteCommand CMD = new SqliteCommand("update dokumentyinw set flaga=(flaga|@flaga) WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            if (TrybStacji) { CMD.CommandText = "update dokumentysp set flaga=(flaga|@flaga) WHERE IdDok=@iddok"; }
            CMD.Parameters.AddWithValue("@iddok", idDok);
            CMD.Parameters.AddWithValue("@flaga", (wartosc));
            try
            {
                CMD.ExecuteNonQuery();
                flaga = flaga | wartosc;
            }
            catch { }
            CMD.Dispose();
        }

        /// <summary>
        /// Stores the completion date in the header and mirrors it into the field only when the
        /// update does not throw.
        /// </summary>
        public void SetDataRealizacji(DateTime koniec)
        {
            SqliteCommand CMD = new SqliteCommand("update dokumentyinw set data_end=@koniec WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            if (TrybStacji) { CMD.CommandText = "update dokumentysp set data_end=@koniec WHERE IdDok=@iddok"; }
            CMD.Parameters.AddWithValue("@koniec", koniec);
            CMD.Parameters.AddWithValue("@iddok", idDok);

            try
            {
                CMD.ExecuteNonQuery();
                dataRealizacji = koniec;
            }
            catch { }
            CMD.Dispose();
        }

        /// <summary>
        /// Stores the start date in the header and mirrors it into the field only when the update
        /// does not throw. Wczytaj(DateTime, ...) matches on this exact value.
        /// </summary>
        public void SetDataUtworzenia(DateTime data_start)
        {
            SqliteCommand CMD = new SqliteCommand("update dokumentyinw set data_start=@data_start WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            if (TrybStacji) { CMD.CommandText = "update dokumentysp set data_start=@data_start WHERE IdDok=@iddok"; }
            CMD.Parameters.AddWithValue("@data_start", data_start);
            CMD.Parameters.AddWithValue("@iddok", idDok);
            try
            {
                CMD.ExecuteNonQuery();
                dataUtworzenia = data_start;

            }
            catch { }
            CMD.Dispose();
        }

        /// <summary>
        /// Descriptions are cut to their first 40 characters before saving: a 45-character text is
        /// stored as 40. A null argument throws on Length before any query runs.
        /// </summary>
        public void SetOpis(string _opis)
        {
            if (_opis.Length > 40)
            {
                _opis = _opis.Substring(0, 40);
            }
            SqliteCommand CMD = new SqliteCommand("update dokumentyinw set opis=@opis WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            if (TrybStacji) { CMD.CommandText = "update dokumentysp set opis=@opis WHERE IdDok=@iddok"; }
            CMD.Parameters.AddWithValue("@opis", _opis );
            CMD.Parameters.AddWithValue("@iddok", idDok);
            try
            {
                CMD.ExecuteNonQuery();
                // The field receives the truncated text, so it always equals what was written to
                // the table.
                opis = _opis;

            }
            catch { }
            CMD.Dispose();
        }
    }
}
