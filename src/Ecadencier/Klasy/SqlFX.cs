/*
 * Reads and writes the application's SQLite data through static connections on Program:
 * SqlConnTowary for products, promotions and periods, SqlConnTowarySp for the station product
 * table, and SqlConnZamowienia for documents, their positions, labels, price changes, losses,
 * replenishment and extra quantities. Each member builds a SqliteCommand, binds parameters, runs
 * one or a few statements and disposes the command, and nothing here opens or closes a connection,
 * so the connections must be open before any call. Most members catch every exception and return a
 * default of 0, false, an empty table or a blank document object instead. Document creators insert
 * a row and then read last_insert_rowid on the same command, and deleters remove position rows
 * before the document rows they belong to.
 */
using Mono.Data.Sqlite;
using PriceChecker;
using System;
using System.Collections.Generic;
using System.Data;

namespace Ecadencier.Klasy
{
    /// <summary>
    /// Holds no fields; every member works on Program's static connections or on a connection
    /// passed in, so any instance behaves the same as any other.
    /// </summary>
    class SqlFx
    {
        //Towary
        #region TOWARY

        /// <summary>
        /// Sprawdza ilość towarów w bazie
        /// </summary>
        public int ItemsCount
        {
            get
            {
                // Starts at 0 so that a failed query, such as a missing table or an unopened
                // connection, is reported as zero rows rather than as an exception.
                Int32 count = 0;
                SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM towary", Program.SqlConnTowary);
                try
                {
                    // SQLite returns COUNT as a 64-bit integer and Convert.ToInt32 narrows it; an
                    // overflow would throw into the empty catch and leave the result at 0.
                    count = Convert.ToInt32(cnt.ExecuteScalar());
                }
                catch
                {
                }
                // Disposed outside the try so it runs after both success and failure; only the
                // command is released, and the shared connection stays open for other callers.
                cnt.Dispose();
                return count;
            }
        }

        /// <summary>
        /// Ilośc etykiet do wydrukowania
        /// </summary>
        public int IleEtykiet
        {
            get
            {
                Int32 count = 0;
                // The label queue is counted on the orders connection, not on the products
                // connection used by ItemsCount.
                SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM etykiety", Program.SqlConnZamowienia);
                try
                {
                    count = Convert.ToInt32(cnt.ExecuteScalar());
                }
                catch
                {
                }
                cnt.Dispose();
                return count;
            }
        }
        /// <summary>
        /// Counts the rows written by DodajPrzecene and removed one at a time by UsunPrzecene; a
        /// failure is reported as 0, like the counters above.
        /// </summary>
        public int IlePrzeceny
        {
            get
            {
                Int32 count = 0;
                SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM przeceny", Program.SqlConnZamowienia);
                try
                {
                    count = Convert.ToInt32(cnt.ExecuteScalar());
                }
                catch
                {
                }
                cnt.Dispose();
                return count;
            }
        }

        /// <summary>
        /// Ilość towarów w bazie dotyczącej stacji pomiarowych
        /// </summary>
        public int IleTowarySp
        {
            get
            {
                Int32 count = 0;
                // Uses SqlConnTowarySp, the only member of this class that reads that connection.
                SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM towarysp", Program.SqlConnTowarySp);
                try
                {
                    count = Convert.ToInt32(cnt.ExecuteScalar());
                }
                catch
                {
                }
                cnt.Dispose();
                return count;
            }
        }

        #endregion

        /// <summary>
        /// Counts rows, not the summed ilosc: DodajUzupelnienie adds to the existing row for a
        /// repeated EAN, so scanning one item three times still counts as 1.
        /// </summary>
        public int IleKompletacja
        {
            get
            {
                Int32 count = 0;
                SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM uzupelnienie", Program.SqlConnZamowienia);
                try
                {
                    count = Convert.ToInt32(cnt.ExecuteScalar());
                }
                catch
                {
                }
                cnt.Dispose();
                return count;
            }
        }

        /// <summary>
        /// Counts rows written by either DodajStrate overload, since both insert into straty on the
        /// same connection.
        /// </summary>
        public int IleStraty
        {
            get
            {
                Int32 count = 0;
                SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM straty", Program.SqlConnZamowienia);
                try
                {
                    count = Convert.ToInt32(cnt.ExecuteScalar());
                }
                catch
                {
                }
                cnt.Dispose();
                return count;
            }
        }

        /// <summary>
        /// Counts rows in dodatkowe; UsunDodatkoweWszystkie empties that table, after which this
        /// returns 0.
        /// </summary>
        public int IleIlosciDodatkowe
        {
            get
            {
                Int32 count = 0;
                SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM dodatkowe", Program.SqlConnZamowienia);
                try
                {
                    count = Convert.ToInt32(cnt.ExecuteScalar());
                }
                catch
                {
                }
                cnt.Dispose();
                return count;
            }
        }

