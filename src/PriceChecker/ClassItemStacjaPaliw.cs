/*
 * Loads one fuel-station product by exact EAN from the towarysp table on Program.SqlConnTowarySp
 * into its public fields.
 */
using System;
using Mono.Data.Sqlite;
using Ecadencier;

namespace PriceChecker
{
	/// <summary>
	/// Towar stacji paliw (baza towarysp.db)
	/// </summary>
	public class ClassItemStacjaPaliw
	{
		public string Ean;
		public string Nazwa;
		public decimal CenaZakupu;
		public decimal CenaSprzedazy;
		public decimal Stan;
		public int Vat;

		public ClassItemStacjaPaliw()
		{
			Ean = Nazwa = "";
			CenaZakupu = CenaSprzedazy = Stan = 0;
			Vat = 0;
		}

		/// <summary>
		/// Wczytuje towar o podanym kodzie z bazy towarysp.db
		/// </summary>
		public bool Wczytaj(string ean)
		{
			// Returns false when no row matches or any read fails. A failure after some fields
			// were set leaves those fields changed while the result stays false.
			bool res = false;
			SqliteCommand CMD = new SqliteCommand("SELECT ean,nazwa,czakupu,csprzedazy,stan,vat FROM towarysp WHERE ean=@ean", Program.SqlConnTowarySp);
			CMD.Parameters.AddWithValue("@ean", ean);
			SqliteDataReader DR = null;
			try
			{
				DR = CMD.ExecuteReader();
				if (DR.Read())
				{
					// The column indexes follow the order of the SELECT list.
					Ean = DR.GetString(0);
					Nazwa = DR.GetString(1);
					CenaZakupu = DR.GetDecimal(2);
					CenaSprzedazy = DR.GetDecimal(3);
					Stan = DR.GetDecimal(4);
					Vat = DR.GetInt32(5);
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
	}
}
