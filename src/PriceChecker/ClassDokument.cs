/*
 * Keeps one order document and its positions in SQLite, with the document row in table dokumenty
 * and the position rows in pozycje. The document row is located through idDok. The Wczytaj
 * overloads fill the in-memory fields from a dokumenty row, and every later query, insert, update
 * and export filters on that idDok. So idDok must be loaded or set before any other call is
 * meaningful. Most methods use the shared connection Program.SqlConnZamowienia; the overloads that
 * take a SqliteConnection run the same SQL on another database. Side tables etykiety, uzupelnienie
 * and straty are written through the same connection, and ZapiszDoPliku enriches positions with
 * stock data looked up in towary through Program.SqlConnTowary.
 */
using System;

using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;
using System.Data;
using Ecadencier;

namespace PriceChecker
{
    /// <summary>
    /// All six instance fields are plain values, so serialization captures the header only;
    /// positions stay in the database and are re-read on demand through idDok.
    /// </summary>
    [Serializable]
    public class ClassDokument
    {
        /// <summary>
        /// Key of the row in dokumenty and the filter for all pozycje queries; -1 marks an instance
        /// that has not been loaded from or bound to a row.
        /// </summary>
        private int idDok;
        /// <summary>
        /// Mirrors the data_start column: Wczytaj reads it from there, and the two-argument
        /// SetDataRealizacji writes it there.
        /// </summary>
        private DateTime dataUtworzenia;
        /// <summary>
        /// Mirrors the data_end column and is updated only after the database update for it
        /// succeeds.
        /// </summary>
        private DateTime dataRealizacji;
        private string opis;
        /// <summary>
        /// Bit set combined with OR by SetFlaga, so bits can be added here but that method never
        /// clears them.
        /// </summary>
        private int flaga;
        /// <summary>
        /// Stored as an int so it maps straight to the typ column; TypEnum gives the enum view of
        /// the same value.
        /// </summary>
        private int typ;

        /// <summary>
        /// Defaults mean "not loaded": idDok -1 matches no pozycje rows, so the aggregate
        /// properties return 0 and the list queries return no rows until a Wczytaj call or IdDok
        /// assignment.
        /// </summary>
        public ClassDokument()
		{
            idDok = -1;
            opis = "";
            dataUtworzenia = DateTime.MinValue;
            dataRealizacji = DateTime.MinValue;
            flaga = 0;
            typ = 0;
		}
        /// <summary>
        /// Plain cast with no range check, so a typ value stored in the database that has no enum
        /// member still comes back as that number.
        /// </summary>
        public enumTypZamowienia TypEnum { get { return (enumTypZamowienia)typ; } }
        public int Typ
        {
            get
            {
                return typ ;
            }
            set
            {
                typ = value;
            }
        }
        public int Flaga
        {
            get
            {
                return flaga;
            }
            set
            {
                flaga = value;
            }
        }

        public int IdDok
        {
            get
            {
                return idDok;
            }
            set
            {
                idDok = value;
            }
        }

        public DateTime DataUtworzenia
        {
            get
            {
                return dataUtworzenia;
            }
            set
            {
                dataUtworzenia = value;
            }
        }


        public DateTime DataRealizacji
        {
            get
            {
                return dataRealizacji;
            }
            set
            {
                dataRealizacji = value;
            }
        }