        /// <summary>
        /// Zwraca dataTable z promocjami zdefiniowanymi na serwerze
        /// </summary>
        /// <param name="_kiedykoniec">0-teraz trwają,1-kończą się dziś,2- kończą się jutro</param>
        /// <returns></returns>
        public DataTable ListaPromocji(int _kiedykoniec)
        {
            // Returned unchanged when the fill fails, so the caller receives an empty table with
            // no columns rather than an exception.
            DataTable dt = new DataTable();
            // For a _kiedykoniec other than 0, 1 or 2 the command text stays empty, and the result
            // then depends on how FillDataTableSQL handles an empty command; if it throws, the
            // empty table above is returned.
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnTowary);
            if (_kiedykoniec == 0)
            {
                // Joins promotions to products on itm8 so each row carries the product's name,
                // codes and supplier. Both dates are reformatted to YYYY-MM-DD. SQLite's Date() is
                // today in UTC, and BETWEEN is inclusive at both ends, so a promotion whose last
                // day is today is still listed as running.
                cnt.CommandText = "Select t.nazwa,t.ean,ps.ean,t.itm8,t.nom,t.dostawca,t.marka,Date(STRFTIME('%Y-%m-%d', ps.data_start)) as [data_start],Date(STRFTIME('%Y-%m-%d', ps.data_end)) as [data_end],t.csprzedazy,ps.stara,ps.nowa from promocjewsystemie ps JOIN towary t ON ps.itm8 = t.itm8\r\nWHERE Date() BETWEEN data_start AND data_end";
            }
            if (_kiedykoniec == 1)
            {
                // Keeps the running-today filter and also requires data_end to be today: on day D,
                // a promotion ending on D is listed here, while one ending on D+1 is listed only
                // by option 2.
                cnt.CommandText = "Select t.nazwa,t.ean,ps.ean,t.itm8,t.nom,t.dostawca,t.marka,Date(STRFTIME('%Y-%m-%d', ps.data_start)) as [data_start],Date(STRFTIME('%Y-%m-%d', ps.data_end)) as [data_end],t.csprzedazy,ps.stara,ps.nowa from promocjewsystemie ps JOIN towary t ON ps.itm8 = t.itm8\r\nWHERE  (Date() BETWEEN data_start AND data_end) AND Date(data_end)=Date('Now','+0 Day')";
            }
            if (_kiedykoniec == 2)
            {
                // Requires data_end to be tomorrow; the BETWEEN test is kept, so a promotion that
                // ends tomorrow but has not started yet is excluded.
                cnt.CommandText = "Select t.nazwa,t.ean,ps.ean,t.itm8,t.nom,t.dostawca,t.marka,Date(STRFTIME('%Y-%m-%d', ps.data_start)) as [data_start],Date(STRFTIME('%Y-%m-%d', ps.data_end)) as [data_end],t.csprzedazy,ps.stara,ps.nowa from promocjewsystemie ps JOIN towary t ON ps.itm8 = t.itm8\r\nWHERE  (Date() BETWEEN data_start AND data_end) AND Date(data_end)=Date('Now','+1 Day')";
            }
            try
            {
                // A new helper instance is created for each call and fills the table from the
                // prepared command.
                dt = new Jalvezo.JalvezoSQLite().FillDataTableSQL(cnt);
            }
            catch
            {
            }
            cnt.Dispose();
            return dt;
        }
        /// <summary>
        /// Ilośc dokumentów inwentaryzacji
        /// </summary>
        /// <returns></returns>
        public int IleInwentury()
        {
            Int32 count = 0;
            // COUNT(idDok) skips rows whose idDok is NULL, so it can be lower than COUNT(*) on the
            // same table.
            SqliteCommand cnt = new SqliteCommand("SELECT COUNT(idDok) FROM dokumentyinw", Program.SqlConnZamowienia);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }
        /// <summary>
        /// Ilośc dokumentów stacji pomiarowych
        /// </summary>
        /// <returns></returns>
        public int IlePezetki()
        {
            Int32 count = 0;
            // Counts dokumentysp, the table that UtworzDokumentInw writes when TrybStacji is true.
            SqliteCommand cnt = new SqliteCommand("SELECT COUNT(idDok) FROM dokumentysp", Program.SqlConnZamowienia);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }
        /// <summary>
        /// Sprawdza ilość wszystkich dokumentów zamówienia
        /// </summary>
        /// <returns></returns>
        public int IleDokumenty()
        {
            Int32 count = 0;
            // Counts every order document of any typ or flaga, so it includes both the standard
            // and the promo counts below.
            SqliteCommand cnt = new SqliteCommand("SELECT COUNT(idDok) FROM dokumenty", Program.SqlConnZamowienia);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }

        /// <summary>
        /// Sprawdza ilość wszystkich dokumentów zamówienie standardowe
        /// </summary>
        /// <returns></returns>
        public int IleDokumentyStandardowe()
        {
            Int32 count = 0;
            // typ holds (int)enumTypZamowienia as stored by UtworzDokumnt; this counts rows stored
            // with the value 0.
            SqliteCommand cnt = new SqliteCommand("SELECT COUNT(idDok) FROM dokumenty WHERE typ=0", Program.SqlConnZamowienia);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }

        /// <summary>
        /// Sprawdza ilość dokumentów promocja
        /// </summary>
        /// <returns></returns>
        public int IleDokumentyPromo()
        {
            Int32 count = 0;
            // Counts rows stored with typ 1, the counterpart of the typ 0 count above.
            SqliteCommand cnt = new SqliteCommand("SELECT COUNT(idDok) FROM dokumenty WHERE typ=1", Program.SqlConnZamowienia);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }

        /// <summary>
        /// Sprawdza ile dokumentów wysłanych
        /// </summary>
        /// <returns></returns>
        public int IleDokumentyWyslane()
        {
            Int32 count = 0;
            // Tests bit value 2 of flaga: a flaga of 3 (binary 11) counts as sent, while a flaga
            // of 1 does not. UstawWszystkieFlagi(2) sets this bit on every document.
            SqliteCommand cnt = new SqliteCommand("select count(idDok) FROM dokumenty WHERE(flaga&2)=2", Program.SqlConnZamowienia);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }

        /// <summary>
        /// Ilość dokumentów do wysłania
        /// </summary>
        /// <returns></returns>
        public int IleDokumentyDoWyslania()
        {
            Int32 count = 0;
            // Counts the complement of IleDokumentyWyslane, but a NULL flaga makes flaga&2 NULL,
            // so such a row satisfies neither comparison and appears in neither count.
            SqliteCommand cnt = new SqliteCommand("select count(idDok) FROM dokumenty WHERE(flaga&2)<>2", Program.SqlConnZamowienia);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }

        /// <summary>
        /// Sprawdza czy istnieją w bazie towary z dodatnią różnicą
        /// </summary>
        public bool SprawdzCzyJestInwentaryzacja
        {
            get
            {
                bool ret = false;
                // LIMIT 1 lets SQLite stop at the first product with a positive roznica, since
                // only whether one exists matters.
                SqliteCommand cnt = new SqliteCommand("", Program.SqlConnTowary);
                cnt.CommandText = "SELECT ean from towary WHERE roznica>0 LIMIT 1";
                try
                {
                    SqliteDataReader sqlReader = null;
                    sqlReader = cnt.ExecuteReader();
                    // Read returns true only when a row came back, which is the sole condition for
                    // returning true.
                    if (sqlReader.Read())
                    {
                        ret = true;
                    }
                    // The reader is closed and disposed before the command is disposed, which
                    // releases the statement on the shared products connection.
                    if (sqlReader != null)
                    {
                        if (!sqlReader.IsClosed)
                        {
                            sqlReader.Close();
                        }
                        sqlReader.Dispose();
                    }
                }
                catch
                {
                }
                cnt.Dispose();
                return ret;
            }
        }

        /// <summary>
        /// Usuwa wszystkie dotychczas wprowadzone ilosci dodatkowe
        /// </summary>
        /// <returns></returns>
        public bool UsunDodatkoweWszystkie()
        {
            // Deleting from an already empty table still succeeds, so this returns true in that
            // case; it returns false only when the statement throws.
            bool b = true;
            SqliteCommand cnt = new SqliteCommand("DELETE FROM dodatkowe", Program.SqlConnZamowienia);
            try
            {
                cnt.ExecuteNonQuery();
                b = true;
            }
            catch
            {
                b = false;
            }
            cnt.Dispose();
            return b;
        }

        /// <summary>
        /// Sprawdza czy istnieje taki dokument
        /// </summary>
        /// <param name="data_start"></param>
        /// <param name="typ"></param>
        /// <returns></returns>
        public bool DokumentIstniejeNowy(DateTime data_start, enumTypZamowienia typ, string opis)
        {
            bool ret = false;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            // A document matches only when all three values are equal. data_start is bound the
            // same way UtworzDokumnt binds it on insert, so an identical DateTime matches, but one
            // that differs only in time of day does not.
            cnt.CommandText = "SELECT COUNT(*) FROM dokumenty WHERE data_start=@data_start AND opis=@opis AND typ=@typ";

            cnt.Parameters.AddWithValue("@data_start", data_start);
            cnt.Parameters.AddWithValue("@opis", opis);
            // The enum is stored and compared as its integer value, so both sides must use the
            // same enumTypZamowienia cast.
            cnt.Parameters.AddWithValue("@typ", (int)typ);

            try
            {
                // Uses > 0 rather than == 1, so two or more matching documents also give true.
                ret = (Convert.ToInt32(cnt.ExecuteScalar()) > 0);
            }
            catch
            {
            }
            cnt.Dispose();
            return ret;
        }

