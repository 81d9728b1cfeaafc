/*
 * Wraps one retail document kept in the SQLite connection Program.SqlConnZamowienia, with its
 * header row in dokumenty_detal and its item rows in pozycje_detal linked by idDok. Wczytaj fills
 * the in-memory fields from the header, and each Set method writes one header column, changing the
 * matching field only after the write succeeds. The item methods read, add, change or delete
 * pozycje_detal rows, and ZapiszDoPliku exports the items with the header values to XML. The idDok
 * field is the shared key for nearly every query, so calls made before an id is set target
 * document -1. Many database errors are caught and become false, 0 or an unchanged field.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using Ecadencier;
using Jalvezo;
using Java.Util.Jar;
using System.Runtime.CompilerServices;



namespace PriceChecker
{
	public class ClassDokumentDetaliczny
	{
		/// <summary>
		/// Starts at -1 and is set only by Wczytaj or the IdDok setter.
		/// </summary>
		private int idDok;
		private DateTime dataUtworzenia;
		private string opis;
		/// <summary>
		/// Used as a bit set: SetFlaga only ORs bits in and never clears them.
		/// </summary>
		private int flaga;

		public ClassDokumentDetaliczny()
		{
			this.idDok = -1;
			this.opis = "";
			this.dataUtworzenia = DateTime.MinValue;
			this.flaga = 0;
		}

		/// <summary>
		/// The property setters change only the in-memory fields; the database is updated only by
		/// the Set methods.
		/// </summary>
		public int Flaga
		{
			get
			{
				return this.flaga;
			}
			set
			{
				this.flaga = value;
			}
		}

		public int IdDok
		{
			get
			{
				return this.idDok;
			}
			set
			{
				this.idDok = value;
			}
		}

		public DateTime DataUtworzenia
		{
			get
			{
				return this.dataUtworzenia;
			}
			set
			{
				this.dataUtworzenia = value;
			}
		}

		public string Opis
		{
			get
			{
				return this.opis;
			}
			set
			{
				this.opis = value;
			}
		}
        /// <summary>
        /// Recomputed on every read: the sum of ilosc times cb over this document's rows, for
        /// example 2×3.50 plus 1×4 gives 11.00. With no rows SUM yields NULL, Convert.ToDecimal
        /// throws on DBNull, and the caught exception leaves 0.
        /// </summary>
        public Decimal Wartosc
        {
            get
            {
                SqliteCommand sqliteCommand = new SqliteCommand("SELECT SUM (ilosc*cb) FROM pozycje_detal WHERE idDok=@idDok", Program.SqlConnZamowienia);
                sqliteCommand.Parameters.AddWithValue("@idDok", this.idDok);
                decimal result = 0m;
                try
                {
                    result = Convert.ToDecimal(sqliteCommand.ExecuteScalar());
                }
                catch
                {
                }
                sqliteCommand.Dispose();
                return result;
            }
        }
        /// <summary>
        /// Counts this document's item rows on every read and returns 0 if the query throws.
        /// </summary>
        public int IlePozycji
        {
            get
            {
                SqliteCommand sqliteCommand = new SqliteCommand("SELECT COUNT (id) FROM pozycje_detal WHERE idDok=@idDok", Program.SqlConnZamowienia);
                sqliteCommand.Parameters.AddWithValue("@idDok", this.idDok);
                int result = 0;
                try
                {
                    result = Convert.ToInt32(sqliteCommand.ExecuteScalar());
                }
                catch
                {
                }
                sqliteCommand.Dispose();
                return result;
            }
        }



		/// <summary>
		/// Builds the id into the SQL text, loads every pozycje_detal column, and stores type,
		/// date, description and flag as table extended properties. WriteSchema keeps column types
		/// and those properties in the file. The method returns Powodzenie whenever it finishes,
		/// and exceptions from the fill or the write reach the caller.
		/// </summary>
		public enumRezultatZapisu ZapiszDoPliku(string nazwa)
		{
			SqliteCommand sqliteCommand = new SqliteCommand("select * from pozycje_detal WHERE IdDok=" + this.idDok.ToString(), Program.SqlConnZamowienia);
			DataTable dataTable = new DataTable();
			dataTable = new JalvezoSQLite().FillDataTableSQL(sqliteCommand);
			dataTable.TableName = "dokument_detaliczny";
			dataTable.ExtendedProperties.Add("typ", "detaliczny");
			dataTable.ExtendedProperties.Add("datastart", this.dataUtworzenia);
			dataTable.ExtendedProperties.Add("opis", this.opis);
			dataTable.ExtendedProperties.Add("flaga", this.flaga);
			dataTable.WriteXml(nazwa, XmlWriteMode.WriteSchema);
			sqliteCommand.Dispose();
			return enumRezultatZapisu.Powodzenie;
		}

		/// <summary>
		/// Returns only the listed columns; exceptions are not caught here.
		/// </summary>
		public DataTable WszystkiePozycje()
		{
			DataTable result = new DataTable();
			SqliteCommand sqliteCommand = new SqliteCommand("", Program.SqlConnZamowienia);
			sqliteCommand.CommandText = "SELECT     id, ean,nazwa,ilosc,cb,itm8 FROM  pozycje_detal WHERE idDok=@idDok";
			sqliteCommand.Parameters.AddWithValue("@idDok", this.idDok);
			result = new JalvezoSQLite().FillDataTableSQL(sqliteCommand);
			sqliteCommand.Dispose();
			return result;
		}

		/// <summary>
		/// Deletes by item id alone, without a document filter. The result is false only when the
		/// statement throws, so deleting an id that does not exist still returns true.
		/// </summary>
		public bool UsunPozycje(int idpozycji)
		{
			bool result = true;
			SqliteCommand sqliteCommand = new SqliteCommand("DELETE FROM pozycje_detal WHERE id=@id", Program.SqlConnZamowienia);
			sqliteCommand.Parameters.AddWithValue("@id", idpozycji);
			try
			{
				sqliteCommand.ExecuteNonQuery();
			}
			catch
			{
				result = false;
			}
			sqliteCommand.Dispose();
			return result;
		}

		/// <summary>
		/// Replaces the quantity with an absolute value, matching the row by item id only.
		/// </summary>
		public bool ZMienIloscPozycji(int IdPozycje, decimal nowa_ilosc)
		{
			bool result = true;
			SqliteCommand sqliteCommand = new SqliteCommand("update pozycje_detal set ilosc=@ilosc WHERE id=@id", Program.SqlConnZamowienia);
			sqliteCommand.Parameters.AddWithValue("@id", IdPozycje);
			sqliteCommand.Parameters.AddWithValue("@ilosc", nowa_ilosc);
			try
			{
				sqliteCommand.ExecuteNonQuery();
			}
			catch
			{
				result = false;
			}
			sqliteCommand.Dispose();
			return result;
		}

		/// <summary>
		/// Adds to the stored quantity instead of replacing it: 3 plus 2 gives 5, and a negative
		/// amount lowers it.
		/// </summary>
		public bool DodajIloscDoPozycji(int IdPozycje, decimal ile_dodac)
		{
			bool result = true;
			SqliteCommand sqliteCommand = new SqliteCommand("update pozycje_detal set ilosc=ilosc+@ilosc WHERE id=@id", Program.SqlConnZamowienia);
			sqliteCommand.Parameters.AddWithValue("@id", IdPozycje);
			sqliteCommand.Parameters.AddWithValue("@ilosc", ile_dodac);
			try
			{
				sqliteCommand.ExecuteNonQuery();
			}
			catch
			{
				result = false;
			}
			sqliteCommand.Dispose();
			return result;
		}

		/// <summary>
		/// ExecuteReader runs outside the try, so its exceptions reach the caller. Fields change
		/// only when a row is read. If a later getter throws, the fields already assigned keep
		/// their new values and the result stays false.
		/// </summary>
		public bool Wczytaj(int _id)
		{
			bool rt = false;
			SqliteCommand sqliteCommand = new SqliteCommand("", Program.SqlConnZamowienia);
			sqliteCommand.CommandText = "SELECT IdDok,opis,flaga ,data_start FROM dokumenty_detal WHERE IdDok=@IdDok";
			sqliteCommand.Parameters.AddWithValue("@IdDok", _id);
			SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
			try
			{
				if (sqliteDataReader.Read())
				{
					this.idDok = _id;
					this.opis = sqliteDataReader.GetString(1);
					this.flaga = sqliteDataReader.GetInt32(2);
					this.dataUtworzenia = sqliteDataReader.GetDateTime(3);
					rt = true;
				}
			}
			catch
			{
			}
			// Closes the reader before disposing it and the command.
			if (sqliteDataReader != null)
			{
				if (!sqliteDataReader.IsClosed)
				{
					sqliteDataReader.Close();
				}
				sqliteDataReader.Dispose();
			}
			sqliteCommand.Dispose();
			return rt;
		}

		/// <summary>
		/// With probuj_aktualizowac set, counts rows with this ean in the document. A count of zero
		/// leads to an insert; otherwise ilosc is added to every matching row. Without the flag, or
		/// when the count throws, a new row is always inserted, so an ean can appear more than
		/// once. Returns true only if the final statement runs without an exception.
		/// </summary>
		internal bool DodajPozycje(string ean, string itm8, string nazwa, decimal ilosc, decimal cb, bool probuj_aktualizowac)
		{
			bool result = false;
			SqliteCommand sqliteCommand = new SqliteCommand("", Program.SqlConnZamowienia);
			decimal istnieje = 0m;
			if (probuj_aktualizowac)
			{
				sqliteCommand.CommandText = "select COUNT(id) FROM pozycje_detal WHERE ean=@ean AND idDok=@idDok";
				sqliteCommand.Parameters.AddWithValue("@ean", ean);
				sqliteCommand.Parameters.AddWithValue("@IdDok", this.idDok);
				try
				{
					istnieje = Convert.ToDecimal(sqliteCommand.ExecuteScalar());
				}
				catch
				{
				}
				// Clears the count query's parameters so the next statement binds only its own.
				sqliteCommand.Parameters.Clear();
			}
			if (istnieje == 0m)
			{
				sqliteCommand.CommandText = "INSERT INTO pozycje_detal(IdDok,ean,itm8,nazwa,ilosc,cb) VALUES (@IdDok,@ean,@itm8,@nazwa,@ilosc,@cb)";
				sqliteCommand.Parameters.AddWithValue("@IdDok", this.idDok);
				sqliteCommand.Parameters.AddWithValue("@ean", ean);
				sqliteCommand.Parameters.AddWithValue("@itm8", itm8);
				// Removes every U+0080 character from the name before it is stored.
				sqliteCommand.Parameters.AddWithValue("@nazwa", nazwa.Replace('\u0080'.ToString(), ""));
				sqliteCommand.Parameters.AddWithValue("@ilosc", ilosc);
				sqliteCommand.Parameters.AddWithValue("@cb", cb);
			}
			else
			{
				sqliteCommand.CommandText = "update pozycje_detal SET ilosc=ilosc+@ilosc WHERE ean=@ean AND idDok=@idDok";
				sqliteCommand.Parameters.AddWithValue("@ean", ean);
				sqliteCommand.Parameters.AddWithValue("@ilosc", ilosc);
				sqliteCommand.Parameters.AddWithValue("@IdDok", this.idDok);
			}
			try
			{
				sqliteCommand.ExecuteNonQuery();
				result = true;
			}
			catch
			{
			}
			sqliteCommand.Dispose();
			return result;
		}

		/// <summary>
		/// Sets bits with a bitwise OR in SQL and mirrors it in memory after success; flaga 1 with
		/// wartosc 4 gives 5.
		/// </summary>
		public void SetFlaga(int wartosc)
		{
			SqliteCommand sqliteCommand = new SqliteCommand("update dokumenty_detal set flaga=(flaga|@flaga) WHERE IdDok=@iddok", Program.SqlConnZamowienia);
			sqliteCommand.Parameters.AddWithValue("@iddok", this.idDok);
			sqliteCommand.Parameters.AddWithValue("@flaga", wartosc);
			try
			{
				sqliteCommand.ExecuteNonQuery();
				this.flaga = this.flaga | wartosc;
			}
			catch
			{
			}
			sqliteCommand.Dispose();
		}

		/// <summary>
		/// Writes the given value into data_start and updates the field only if the statement
		/// succeeds.
		/// </summary>
		public void SetDataUtworzenia(DateTime koniec)
		{
			SqliteCommand sqliteCommand = new SqliteCommand("update dokumenty_detal set data_start=@koniec WHERE IdDok=@iddok", Program.SqlConnZamowienia);
			sqliteCommand.Parameters.AddWithValue("@koniec", koniec);
			sqliteCommand.Parameters.AddWithValue("@iddok", this.idDok);
			try
			{
				sqliteCommand.ExecuteNonQuery();
				this.dataUtworzenia = koniec;
			}
			catch
			{
			}
			sqliteCommand.Dispose();
		}

		/// <summary>
		/// Cuts the text to 40 characters before saving, so a 45-character value keeps its first
		/// 40. A null argument throws at the Length check.
		/// </summary>
		public void SetOpis(string _opis)
		{
			if (_opis.Length > 40)
			{
				_opis = _opis.Substring(0, 40);
			}
			SqliteCommand sqliteCommand = new SqliteCommand("update dokumenty_detal set opis=@opis WHERE IdDok=@iddok", Program.SqlConnZamowienia);
			sqliteCommand.Parameters.AddWithValue("@opis", _opis);
			sqliteCommand.Parameters.AddWithValue("@iddok", this.idDok);
			try
			{
				sqliteCommand.ExecuteNonQuery();
				this.opis = _opis;
			}
			catch
			{
			}
			sqliteCommand.Dispose();
		}

		/// <summary>
		/// Resets ilosc to 0 first, then takes only the first row matching the ean. When nothing
		/// matches, id keeps the caller's value and ilosc stays 0.
		/// </summary>
		public void ZnajdzPozycje(string ean, ref int id, ref decimal ilosc)
		{
			ilosc = 0m;
			SqliteCommand sqliteCommand = new SqliteCommand("", Program.SqlConnZamowienia);
			sqliteCommand.CommandText = "SELECT id,ilosc FROM pozycje_detal  WHERE IdDok=@IdDok AND ean=@ean";
			sqliteCommand.Parameters.AddWithValue("@IdDok", this.idDok);
			sqliteCommand.Parameters.AddWithValue("@ean", ean);
			SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
			try
			{
				if (sqliteDataReader.Read())
				{
					id = sqliteDataReader.GetInt32(0);
					ilosc = sqliteDataReader.GetDecimal(1);
				}
			}
			catch
			{
			}
			if (sqliteDataReader != null)
			{
				if (!sqliteDataReader.IsClosed)
				{
					sqliteDataReader.Close();
				}
				sqliteDataReader.Dispose();
			}
			sqliteCommand.Dispose();
		}

		/// <summary>
		/// Looks the row up by item id within this document. The id is passed by value, so the
		/// value read back into it stays inside the method. When no row is found, ean and nazwa are
		/// unchanged and ilosc is 0.
		/// </summary>
		public void ZnajdzPozycje(ref string ean, int id, ref decimal ilosc, ref string nazwa)
		{
			ilosc = 0m;
			SqliteCommand sqliteCommand = new SqliteCommand("", Program.SqlConnZamowienia);
			sqliteCommand.CommandText = "SELECT id,ilosc,ean,nazwa FROM pozycje_detal  WHERE IdDok=@IdDok AND id=@id";
			sqliteCommand.Parameters.AddWithValue("@IdDok", this.idDok);
			sqliteCommand.Parameters.AddWithValue("@id", id);
			SqliteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
			try
			{
				if (sqliteDataReader.Read())
				{
					id = sqliteDataReader.GetInt32(0);
					ilosc = sqliteDataReader.GetDecimal(1);
					ean = sqliteDataReader.GetString(2);
					nazwa = sqliteDataReader.GetString(3);
				}
			}
			catch
			{
			}
			if (sqliteDataReader != null)
			{
				if (!sqliteDataReader.IsClosed)
				{
					sqliteDataReader.Close();
				}
				sqliteDataReader.Dispose();
			}
			sqliteCommand.Dispose();
		}
	}
}