        public string Opis
        {
            get
            {
                return opis;
            }
            set
            {
                opis = value;
            }
        }
        /// <summary>
        /// Total pieces over all positions of this document, queried fresh on every get. When there
        /// are no rows SUM yields NULL, ExecuteScalar returns DBNull, Convert.ToDecimal throws, and
        /// the empty catch leaves the result at 0; any other query error also reads as 0.
        /// </summary>
        public Decimal SumaIlosci
        {
            get
            {

                SqliteCommand cmd = new SqliteCommand("SELECT SUM (ilosc) FROM pozycje WHERE idDok=@idDok", Program.SqlConnZamowienia);
                cmd.Parameters.AddWithValue ("@idDok", idDok); 
                decimal v=0;
                try{v= Convert.ToDecimal (cmd.ExecuteScalar ());}catch{};
                cmd.Dispose(); 
                return v;
                
            }
        }
        /// <summary>
        /// Order value as the sum of ilosc times cb per position, for example rows (12 at 1.5) and
        /// (6 at 2) give 18 + 12 = 30. Empty documents and query errors both yield 0 through the
        /// swallowed exception.
        /// </summary>
        public Decimal Wartosc
        {
            get
            {

                SqliteCommand cmd = new SqliteCommand("SELECT SUM (ilosc*cb) FROM pozycje WHERE idDok=@idDok", Program.SqlConnZamowienia);
                cmd.Parameters.AddWithValue("@idDok", idDok);
                decimal v = 0;
                try { v = Convert.ToDecimal(cmd.ExecuteScalar()); } catch { };
                cmd.Dispose();
                return v;

            }
        }
        /// <summary>
        /// Number of position rows, not pieces; a document with one position of 48 pieces counts 1
        /// here while SumaIlosci gives 48.
        /// </summary>
        public int IlePozycji
        {
            get
            {

                SqliteCommand cmd = new SqliteCommand("SELECT COUNT (id) FROM pozycje WHERE idDok=@idDok", Program.SqlConnZamowienia);
                cmd.Parameters.AddWithValue ("@idDok", idDok); 
                int v=0;
                try{v= Convert.ToInt32 (cmd.ExecuteScalar ());}catch{};
                cmd.Dispose(); 
                return v;
                
            }
        }
        /// <summary>
        /// Exports the positions to an XML file with schema. The header values go into the table's
        /// ExtendedProperties, and stock columns are filled per row from Search. The result is
        /// always Powodzenie if the method returns; any failure surfaces as an exception from the
        /// query, column reordering or WriteXml.
        /// </summary>
        public enumRezultatZapisu ZapiszDoPliku(string nazwa)
        {
            SqliteCommand cmd = new SqliteCommand("select * from pozycje WHERE IdDok=@idDok", Program.SqlConnZamowienia);
            // Demo mode caps the export at the first 10 positions that SQLite returns.
            if (Program.Demo == true) cmd.CommandText = "select * from pozycje WHERE IdDok=@idDok LIMIT 10";
            cmd.Parameters.AddWithValue("@idDok", idDok);
            System.Data.DataTable dt = new DataTable();
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(cmd);
        dt.TableName = "dokument";
        // The header values travel as ExtendedProperties rather than columns, so a reader of the
        // file must take them from the schema section written by WriteSchema.
        dt.ExtendedProperties.Add("typ",typ);
        dt.ExtendedProperties.Add("datastart", dataUtworzenia);
        dt.ExtendedProperties.Add("dataend", dataRealizacji);
        dt.ExtendedProperties.Add("opis", opis );
        dt.ExtendedProperties.Add("flaga", flaga );
        // Added as empty columns so that rows whose EAN is not found in towary keep DBNull in them
        // instead of failing.
        dt.Columns.Add("stan", typeof(decimal)); dt.Columns.Add("stan2", typeof(decimal)); 
            dt.Columns.Add("roznica", typeof(decimal));
            dt.Columns.Add("marka", typeof(string));
            dt.Columns.Add("rotacja", typeof(string));
        for (int i = 0; i < dt.Rows.Count; i++)
        {
                // One towary query per position, so export time grows with the number of
                // positions; only rows whose lookup reports Found get stock values.
                ClassItem Item = Search(dt.Rows[i]["ean"].ToString());
                if (Item.Found == true)
                {
                    dt.Rows[i]["stan"] = Item.StanMag;
                    dt.Rows[i]["stan2"] = Item.Stan2;
                    dt.Rows[i]["roznica"] = Item.Roznica;
                    dt.Rows[i]["marka"] = Item.Marka ;
                    dt.Rows[i]["rotacja"] = Item.Rotacja;
                    // Marks the filled row unchanged so the written rows carry no
                    // pending-modification state.
                    dt.Rows[i].AcceptChanges();
                }
        }
        // Fixed column order for the file. Each name must exist in pozycje, because a missing
        // column makes Columns[name] null and the SetOrdinal call then throws. Columns not listed
        // keep their relative order after position 9.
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
        dt.WriteXml(nazwa, XmlWriteMode.WriteSchema);
        return enumRezultatZapisu.Powodzenie;
        }