        /// <summary>
        /// Returns the IdDok of a matching document, or 0. With no match ExecuteScalar yields null
        /// and Convert.ToInt32(null) is 0; an exception also leaves 0. When several rows match, the
        /// first row SQLite produces is used, and without ORDER BY that row is not fixed.
        /// </summary>
        public int DokumentIstniejeNowyInt(DateTime data_start, enumTypZamowienia typ, string opis)
        {
            int ret = 0;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "SELECT IdDok FROM dokumenty WHERE data_start=@data_start AND opis=@opis AND typ=@typ";

            cnt.Parameters.AddWithValue("@data_start", data_start);
            cnt.Parameters.AddWithValue("@opis", opis);
            cnt.Parameters.AddWithValue("@typ", (int)typ);

            try
            {
                ret = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return ret;
        }

        public void UsunDokument(int _id)
        {
            // Deletes the document's positions first and then its header row, matching the order
            // used by every other document deleter here.
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            try
            {
                cnt.CommandText = "Delete from pozycje WHERE idDok=@idDok";
                cnt.Parameters.AddWithValue("@idDok", _id);
                cnt.ExecuteNonQuery();
                // The parameter collection is reused for the second statement, so it is cleared
                // and @idDok is added again before the header delete.
                cnt.Parameters.Clear();

                cnt.CommandText = "Delete from dokumenty WHERE idDok=@idDok";
                cnt.Parameters.AddWithValue("@idDok", _id);
                // The two deletes are separate statements with no transaction. If the second
                // throws, the positions removed by the first stay removed and the exception is
                // swallowed.
                cnt.ExecuteNonQuery();
            }
            catch
            {
            }
            cnt.Dispose();
        }

        public bool DokumentIstniejacyZmienDate(DateTime data_start, DateTime data_end, enumTypZamowienia typ, string opis)
        {
            bool b = false;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            // Changes data_end on every document that matches start date, description and type,
            // which may be more than one row.
            cnt.CommandText = "Update dokumenty SET data_end=@data_end WHERE data_start=@data_start  AND opis=@opis AND typ=@typ";
            cnt.Parameters.AddWithValue("@data_start", data_start);
            cnt.Parameters.AddWithValue("@data_end", data_end);
            cnt.Parameters.AddWithValue("@opis", opis);
            cnt.Parameters.AddWithValue("@typ", (int)typ);
            try
            {
                cnt.ExecuteNonQuery();
                // b only reports that no exception occurred. The affected-row count is discarded,
                // so an update that matches nothing still returns true.
                b = true;
            }
            catch
            {
            }
            cnt.Dispose();
            return b;
        }

        public ClassDokumentDetaliczny UtworzDokumentDetaliczny(DateTime data_start, string opis, int flaga)
        {
            ClassDokumentDetaliczny doc = new ClassDokumentDetaliczny();
            // opis must not be null, because .Length is read outside the try. A longer description
            // is cut to its first 40 characters, and the cut value is both stored and returned;
            // for example, a 55-character text keeps characters 0 to 39.
            if (opis.Length > 40)
            {
                opis = opis.Substring(0, 40);
            }
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "INSERT INTO dokumenty_detal (data_start,opis,flaga) VALUES (@data_start,@opis,@flaga)";
            cnt.Parameters.AddWithValue("@data_start", data_start);
            cnt.Parameters.AddWithValue("@opis", opis);
            cnt.Parameters.AddWithValue("@flaga", flaga);
            try
            {
                cnt.ExecuteNonQuery();
                // last_insert_rowid takes no parameters and is tracked per connection, so it is
                // read on the same command and connection straight after the insert.
                cnt.Parameters.Clear();
                cnt.CommandText = "SELECt last_insert_rowid()";
                // The new row's id becomes the document's IdDok; the description stored on the
                // object is the truncated one.
                doc.IdDok = Convert.ToInt32(cnt.ExecuteScalar());
                doc.DataUtworzenia = data_start;
                doc.Opis = opis;
            }
            catch (Exception)
            {
                // On any failure the partly filled object is replaced with a newly constructed
                // one, so none of the values set above reach the caller.
                doc = new ClassDokumentDetaliczny();
            }
            cnt.Dispose();
            return doc;
        }

        /// <summary>
        /// Inserts an order header into dokumenty and returns an object carrying the new id, both
        /// dates, the truncated description and the integer typ.
        /// </summary>
        public ClassDokument UtworzDokumnt(DateTime data_start, DateTime data_end, enumTypZamowienia typ, string opis, int flaga)
        {
            ClassDokument doc = new ClassDokument();
            if (opis.Length > 40)
            {
                opis = opis.Substring(0, 40);
            }
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "INSERT INTO dokumenty (data_start,data_end,opis,typ,flaga) VALUES (@data_start,@data_end,@opis,@typ,@flaga)";
            cnt.Parameters.AddWithValue("@data_start", data_start);
            cnt.Parameters.AddWithValue("@data_end", data_end);
            cnt.Parameters.AddWithValue("@opis", opis);
            cnt.Parameters.AddWithValue("@typ", (int)typ);
            cnt.Parameters.AddWithValue("@flaga", flaga);
            try
            {
                cnt.ExecuteNonQuery();
                cnt.Parameters.Clear();
                cnt.CommandText = "SELECt last_insert_rowid()";
                doc.IdDok = Convert.ToInt32(cnt.ExecuteScalar());
                doc.DataUtworzenia = data_start;
                doc.DataRealizacji = data_end;
                doc.Opis = opis;
                // Typ is set from the same integer cast that was written to the row, so it can be
                // compared directly with the typ counters above.
                doc.Typ = (int)typ;
            }
            catch (Exception)
            {
                doc = new ClassDokument();
            }
            cnt.Dispose();
            return doc;
        }
        /// <summary>
        /// Same insert as UtworzDokumnt, except that TrybStacji redirects it from dokumentyinw to
        /// dokumentysp, which has the same column list.
        /// </summary>
        public ClassDokumentInw UtworzDokumentInw(DateTime data_start, DateTime data_end, enumTypZamowienia typ, string opis, int flaga, bool TrybStacji)
        {
            ClassDokumentInw doc = new ClassDokumentInw();
            if (opis.Length > 40)
            {
                opis = opis.Substring(0, 40);
            }
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "INSERT INTO dokumentyinw (data_start,data_end,opis,typ,flaga) VALUES (@data_start,@data_end,@opis,@typ,@flaga)";
            if (TrybStacji)
            {
                // Replaces the default statement, so with TrybStacji true nothing is written to
                // dokumentyinw.
                cnt.CommandText = "INSERT INTO dokumentysp (data_start,data_end,opis,typ,flaga) VALUES (@data_start,@data_end,@opis,@typ,@flaga)";
            }
            cnt.Parameters.AddWithValue("@data_start", data_start);
            cnt.Parameters.AddWithValue("@data_end", data_end);
            cnt.Parameters.AddWithValue("@opis", opis);
            cnt.Parameters.AddWithValue("@typ", (int)typ);
            cnt.Parameters.AddWithValue("@flaga", flaga);
            try
            {
                cnt.ExecuteNonQuery();
                cnt.Parameters.Clear();
                cnt.CommandText = "SELECt last_insert_rowid()";
                doc.IdDok = Convert.ToInt32(cnt.ExecuteScalar());
                doc.DataUtworzenia = data_start;
                doc.DataRealizacji = data_end;
                doc.Opis = opis;
                doc.Typ = (int)typ;
                // The flag is recorded on the returned object because ids in dokumentyinw and
                // dokumentysp come from separate tables and can be equal, so an id alone does not
                // say which table it refers to.
                if (TrybStacji)
                {
                    doc.TrybStacji = true;
                }
            }
            catch (Exception)
            {
                // On failure TrybStacji is also lost, because the object is rebuilt with the
                // constructor's values.
                doc = new ClassDokumentInw();
            }
            cnt.Dispose();
            return doc;
        }
        /// <summary>
        /// Inserts into dokumenty with the same columns and parameters as UtworzDokumnt, and
        /// truncates and handles failure in the same way.
        /// </summary>
        public ClassDokument UtworzDokumnt2(DateTime data_start, DateTime data_end, enumTypZamowienia typ, string opis, int flaga)
        {
            ClassDokument doc = new ClassDokument();
            if (opis.Length > 40)
            {
                opis = opis.Substring(0, 40);
            }
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "INSERT INTO dokumenty (data_start,data_end,opis,typ,flaga) VALUES (@data_start,@data_end,@opis,@typ,@flaga)";
            cnt.Parameters.AddWithValue("@data_start", data_start);
            cnt.Parameters.AddWithValue("@data_end", data_end);
            cnt.Parameters.AddWithValue("@opis", opis);
            cnt.Parameters.AddWithValue("@typ", (int)typ);
            cnt.Parameters.AddWithValue("@flaga", flaga);
            try
            {
                cnt.ExecuteNonQuery();
                cnt.Parameters.Clear();
                cnt.CommandText = "SELECt last_insert_rowid()";
                doc.IdDok = Convert.ToInt32(cnt.ExecuteScalar());
                doc.DataUtworzenia = data_start;
                doc.DataRealizacji = data_end;
                doc.Opis = opis;
                doc.Typ = (int)typ;
            }
            catch (Exception)
            {
                doc = new ClassDokument();
            }
            cnt.Dispose();
            return doc;
        }

        /// <summary>
        /// Deletes from the retail tables created by UtworzDokumentDetaliczny, positions before the
        /// header.
        /// </summary>
        public void UsunDokumentDetaliczny(int _id)
        {
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            try
            {
                cnt.CommandText = "Delete from pozycje_detal WHERE idDok=@idDok";
                cnt.Parameters.AddWithValue("@idDok", _id);
                cnt.ExecuteNonQuery();
                cnt.Parameters.Clear();

                cnt.CommandText = "Delete from dokumenty_detal WHERE idDok=@idDok";
                cnt.Parameters.AddWithValue("@idDok", _id);
                cnt.ExecuteNonQuery();
            }
            catch
            {
            }
            cnt.Dispose();
        }

        public void UsunDokumentInw(int _id, bool TrybStacji)
        {
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            try
            {
                cnt.CommandText = "Delete from pozycjeinw WHERE idDok=@idDok";
                // Both statements switch tables on TrybStacji. The flag must match the one used
                // when the document was created, because an id from one table may exist in the
                // other.
                if (TrybStacji)
                {
                    cnt.CommandText = "Delete from pozycjesp WHERE idDok=@idDok";
                }
                cnt.Parameters.AddWithValue("@idDok", _id);
                cnt.ExecuteNonQuery();
                cnt.Parameters.Clear();

                cnt.CommandText = "Delete from dokumentyinw WHERE idDok=@idDok";
                if (TrybStacji)
                {
                    cnt.CommandText = "Delete from dokumentysp WHERE idDok=@idDok";
                }
                cnt.Parameters.AddWithValue("@idDok", _id);
                cnt.ExecuteNonQuery();
            }
            catch
            {
            }
            cnt.Dispose();
        }

        /// <summary>
        /// Empties one pair of tables, chosen by TrybStacji: dokumentysp and pozycjesp when true,
        /// and dokumentyinw and pozycjeinw otherwise; the other pair is left as it is.
        /// </summary>
        public void UsunDokumentInwWszystkie(bool TrybStacji)
        {
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            try
            {
                cnt.CommandText = "Delete from pozycjeinw";
                if (TrybStacji)
                {
                    cnt.CommandText = "Delete from pozycjesp";
                }
                cnt.ExecuteNonQuery();
                // Clearing the collection has no effect here because neither statement uses
                // parameters.
                cnt.Parameters.Clear();

                cnt.CommandText = "Delete from dokumentyinw";
                if (TrybStacji)
                {
                    cnt.CommandText = "Delete from dokumentysp";
                }
                cnt.ExecuteNonQuery();
            }
            catch
            {
            }
            cnt.Dispose();
        }

        /// <summary>
        /// Zwraca liste Id dokumentów w których data_end jest starsza niż zadana ilość dni
        /// </summary>
        /// <param name="dni"></param>
        /// <returns></returns>
        public List<int> IlePrzeterminowanychDokumentow(int dni)
        {
            // dni == 0 returns an empty list at once, so a setting of zero days selects no
            // documents.
            List<int> lista = new List<int>();
            if (dni == 0)
            {
                return lista;
            }

            DateTime d1 = System.DateTime.Now;
            // The cutoff is midnight at the start of the day dni days ago. For example, with dni 7
            // on day D the cutoff is D-7 at 00:00; a document ending on D-8 is listed and one
            // ending on D-7 is not. A negative dni moves the cutoff into the future.
            d1 = d1.AddDays(-dni).Date;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "select IdDok FROM dokumenty WHERE data_end<@data";
            cnt.Parameters.AddWithValue("@data", d1);
            // There is no try here, so an exception from the helper reaches the caller, unlike the
            // counters above.
            lista = new Jalvezo.JalvezoSQLite().FillListOfInt32(cnt, 0);
            cnt.Dispose();
            return lista;
        }

        public void UsunStareDokumenty(List<int> lista)
        {
            // Each id goes through UsunDokument, which swallows its own errors, so one failed id
            // does not stop the remaining deletions.
            foreach (int c in lista)
            {
                UsunDokument(c);
            }
        }

        /// <summary>
        /// Set-based deletion with the same cutoff rule, but ile_dni 0 is not treated specially:
        /// the cutoff becomes today's midnight, and every document that ended before today is
        /// deleted.
        /// </summary>
        public void UsunStareDokumenty(int ile_dni)
        {
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            DateTime d1 = System.DateTime.Now;
            d1 = d1.AddDays(-ile_dni).Date;
            try
            {
                // Positions are deleted first through a subquery, because the headers are still
                // needed to find which idDok values are old.
                cnt.CommandText = "Delete from pozycje WHERE idDok IN (SELECT idDok FROM dokumenty WHERE data_end<@data)";
                cnt.Parameters.AddWithValue("@data", d1);
                cnt.ExecuteNonQuery();
                cnt.Parameters.Clear();

                // The same cutoff value is bound again after Clear, so both statements select the
                // same set of documents.
                cnt.CommandText = "Delete from dokumenty WHERE data_end<@data";
                cnt.Parameters.AddWithValue("@data", d1);
                cnt.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
            cnt.Dispose();
        }

        /// <summary>
        /// Wykonuje usunięcie wszystkich dokumentów i pozycji za jednym zamachem
        /// </summary>
        public void UsunDokumentyWszystkie()
        {
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            try
            {
                // Positions are emptied before headers; if the first delete throws, the second is
                // skipped and both tables keep their rows.
                cnt.CommandText = "Delete from pozycje ";
                cnt.ExecuteNonQuery();

                cnt.CommandText = "Delete from dokumenty ";
                cnt.ExecuteNonQuery();
            }
            catch
            {
            }
            cnt.Dispose();
        }

        /// <summary>
        /// Works on the connection passed in rather than on Program.SqlConnZamowienia, so the same
        /// cleanup can run against another database that holds these tables.
        /// </summary>
        public void UsunDokumentyWyslane(SqliteConnection polaczenie, bool tylko_znaczniki)
        {
            SqliteCommand cnt = new SqliteCommand("", polaczenie);
            try
            {
                // With tylko_znaczniki true, only the header rows with bit 2 of flaga set are
                // removed, and their pozycje rows are left in place.
                if (tylko_znaczniki)
                {
                    cnt.CommandText = "DELETE FROM dokumenty WHERE (flaga&2)=2";
                    cnt.ExecuteNonQuery();
                }
                else
                {
                    // Otherwise the ids of sent documents are collected first and then deleted one
                    // by one, positions before header; an exception ends the loop, so later ids
                    // stay until the next call.
                    List<Int32> lista = new Jalvezo.JalvezoSQLite().FillListOfInt32(new SqliteCommand("SELECT IdDok FROM dokumenty WHERE (flaga&2)=2", polaczenie), 0);
                    foreach (int id in lista)
                    {
                        cnt.CommandText = "Delete from pozycje WHERE IdDok=@IdDok";
                        cnt.Parameters.AddWithValue("@IdDok", id);
                        cnt.ExecuteNonQuery();
                        cnt.Parameters.Clear();

                        cnt.CommandText = "Delete from dokumenty WHERE IdDok=@IdDok";
                        cnt.Parameters.AddWithValue("@IdDok", id);
                        cnt.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                //do nothing
            }
            cnt.Dispose();
        }

        public void UstawWszystkieFlagi(int wartosc)
        {
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            try
            {
                // A bitwise OR only adds bits and never clears them: a flaga of 1 with wartosc 2
                // becomes 3, and that document then counts in IleDokumentyWyslane. Every row in
                // dokumenty is updated.
                cnt.CommandText = "update dokumenty set flaga=(flaga|@flaga)";
                cnt.Parameters.AddWithValue("@flaga", wartosc);
                cnt.ExecuteNonQuery();
            }
            catch
            {

            }
            cnt.Dispose();
        }

        /// <summary>
        /// Usuwa wskazaną przecenę
        /// </summary>
        /// <param name="idpozycji"></param>
        /// <returns></returns>
        public bool UsunPrzecene(int idpozycji)
        {
            // Returns true unless the delete throws, so an id that does not exist still gives
            // true.
            bool b = true;
            SqliteCommand cnt = new SqliteCommand("DELETE FROM przeceny WHERE id=@id", Program.SqlConnZamowienia);
            cnt.Parameters.AddWithValue("@id", idpozycji);
            try
            {
                cnt.ExecuteNonQuery();
            }
            catch
            {
                b = false;
            }
            cnt.Dispose();
            return b;
        }

        public int IleEtykietEan(string ean)
        {
            int count = 0;
            // Counts how many label rows are already queued for one EAN; rows with a different EAN
            // are not counted.
            SqliteCommand cnt = new SqliteCommand("SELECT COUNT(*) FROM etykiety WHERE ean=@ean", Program.SqlConnZamowienia);
            cnt.Parameters.AddWithValue("@ean", ean);
            try
            {
                count = Convert.ToInt32(cnt.ExecuteScalar());
            }
            catch
            {
            }
            cnt.Dispose();
            return count;
        }

        public bool IstniejaOkresy()
        {
            bool ret = false;
            // Runs on the products connection; SQLite accepts COUNT() with no argument as a count
            // of rows, so any row in okresy makes the result true.
            SqliteCommand cnt = new SqliteCommand("SELECT COUNT() FROM okresy", Program.SqlConnTowary);
            try
            {
                int j = Convert.ToInt32(cnt.ExecuteScalar());
                ret = j > 0;
            }
            catch
            {
            }
            cnt.Dispose();
            return ret;
        }

        /// <summary>
        /// Dodaje nową etykietę do zebrania
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        public bool DodajEtykiete(ClassItem Item, string rodzaj, int ilosc)
        {
            bool ret = false;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "INSERT INTO etykiety(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";
            // IdDok -1 stores a label that is not attached to any document. The fixed zeros fill
            // the columns this table shares with the replenishment and loss tables.
            cnt.Parameters.AddWithValue("@IdDok", -1);
            cnt.Parameters.AddWithValue("@ean", Item.EAN);
            // Every \x80 character is removed from the name before it is stored.
            cnt.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
            cnt.Parameters.AddWithValue("@ilecoli", 0);
            cnt.Parameters.AddWithValue("@ilewcoli", 0);
            cnt.Parameters.AddWithValue("@ilosc", ilosc);
            cnt.Parameters.AddWithValue("@minilosc", 0);
            // The item's ITM8 is stored in the itmdostawy column.
            cnt.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            cnt.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            cnt.Parameters.AddWithValue("@rodzaj", rodzaj);
            try
            {
                cnt.ExecuteNonQuery();
                ret = true;
            }
            catch
            {
            }
            cnt.Dispose();
            return ret;
        }

        /// <summary>
        /// Dodaje lub inkrementuje ilość uzupełnienia
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="ilosc"></param>
        /// <returns></returns>
        public bool DodajUzupelnienie(ClassItem Item, int ilosc)
        {
            bool ret = false;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);

            int ile = 0;
            try
            {
                // Tries to add to an existing row for this EAN first; ExecuteNonQuery returns the
                // number of rows changed.
                cnt.CommandText = "UPDATE uzupelnienie SET ilosc=ilosc+@ilosc WHERE ean=@ean";
                cnt.Parameters.AddWithValue("@ean", Item.EAN);
                cnt.Parameters.AddWithValue("@ilosc", ilosc);
                // The update adds to the stored quantity: a first call with 2 inserts a row
                // holding 2, and a second call with 3 raises it to 5.
                ile = cnt.ExecuteNonQuery();
            }
            catch
            {
            }
            // ile stays 0 both when no row has this EAN and when the update threw, and both cases
            // fall through to an insert.
            if (ile == 0)
            {
                // The update's parameters are cleared because the insert binds a different and
                // larger set.
                cnt.Parameters.Clear();

                cnt.CommandText = "INSERT INTO uzupelnienie(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";
                // Rows created here get IdDok 1, while labels and losses are stored with -1.
                cnt.Parameters.AddWithValue("@IdDok", 1);
                cnt.Parameters.AddWithValue("@ean", Item.EAN);
                cnt.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
                cnt.Parameters.AddWithValue("@ilecoli", 0);
                cnt.Parameters.AddWithValue("@ilewcoli", 0);
                cnt.Parameters.AddWithValue("@ilosc", ilosc);
                cnt.Parameters.AddWithValue("@minilosc", 0);
                cnt.Parameters.AddWithValue("@itmdostawy", Item.Marka);
                cnt.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
                cnt.Parameters.AddWithValue("@rodzaj", "");
                try
                {
                    cnt.ExecuteNonQuery();
                    ret = true;
                }
                catch
                {
                }
            }
            else
            {
                // A nonzero ile means the update changed at least one row, so no insert is needed
                // and the call reports success.
                ret = true;
            }
            cnt.Dispose();
            return ret;
        }

        /// <summary>
        /// Dodaje stratę na owy produkt
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="_ilosc"></param>
        /// <param name="_rodzaj"></param>
        /// <returns></returns>
        public bool DodajStrate(ClassItem Item, decimal _ilosc, string _rodzaj)
        {
            // Inserts one loss row with the shared column layout and no operator, brand, date or
            // purchase price.
            bool ret = false;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "INSERT INTO straty(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj)";
            // IdDok -1 stores the loss without a parent document, as DodajEtykiete does for
            // labels.
            cnt.Parameters.AddWithValue("@IdDok", -1);
            cnt.Parameters.AddWithValue("@ean", Item.EAN);
            cnt.Parameters.AddWithValue("@nazwa", Item.Nazwa);
            cnt.Parameters.AddWithValue("@ilecoli", 0);
            cnt.Parameters.AddWithValue("@ilewcoli", 0);
            // The quantity is a decimal, so fractional amounts such as 0.5 are stored as given.
            cnt.Parameters.AddWithValue("@ilosc", _ilosc);
            cnt.Parameters.AddWithValue("@minilosc", 0);
            cnt.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            cnt.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            cnt.Parameters.AddWithValue("@rodzaj", _rodzaj);
            try
            {
                cnt.ExecuteNonQuery();
                ret = true;
            }
            catch
            {
            }
            cnt.Dispose();
            return ret;
        }

        /// <summary>
        /// Dodaje stratę na owy produkt
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="_ilosc"></param>
        /// <param name="_rodzaj"></param>
        /// <returns></returns>
        internal bool DodajStrate(ClassItem Item, decimal _ilosc, string _rodzaj, string oper, string marka, decimal _czakup)
        {
            // Inserts one loss row with operator, brand, timestamp and purchase price in addition
            // to the columns used by the other overload.
            bool ret = false;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            cnt.CommandText = "INSERT INTO straty(IdDok,ean,nazwa,ilosc,ilecoli,ilewcoli,minilosc,itmdostawy,cenas,rodzaj,operator,marka,data,czakup) VALUES (@IdDok,@ean,@nazwa,@ilosc,@ilecoli,@ilewcoli,@minilosc,@itmdostawy,@cenas,@rodzaj,@operator,@marka,@data,@czakup)";
            cnt.Parameters.AddWithValue("@IdDok", -1);
            // The Parametry.StratyZapiszPriorytetowy setting chooses which code is saved: when
            // true, EAN is always stored; when false, EAN2 is preferred, and EAN is used only when
            // EAN2 equals "".
            if (Parametry.StratyZapiszPriorytetowy)
            {
                cnt.Parameters.AddWithValue("@ean", Item.EAN);
            }
            else
            {
                cnt.Parameters.AddWithValue("@ean", Item.EAN2 != ""?Item.EAN2:Item.EAN);
            }
            // Every \x80 character is removed from the name before it is stored.
            cnt.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
            cnt.Parameters.AddWithValue("@ilecoli", 0);
            cnt.Parameters.AddWithValue("@ilewcoli", 0);
            cnt.Parameters.AddWithValue("@ilosc", _ilosc);
            cnt.Parameters.AddWithValue("@minilosc", 0);
            cnt.Parameters.AddWithValue("@itmdostawy", Item.ITM8);
            cnt.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            cnt.Parameters.AddWithValue("@rodzaj", _rodzaj);
            cnt.Parameters.AddWithValue("@operator", oper);
            cnt.Parameters.AddWithValue("@marka", marka);
            // The timestamp is read from the local clock at call time, not supplied by the caller.
            cnt.Parameters.AddWithValue("@data", DateTime.Now);
            cnt.Parameters.AddWithValue("@czakup", _czakup);
            try
            {
                cnt.ExecuteNonQuery();
                ret = true;
            }
            catch
            {
            }
            cnt.Dispose();
            return ret;
        }

        /// <summary>
        /// Dodaje przecenę na podany produkt
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="nowacena"></param>
        /// <param name="ilosc"></param>
        /// <returns></returns>
        internal bool DodajPrzecene(ClassItem Item, string oper, decimal nowacena, DateTime datawaznosci, bool UseDataWaznosci, decimal ilosc, string przyczyna)
        {
            bool ret = false;
            SqliteCommand cnt = new SqliteCommand("", Program.SqlConnZamowienia);
            // The two statements differ only in the data_waznosci column. When UseDataWaznosci is
            // false the column is left out, so it receives the table's default value.
            if (UseDataWaznosci == true)
            {
                cnt.CommandText = "INSERT INTO przeceny(IdDok,ean,nazwa,ilosc,cenas,cenasprz,data_waznosci,marka,operator,data,stan,itm8,przyczyna) VALUES (@IdDok,@ean,@nazwa,@ilosc,@cenas,@cenasprz,@data_waznosci,@marka,@operator,@data,@stan,@itm8,@przyczyna)";
            }
            else
            {
                cnt.CommandText = "INSERT INTO przeceny(IdDok,ean,nazwa,ilosc,cenas,cenasprz,marka,operator,data,stan,itm8,przyczyna) VALUES (@IdDok,@ean,@nazwa,@ilosc,@cenas,@cenasprz,@marka,@operator,@data,@stan,@itm8,@przyczyna)";
            }
            cnt.Parameters.AddWithValue("@IdDok", -1);
            cnt.Parameters.AddWithValue("@ean", Item.EAN);
            cnt.Parameters.AddWithValue("@nazwa", Item.Nazwa.Replace("\x80", ""));
            cnt.Parameters.AddWithValue("@ilosc", ilosc);
            // cenas keeps the item's current selling price and cenasprz keeps nowacena, so each
            // row holds both the old and the new price.
            cnt.Parameters.AddWithValue("@cenas", Item.CenaSprzedazy);
            cnt.Parameters.AddWithValue("@itm8", Item.ITM8);
            cnt.Parameters.AddWithValue("@cenasprz", nowacena);
            cnt.Parameters.AddWithValue("@operator", oper);
            cnt.Parameters.AddWithValue("@marka", Item.Marka);
            // stan stores the item's StanMag at the moment the row is written; later changes to
            // that value do not update this row.
            cnt.Parameters.AddWithValue("@stan", Item.StanMag);
            cnt.Parameters.AddWithValue("@data", DateTime.Now);
            cnt.Parameters.AddWithValue("@przyczyna", przyczyna);
            if (UseDataWaznosci == true)
            {
                // .Date drops the time of day, and the parameter is bound only in the branch whose
                // statement uses @data_waznosci.
                cnt.Parameters.AddWithValue("@data_waznosci", datawaznosci.Date);
            }
            try
            {
                cnt.ExecuteNonQuery();
                ret = true;
            }
            catch
            {
            }
            cnt.Dispose();
            return ret;
        }
    }
}