      /// <summary>
      /// Looks up one product in towary by EAN. When several rows share the EAN, the ORDER BY
      /// priorytet DESC makes the highest-priority row win. On no match or any read error it
      /// returns the fresh ClassItem built first. Found is set true only in this method after every
      /// field has been read, so callers test Found before using the values.
      /// </summary>
      internal ClassItem  Search(string ean)
        {
            ClassItem Item = new ClassItem();
            
            SqliteCommand cmd = new SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica FROM towary WHERE ean=@ean order by priorytet desc", Program.SqlConnTowary);
            cmd.Parameters.AddWithValue("@ean", ean);
              // ExecuteReader runs before the try, so a failing query propagates to the caller;
              // only errors while reading columns are swallowed.
              SqliteDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read() == true)
                {
                    // The row is read into a separate object and copied into Item only at the end,
                    // so a failure on any column leaves the caller with the untouched empty item,
                    // never a half-filled one.
                    ClassItem it = new ClassItem();
                    it.EAN = reader.GetString(0);
                    it.Nazwa = reader.GetString(1);
                    it.cenaSprzedazy = reader.GetDecimal(2);
                    // Stock may be stored as a number or as text. The code tries a typed decimal
                    // first, then text with a comma turned into the separator of a fresh
                    // NumberFormatInfo ("."), so "12,5" becomes "12.5", and finally a general
                    // conversion of the raw value. If all three fail, the outer catch discards the
                    // row.
                    try
                    {
                        it.StanMag = reader.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            it.StanMag = Convert.ToDecimal(reader.GetString(3).Replace(",",new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            it.StanMag = Convert.ToDecimal(reader[3]);
                        }
                    }
                    // Unlike the stock columns, rotacja and the purchase price have no text
                    // fallback; a text or NULL value there throws and the lookup returns an item
                    // that is not found.
                    it.Rotacja = reader.GetDecimal(4);
                    it.COLI = reader.GetString(5);
                    it.Marka = reader.GetString(6);
                    it.cenaZakupu = reader.GetDecimal(7);
                    it.ITM8 = reader.GetString(8);
                    // Same three-step decimal parse as StanMag, applied to stan2.
                    try
                    {
                        it.Stan2 = reader.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            it.Stan2 = Convert.ToDecimal(reader.GetString(9).Replace(",",new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            it.Stan2 = Convert.ToDecimal(reader[9]);
                        }
                    }
                    // Same three-step decimal parse, applied to roznica.
                    try
                    {
                        it.Roznica = reader.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            it.Roznica = Convert.ToDecimal(reader.GetString(10).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch
                        {
                            it.Roznica = Convert.ToDecimal(reader[10]);
                        }
                    }
                    
                    it.Found = true;
                    Item = it;
                    
                }
            }
            catch
            {
               
            }
            // The reader is closed and disposed, and the command disposed, on both success and
            // swallowed failure, because these lines sit after the try/catch.
            if (reader != null)
            {
                if (reader.IsClosed == false) reader.Close();
                reader.Dispose();
            }
            cmd.Dispose();
           
            return Item;
        }
        /// <summary>
        /// Returns every column of this document's positions through the shared order connection;
        /// the DataTable created first is replaced by the one FillDataTableSQL builds.
        /// </summary>
        public DataTable  WszystkiePozycje()
        {
            DataTable dt = new DataTable();
          SqliteCommand cmd=new SqliteCommand ("",Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT     * FROM    pozycje WHERE idDok=@idDok";
            cmd.Parameters.AddWithValue("@idDok", idDok);
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL (cmd);
            cmd.Dispose();
            return dt;
        }
        /// <summary>
        /// Same position query as the parameterless overload but on the connection given, such as a
        /// second order database.
        /// </summary>
        public DataTable WszystkiePozycje(SqliteConnection sqlcon)
        {
            DataTable dt = new DataTable();
            SqliteCommand cmd = new SqliteCommand("",sqlcon);
            cmd.CommandText = "SELECT     * FROM    pozycje WHERE idDok=@idDok";
            cmd.Parameters.AddWithValue("@idDok", idDok);
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(cmd);
            cmd.Dispose();
            return dt;
        }
        /// <summary>
        /// Export shape for a spreadsheet with renamed headers. When ExcelExportTylkoIleColi is
        /// set, the colis count ilecoli is exported under the header "ilosc sztuk" and the piece
        /// count ilosc is left out, so that header then holds colis rather than pieces.
        /// </summary>
        public DataTable WszystkiePozycjeDoExcela()
        {
            DataTable dt = new DataTable();
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT     ean,nazwa,ilecoli as [ilosc colis],ilosc as [ilosc sztuk] FROM    pozycje WHERE idDok=@idDok";
            if (Ecadencier.Klasy.Parametry.ExcelExportTylkoIleColi)
                cmd.CommandText = "SELECT     ean,nazwa,ilecoli as [ilosc sztuk] FROM    pozycje WHERE idDok=@idDok";
            cmd.Parameters.AddWithValue("@idDok", idDok);
            dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(cmd);
            cmd.Dispose();
            return dt;
        }


        /// <summary>
        /// Distinct EANs of this document, taken from column 0 of the result; a product entered as
        /// several positions appears once.
        /// </summary>
        public List<string> ListaEanow
        {
            get
            {
                List<string> sl = new List<string>();
                SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
                cmd.CommandText = "select DISTINCT(ean) FROM pozycje WHERE idDok=@idDok";
                cmd.Parameters.AddWithValue("@idDok", idDok);
                sl = new Jalvezo.JalvezoSQLite().FillListOfString(cmd, 0);
                cmd.Dispose();
                return sl;
            }
        }
        /// <summary>
        /// Same piece total as SumaIlosci but against the connection given; an empty document or
        /// query error returns 0.
        /// </summary>
        public Decimal SumaIlosciTemp(SqliteConnection sqlcon)
        {

            SqliteCommand cmd = new SqliteCommand("SELECT SUM (ilosc) FROM pozycje WHERE idDok=@idDok",sqlcon);
            cmd.Parameters.AddWithValue("@idDok", idDok);
            decimal v = 0;
            try { v = Convert.ToDecimal(cmd.ExecuteScalar()); } catch { };
            cmd.Dispose();
            return v;

        }

        /// <summary>
        /// Same value total as Wartosc, computed on the connection given.
        /// </summary>
        public Decimal WartoscTemp(SqliteConnection sqlcon)
        {
            SqliteCommand cmd = new SqliteCommand("SELECT SUM (ilosc*cb) FROM pozycje WHERE idDok=@idDok", sqlcon);
            cmd.Parameters.AddWithValue("@idDok", idDok);
            decimal v = 0;
            try { v = Convert.ToDecimal(cmd.ExecuteScalar()); } catch { };
            cmd.Dispose();
            return v;
        }

        /// <summary>
        /// Deletes by the position's own id without filtering on idDok, so any position in the
        /// table can be removed. Returns false only when the delete throws; an id that matches
        /// nothing still returns true.
        /// </summary>
        public bool UsunPozycje(int idpozycji)
        {
            bool rt = true;
            SqliteCommand cmd = new SqliteCommand("DELETE FROM pozycje WHERE id=@id", Program.SqlConnZamowienia);
            cmd.Parameters.AddWithValue("@id", idpozycji);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                rt=false;
            }
            cmd.Dispose();
            return rt;

        }//func

        /// <summary>
        /// Despite its name, nowa_ilosc is the new colis count. The row's ilecoli is set to it and
        /// ilosc is recomputed from the row's stored ilewcoli, for example 3 colis with ilewcoli 6
        /// gives ilosc 18. True means no exception, even if no row matched the id.
        /// </summary>
        public bool ZMienIloscPozycji(int IdPozycje, decimal nowa_ilosc)
        {
            bool rt = true;
            SqliteCommand cmd = new SqliteCommand("update pozycje set ilosc=@ilecoli*ilewcoli,ilecoli=@ilecoli WHERE id=@id", Program.SqlConnZamowienia);
            cmd.Parameters.AddWithValue("@id", IdPozycje);
            cmd.Parameters.AddWithValue("@ilecoli",nowa_ilosc);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                rt = false;
            }
            cmd.Dispose();
            return rt;
        }

    /// <summary>
    /// Loads the header of document _id from the shared connection. Returns true only when a row
    /// was read and all columns parsed. A NULL or mistyped column throws midway, and the fields
    /// assigned before it stay changed while the method returns false.
    /// </summary>
    public bool Wczytaj(int _id)
    {
        bool rt = false;
        SqliteCommand cmd=new SqliteCommand ("",Program.SqlConnZamowienia);
        cmd.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumenty WHERE IdDok=@IdDok";
        cmd.Parameters.AddWithValue("@IdDok",_id);
        SqliteDataReader reader = cmd.ExecuteReader();
        try
        {
            if (reader.Read() == true)
            {
                // idDok is taken from the argument, not the row, so it is set even if a later
                // column read fails.
                idDok = _id;
                opis = reader.GetString(1); flaga = reader.GetInt32(2); typ = reader.GetInt32(3);
                dataUtworzenia = reader.GetDateTime (4); dataRealizacji = reader.GetDateTime(5); 
                rt = true;

            }
        }
        catch
        {
        }
        if (reader != null)
        {
            if (reader.IsClosed == false) reader.Close();
            reader.Dispose();
        }
        cmd.Dispose();
        return rt;
    }
        /// <summary>
        /// Same load as the overload above, but from the connection given.
        /// </summary>
        public bool Wczytaj(int _id, SqliteConnection sqlcon)
        {
            bool rt = false;
            SqliteCommand cmd = new SqliteCommand("", sqlcon);
            cmd.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumenty WHERE IdDok=@IdDok";
            cmd.Parameters.AddWithValue("@IdDok", _id);
            SqliteDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read() == true)
                {
                    idDok = _id;
                    opis = reader.GetString(1); flaga = reader.GetInt32(2); typ = reader.GetInt32(3);
                    dataUtworzenia = reader.GetDateTime(4); dataRealizacji = reader.GetDateTime(5);
                    rt = true;

                }
            }
            catch
            {
            }
            if (reader != null)
            {
                if (reader.IsClosed == false) reader.Close();
                reader.Dispose();
            }
            cmd.Dispose();
            return rt;
        }
        /// <summary>
        /// Finds a document by its start date, description and type, and takes the first matching
        /// row when several exist. The parameters shadow the fields, which is why the assignments
        /// below use this.
        /// </summary>
        public bool Wczytaj(DateTime data_start, enumTypZamowienia typ, string opis)
        {
            bool rt = false;
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT IdDok,opis,flaga ,typ,data_start,data_end FROM dokumenty WHERE data_start=@data_start AND opis=@opis AND typ=@typ";
            cmd.Parameters.AddWithValue("@data_start", data_start);
            cmd.Parameters.AddWithValue("@opis", opis);
            cmd.Parameters.AddWithValue("@typ", (int)typ);
            SqliteDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read() == true)
                {
                    // Here the key comes from the row, since the caller did not know it; this is
                    // the way to recover idDok for a document identified by its header values.
                    idDok = reader.GetInt32(0);
                    this.opis = reader.GetString(1); flaga = reader.GetInt32(2); this.typ = reader.GetInt32(3);
                    dataUtworzenia = reader.GetDateTime(4); dataRealizacji = reader.GetDateTime(5);
                    rt = true;

                }
            }
            catch
            {
            }
            if (reader != null)
            {
                if (reader.IsClosed == false) reader.Close();
                reader.Dispose();
            }
            cmd.Dispose();
            return rt;
        }

        /// <summary>
        /// Adds a product to this document. When probuj_aktualizowac is true and a position with
        /// the same EAN already exists, the colis and pieces are added to that row; otherwise a new
        /// row is inserted. Returns true when the final statement did not throw.
        /// </summary>
        internal bool DodajPozycje(ClassItem Item, int ilecoli, int ilewcoli, string itmdostawy,bool probuj_aktualizowac,decimal cn,decimal cb,int dvl)
        {
            bool rt = false;
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            
            //sprawdzenie czy istnieje juz taka pozycja w dokumencie
            int istnieje = 0;
            // With probuj_aktualizowac false the count is skipped, so istnieje stays 0 and a
            // duplicate EAN row is always inserted.
            if (probuj_aktualizowac == true)
            {
            cmd.CommandText = "select COUNT(id) FROM pozycje WHERE ean=@ean AND idDok=@idDok";
            cmd.Parameters.AddWithValue("@ean", Item.EAN);
            cmd.Parameters.AddWithValue("@IdDok",idDok);
            try
            {
                // A failed count also leaves istnieje at 0, so the code falls back to inserting.
                istnieje = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch
            {
            }
            // Clears the count's parameters so that the insert or update below binds only its own
            // set on the reused command.
            cmd.Parameters.Clear();
            }
            if (istnieje == 0)
            {
                cmd.CommandText = "INSERT INTO pozycje(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,infod,cn,cb,dvl) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@infod,@cn,@cb,@dvl)";
                cmd.Parameters.AddWithValue("@IdDok", idDok);
                cmd.Parameters.AddWithValue("@ean", Item.EAN);
                // Strips the \x80 character from the name before storing it.
                cmd.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
                cmd.Parameters.AddWithValue("@ilecoli", ilecoli);
                cmd.Parameters.AddWithValue("@ilewcoli",ilewcoli);
                // Pieces are derived as colis times pieces per colis, for example 4 colis of 12
                // gives ilosc 48; minilosc is fixed at 1 and infod is empty.
                cmd.Parameters.AddWithValue("@ilosc", ilecoli * ilewcoli);
                cmd.Parameters.AddWithValue("@minilosc",1);
                cmd.Parameters.AddWithValue("@itmdostawy",itmdostawy );
                cmd.Parameters.AddWithValue("@infod","" );
                cmd.Parameters.AddWithValue("@cn",cn);
                cmd.Parameters.AddWithValue("@cb",cb);
                cmd.Parameters.AddWithValue("@dvl",dvl);
            }
            else
            {
                // Increments every matching row of this document by the new colis and pieces, for
                // example an existing 2 colis / 24 plus 4 colis of 12 gives 6 / 72; the stored
                // ilewcoli, name and prices are left as they were.
                cmd.CommandText = "update pozycje SET ilecoli=ilecoli+@ilecoli,ilosc=ilosc+@ilosc WHERE ean=@ean AND idDok=@idDok";
   
                cmd.Parameters.AddWithValue("@ean", Item.EAN);
                cmd.Parameters.AddWithValue("@ilecoli", ilecoli);
                cmd.Parameters.AddWithValue("@ilosc", ilecoli*ilewcoli);
                cmd.Parameters.AddWithValue("@IdDok",idDok);
            }
            try
            {
                cmd.ExecuteNonQuery();
                rt = true;
            }
            catch
            {
            }
            cmd.Dispose();
            return rt;
        }

        /// <summary>
        /// Empties the whole etykiety table, not just this document's rows; errors are ignored and
        /// the caller gets no result.
        /// </summary>
        internal void WyczyscEtykiety()
        {
            SqliteCommand cmd = new SqliteCommand("delete from etykiety", Program.SqlConnZamowienia);
            try { cmd.ExecuteNonQuery(); }
            catch { }
            cmd.Dispose();
        }
        /// <summary>
        /// Appends one label row with no duplicate check, so repeated calls create repeated rows.
        /// Colis fields and minilosc are 0; itmdostawy takes the item's ITM8 and cenas its selling
        /// price.
        /// </summary>
        internal bool DodajEtykiete(ClassItem Item, string rodzaj,int ilosc)
        {
            bool rt = false;
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);

            cmd.CommandText = "INSERT INTO etykiety(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";
         
            
                cmd.Parameters.AddWithValue("@IdDok", idDok);
                cmd.Parameters.AddWithValue("@ean", Item.EAN);
                cmd.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
                cmd.Parameters.AddWithValue("@ilecoli", 0);
                cmd.Parameters.AddWithValue("@ilewcoli", 0);
                cmd.Parameters.AddWithValue("@ilosc", ilosc);
                cmd.Parameters.AddWithValue("@minilosc", 0);
                cmd.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
                cmd.Parameters.AddWithValue("@cenas",Item.CenaSprzedazy);
                cmd.Parameters.AddWithValue("@rodzaj", rodzaj );
          
            try
            {
                cmd.ExecuteNonQuery();
                rt = true;
            }
            catch
            {
            }
            cmd.Dispose();
            return rt;
        }
        
        /// <summary>
        /// Adds a replenishment quantity per EAN as an upsert: it first tries to raise ilosc on an
        /// existing row and inserts only when no row was changed. The update matches on ean alone,
        /// so a row from any document is increased.
        /// </summary>
        internal bool DodajUzupelnienie(ClassItem Item, int ilosc)
        {
            bool rt = false;
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            //sprawdzenie czy istnieje juz taka pozycja w dokumencie
            int istnieje = 0;
            try
            {
            cmd.CommandText = "UPDATE uzupelnienie SET ilosc=ilosc+@ilosc WHERE ean=@ean";
            cmd.Parameters.AddWithValue("@ean", Item.EAN);
            cmd.Parameters.AddWithValue("@ilosc", ilosc);
            
                // ExecuteNonQuery returns the affected-row count, which doubles as the existence
                // test; if the update throws, the count stays 0 and an insert is attempted.
                istnieje=cmd.ExecuteNonQuery();
            }
            catch
            {
            }
            if (istnieje == 0)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "INSERT INTO uzupelnienie(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";


                cmd.Parameters.AddWithValue("@IdDok", idDok);
                cmd.Parameters.AddWithValue("@ean", Item.EAN);
                cmd.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
                cmd.Parameters.AddWithValue("@ilecoli", 0);
                cmd.Parameters.AddWithValue("@ilewcoli", 0);
                cmd.Parameters.AddWithValue("@ilosc", ilosc);
                cmd.Parameters.AddWithValue("@minilosc", 0);
                // In this table itmdostawy is filled with the item's brand, not ITM8 as in the
                // labels and losses tables, and rodzaj is empty.
                cmd.Parameters.AddWithValue("@itmdostawy", Item.Marka);
                cmd.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
                cmd.Parameters.AddWithValue("@rodzaj", "");
                try
                {
                    cmd.ExecuteNonQuery();
                    rt = true;
                }
                catch
                {
                }
            }
            else
            {
                // A successful increment counts as success without any insert.
                rt = true;
            }
            cmd.Dispose();
            return rt;
        }

        /// <summary>
        /// Records a loss of _ilosc for the item, always as a new row, with colis fields and
        /// minilosc 0 and the item's ITM8 and selling price.
        /// </summary>
        internal bool DodajStrate(ClassItem Item, Decimal _ilosc, string _rodzaj)
        {
            bool rt = false;
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);

            cmd.CommandText = "INSERT INTO straty(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";


            cmd.Parameters.AddWithValue("@IdDok", idDok);
            cmd.Parameters.AddWithValue("@ean", Item.EAN);
            cmd.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
            cmd.Parameters.AddWithValue("@ilecoli", 0);
            cmd.Parameters.AddWithValue("@ilewcoli", 0);
            cmd.Parameters.AddWithValue("@ilosc", _ilosc);
            cmd.Parameters.AddWithValue("@minilosc", 0);
            cmd.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            cmd.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            cmd.Parameters.AddWithValue("@rodzaj", _rodzaj);

            try
            {
                cmd.ExecuteNonQuery();
                rt = true;
            }
            catch
            {
            }
       
            cmd.Dispose();
            return rt;
        }


        /// <summary>
        /// Extended loss record that also stores operator, brand, purchase price and the current
        /// local time as data.
        /// </summary>
        internal bool DodajStrate(ClassItem Item, Decimal _ilosc, string _rodzaj,string oper,string marka,Decimal _czakup)
        {
            bool rt = false;
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);

            cmd.CommandText = "INSERT INTO straty(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj,operator,marka,data,czakup) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj,@operator,@marka,@data,@czakup)";


            cmd.Parameters.AddWithValue("@IdDok", idDok);
            // With StratyZapiszPriorytetowy set, the main EAN is stored. Otherwise EAN2 is stored
            // when it is not empty, and EAN is the fallback when it is empty.
            cmd.Parameters.AddWithValue("@ean",Ecadencier.Klasy.Parametry .StratyZapiszPriorytetowy ? Item.EAN : (Item.EAN2 != "" ? Item.EAN2 : Item.EAN));
            cmd.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
            cmd.Parameters.AddWithValue("@ilecoli", 0);
            cmd.Parameters.AddWithValue("@ilewcoli", 0);
            cmd.Parameters.AddWithValue("@ilosc", _ilosc);
            cmd.Parameters.AddWithValue("@minilosc", 0);
            cmd.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            cmd.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            cmd.Parameters.AddWithValue("@rodzaj", _rodzaj);
            cmd.Parameters.AddWithValue("@operator", oper);
            cmd.Parameters.AddWithValue("@marka", marka);
            cmd.Parameters.AddWithValue("@data", DateTime.Now );
            cmd.Parameters.AddWithValue("@czakup", _czakup);
            
            try
            {
                cmd.ExecuteNonQuery();
                rt = true;
            }
            catch
            {
            }

            cmd.Dispose();
            return rt;
        }
        



        /// <summary>
        /// Finds the first position of this document with the given EAN. id is reset to -1 up front
        /// so "not found" is detectable, but ilecoli is left as the caller passed it when nothing
        /// matches.
        /// </summary>
        public void ZnajdzPozycje(string ean,ref  int id,ref int ilecoli)
        {
            id = -1;
            SqliteCommand cmd=new SqliteCommand("",Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT id,ilecoli FROM pozycje  WHERE IdDok=@IdDok AND ean=@ean";
            cmd.Parameters.AddWithValue("@IdDok",idDok);
            cmd.Parameters.AddWithValue("@ean",ean);
            // As in the other readers, a failing ExecuteReader is outside the try and reaches the
            // caller.
            SqliteDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read() == true)
                {
                    id = reader.GetInt32(0);
                    ilecoli = reader.GetInt32(1);
                }
            }
            catch
            {
            }
            if (reader != null)
            {
                if (reader.IsClosed == false) reader.Close();
                reader.Dispose();
            }
            cmd.Dispose();
            
        }

        /// <summary>
        /// Reverse lookup by position id within this document, filling EAN, name, pieces and colis.
        /// When no row matches or a column read fails, the ref arguments keep the values they had
        /// on entry, or those already read before the failure.
        /// </summary>
        public void ZnajdzPozycje(ref string ean, int id, ref int ilecoli,ref decimal ilosc,ref string nazwa)
        {
            SqliteCommand cmd = new SqliteCommand("", Program.SqlConnZamowienia);
            cmd.CommandText = "SELECT id,ilecoli,nazwa,ean,ilosc FROM pozycje  WHERE IdDok=@IdDok AND id=@id";
            cmd.Parameters.AddWithValue("@IdDok", idDok);
            cmd.Parameters.AddWithValue("@id", id);
            SqliteDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read() == true)
                {
                    ean = reader.GetString(3);
                    nazwa = reader.GetString(2);
                    ilosc = reader.GetDecimal(4);
                    ilecoli = reader.GetInt32(1);
                   
                }
            }
            catch
            {
            }
            if (reader != null)
            {
                if (reader.IsClosed == false) reader.Close();
                reader.Dispose();
            }
            cmd.Dispose();

        }
        /// <summary>
        /// ORs wartosc into the stored flags in SQL, then mirrors it in memory only if the update
        /// did not throw. For example, flaga 1 with wartosc 4 becomes 5; bits already set stay set.
        /// </summary>
        public void SetFlaga(int wartosc)
        {
            SqliteCommand cmd = new SqliteCommand("update dokumenty set flaga=(flaga|@flaga) WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            cmd.Parameters.AddWithValue("@iddok", idDok);
            cmd.Parameters.AddWithValue("@flaga", wartosc);
            try
            {
                cmd.ExecuteNonQuery();
                flaga = flaga | wartosc;
            }
            catch
            {
            }
            cmd.Dispose();
        }
        /// <summary>
        /// Changes data_end only; the in-memory value follows only on success, so after a failure
        /// the object keeps the old date.
        /// </summary>
        public void SetDataRealizacji(DateTime koniec)
        {
            SqliteCommand cmd = new SqliteCommand("update dokumenty set data_end=@koniec WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            cmd.Parameters.AddWithValue("@koniec", koniec);
            cmd.Parameters.AddWithValue("@iddok", idDok);
            try
            {
                cmd.ExecuteNonQuery();
                dataRealizacji = koniec;
                
            }
            catch
            {
            }
            cmd.Dispose();
        }

        /// <summary>
        /// Sets both data_start and data_end in one statement, so the pair changes together in the
        /// database, and in memory only when it did not throw.
        /// </summary>
        public void SetDataRealizacji(DateTime poczatek,DateTime koniec)
        {
            SqliteCommand cmd = new SqliteCommand("update dokumenty set data_start=@poczatek,data_end=@koniec WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            cmd.Parameters.AddWithValue("@poczatek", poczatek);
            cmd.Parameters.AddWithValue("@koniec", koniec);
            cmd.Parameters.AddWithValue("@iddok", idDok);
            try
            {
                cmd.ExecuteNonQuery();
                dataUtworzenia = poczatek;
                dataRealizacji = koniec;
                
            }
            catch
            {
            }
            cmd.Dispose();
        }


        /// <summary>
        /// Limits the description to its first 40 characters before saving, so the stored value and
        /// the field both hold the truncated text. A null argument throws on Length before any
        /// database work.
        /// </summary>
        public void SetOpis(string _opis)
        {
            if (_opis.Length > 40) _opis = _opis.Substring(0, 40);
            SqliteCommand cmd = new SqliteCommand("update dokumenty set opis=@opis WHERE IdDok=@iddok", Program.SqlConnZamowienia);
            cmd.Parameters.AddWithValue("@opis", _opis);
            cmd.Parameters.AddWithValue ("@iddok",idDok);
            try
            {
                cmd.ExecuteNonQuery();
                opis = _opis;
                
            }
            catch
            {
            }
            cmd.Dispose();
            
        }

    }//klasa
}
