/*
 * Holds one product's data (prices, stock, rotation, packaging, order quantities) and looks up
 * extra facts about it in two SQLite connections kept on Program: SqlConnTowary for product tables
 * and SqlConnZamowienia for order data. Most lookups build a parameterised command keyed by EAN
 * and/or ITM8, swallow exceptions, and return a neutral default such as 0, "" or false. Several
 * methods write what they read back into fields (GetDetencja, UzupelnijDodatkowe, MaxCOLI_Search),
 * so those fields keep their Init defaults until the matching method has run. Many properties run
 * a query on every read, so reading them repeatedly repeats the database work, and both
 * connections must already be open.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Mono.Data.Sqlite;
using Ecadencier;
using Klasy = Ecadencier.Klasy;
using klasy = Ecadencier.klasy;

namespace PriceChecker
{
	/// <summary>
	/// Init gives every string field "" and every number a default, so getters that call Replace,
	/// Length or StartsWith on these strings can run on a freshly built item.
	/// </summary>
	[Serializable]
	public class ClassItem
    {
		/// <summary>
		/// Backing value of EAN; many queries key on it after normalising it through long.Parse.
		/// </summary>
		private string eAN;
		/// <summary>
		/// Reported by EAN2 only when it differs from eAN.
		/// </summary>
		private string eAN2;
		/// <summary>
		/// Stored as given; the Nazwa getter strips '^' on every read.
		/// </summary>
		private string nazwa;
		/// <summary>
		/// Set to -1 by Init.
		/// </summary>
		public int Priorytet;

		public decimal cenaSprzedazy;
		public decimal cenaZakupu;
		public decimal rotacja;
		public decimal rotacjasiec;
		/// <summary>
		/// Code as scanned; IloscZEAN reads a quantity from it when it is 13 characters long.
		/// </summary>
		public string eanOrg;
		public int DLV;

		/// <summary>
		/// 0 - brak
		/// 1 - ST REAP
		/// 2 - ST MAG
		/// 3 - Reappro
		/// </summary>
		public int _zarzad;

		private string cOLI;
		private string marka;
		private string iTM8;
		/// <summary>
		/// Set to true on each item that MaxCOLI_Search or MaxCOLI_SearchITM8 builds from a
		/// database row.
		/// </summary>
		private bool found;
		//W bazie zamówień
		public decimal IloscMin;
		/// <summary>
		/// Filled by UzupelnijDodatkowe and written back by ZapiszDodatkowe together with IloscMin,
		/// IloscOpt and IlosciOpis.
		/// </summary>
		public decimal IloscMax;
		public decimal IloscOpt;
		public string IlosciOpis;
		/// <summary>
		/// ARGB colour as an int, defaulting to light green (192,255,192); saved in the kolor
		/// column of dodatkowe.
		/// </summary>
		public int Kolor;
		//z bazy dochodzenia
		private decimal stanMag;
		private decimal stan2;
		private decimal roznica;
		/// <summary>
		/// Holds the last result of MaxCOLI_Search or MaxCOLI_SearchITM8.
		/// </summary>
		public decimal ItemMaxColi;

		/// <summary>
		/// DetencjaTyp, ot, o2t and bk are filled only by GetDetencja or GetDetencjaOld, and only
		/// when a detencja row is found.
		/// </summary>
		public string DetencjaTyp;
		public decimal ot;
		public decimal o2t;
		public decimal bk;
		public decimal cn;
		public decimal cb;
		public int dvl;
		public string infod;
		public string nom;
		public string dostawca;
		public string aktywny;
		/// <summary>
		/// VAT percentage, e.g. 23, used to strip tax from the selling price in MarzaDynamiczna and
		/// shown by VatString.
		/// </summary>
		public int vat;
		/// <summary>
		/// Divisor for the unit price in CenaZaJM_Napis; Init sets it to 1 so the price is
		/// unchanged, and a 0 makes that property return "".
		/// </summary>
		public decimal przelicznik;
		/// <summary>
		/// Unit text; "A.WA" in any letter case is shown as "kg" by JMDolna, JMGorna and
		/// JMDoEtykiety.
		/// </summary>
		public string jm;
		public string Alert = "";

		public decimal cenaZakupuCADENCIER;
		public string altjm;


		public ClassItem()
        {
			// Running Init here means no string field starts as null.
			Init();
		}
		private void Init()
        {
			eanOrg = "";
			eAN = eAN2 = nazwa = cOLI = marka = iTM8 = "";
			cenaSprzedazy = cenaZakupu = rotacja = rotacjasiec = 0;
			found = false;
			stan2 = stanMag = roznica = 0;
			IlosciOpis = "";
			IloscMax = IloscMin = IloscOpt = 0;
			// The same default is reapplied by UzupelnijDodatkowe when the stored colour can't be
			// read.
			Kolor = System.Drawing.Color.FromArgb(192, 255, 192).ToArgb();
			ItemMaxColi = 0;
			Priorytet = -1;
			cn = cb = 0;
			dvl = 0;
			DetencjaTyp = "";
			ot = o2t = bk = 0;
			infod = "";
			nom = dostawca = aktywny = "";
			vat = 0;
			DLV = 0;
			_zarzad = 0;
			przelicznik = 1;
			jm = altjm = "";
			Alert = "";
			cenaZakupuCADENCIER = 0;
        }

        /// <summary>
        /// Builds the lowest-price window: with an active promotion it starts 30 days before the
        /// promotion start, otherwise 30 days before today. The price is formatted "0.00" in the
        /// current culture and prefixed "NC30: ".
        /// </summary>
        public string NajnizszaCena30DniText()
        {
			var promo = Klasy.ClassSearch.CheckPromo(EAN, ITM8);

			klasy.ClassOmnibusv2 o = new klasy.ClassOmnibusv2();
			if (promo.IsPromo)
			{
				o.Data30Wstecz = promo.data_start.AddDays(-30);
				o.PromocjaStart = promo.data_start;
				o.PromocjaKoniec = promo.data_end;
			}
			else
			{
				o.Data30Wstecz = DateTime.Today.AddDays(-30);
			}
			o.IsPromo = promo.IsPromo;
			// Needs Data30Wstecz and IsPromo set beforehand, and must run before
			// ObliczNajnizszaCene, which works on the loaded elements.
			o.WczytajElementy(this.EAN, this.ITM8, o.Data30Wstecz);
			
			o.ObliczNajnizszaCene();
			return "NC30: " + o.NajnizszaCena.cena.ToString("0.00");
		}

		/// <summary>
		/// Label variant: in demo mode it returns fixed text without any lookup, returns "" unless
		/// the lowest price is above 0, and forces '.' as the decimal separator.
		/// </summary>
		public string NajnizszaCena30DniTextNaEtykiete()
		{
			if (Program.Demo == true)
				return "najniższa cena z 30 dni ----";
			var promo = Klasy.ClassSearch.CheckPromo(EAN, ITM8);

			klasy.ClassOmnibusv2 o = new klasy.ClassOmnibusv2();
			if (promo.IsPromo)
			{
				o.Data30Wstecz = promo.data_start.AddDays(-30);
				o.PromocjaStart = promo.data_start;
				o.PromocjaKoniec = promo.data_end;
			}
			else
			{
				o.Data30Wstecz = DateTime.Today.AddDays(-30);
			}
			o.IsPromo = promo.IsPromo;
			o.WczytajElementy(this.EAN, this.ITM8, o.Data30Wstecz);

			o.ObliczNajnizszaCene();
			if (o.NajnizszaCena.cena > 0)
				return "najniższa cena z 30 dni przed obniżką " + o.NajnizszaCena.cena.ToString("0.00").Replace(",",".");
			else
				return "";
		}

		/// <summary>
		/// Codes starting with 21, 24, 25, 27, 28 or 29 get their last character replaced with 0
		/// when they are 13 or 8 long, e.g. "2112345012347" becomes "2112345012340"; other codes
		/// are used unchanged. The price comes from kodyean for that code and this item's ITM8, and
		/// is 0 when no row matches or the value can't be converted.
		/// </summary>
		public decimal CenaMultikodu(string multikod)
        {
			string m = multikod;
			if ((m.StartsWith("21") || m.StartsWith("24") || m.StartsWith("29") || m.StartsWith("25") || m.StartsWith("27") || m.StartsWith("28")))
			{
				if (m.Length == 13)
					m = m.Substring(0, 12) + "0";
				if (m.Length == 8)
					m = m.Substring(0, 7) + "0";
			}

			decimal result = 0;
			SqliteCommand cmd5 = new SqliteCommand("SELECT cena from kodyean WHERE ean=@ean AND itm8=@itm8", Program.SqlConnTowary);
			cmd5.Parameters.AddWithValue("@ean", m);
			cmd5.Parameters.AddWithValue("@itm8", iTM8);
			try
			{
				result = Convert.ToDecimal(cmd5.ExecuteScalar());
			}
			catch { }
			cmd5.Dispose();
			return result;
		}

		/// <summary>
		/// Returns up to three lines from the okresy row of this EAN, or "" when there is no row.
		/// Each column is read in its own try, so an unreadable value drops only its own line.
		/// </summary>
		public string GetOkresy()
        {
			string outp = "";
			string e = EAN;
			try
			{
				// long.Parse drops leading zeros, e.g. "0059000123" becomes "59000123"; a
				// non-numeric EAN is kept as is because the FormatException is swallowed.
				e = long.Parse(e).ToString();
			}
			catch { }
			SqliteCommand cmd32 = new SqliteCommand("", Program.SqlConnTowary);
			cmd32.CommandText = "SELECT o1,o2,o3,m1,m2,m3 FROM okresy WHERE ean=@ean";
			cmd32.Parameters.AddWithValue("@ean", e);
			// ExecuteReader is outside any try, so a failing query here reaches the caller.
			SqliteDataReader rdr = cmd32.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					if (Klasy.Parametry.ShowMarzazDodatkowych == true)
					{
						decimal o1v = 0;
						decimal o2v = 0;
						decimal o3v = 0;
						try
						{
							o1v = rdr.GetDecimal(0);
							// Values whose "0.##" text is longer than 5 characters lose their
							// fraction so they fit the 6-column field, e.g. 1234.56 becomes "1234"
							// while 12.345 stays "12.35".
							if (o1v.ToString("0.##").Length > 5)
								o1v = Math.Floor(o1v);
						}
						catch { }
						try
						{
							o2v = rdr.GetDecimal(1);
							if (o2v.ToString("0.##").Length > 5)
								o2v = Math.Floor(o2v);
						}
						catch { }
						try
						{
							o3v = rdr.GetDecimal(2);
							if (o3v.ToString("0.##").Length > 5)
								o3v = Math.Floor(o3v);
						}
						catch { }

						try
						{
							// PadRight then Substring keeps the value exactly 6 characters wide;
							// the matching m column is appended as a whole-number percent unless
							// its text is "0", e.g. o1 12.5 and m1 15 give "12.5  15%".
							outp = outp + (o1v.ToString("0.##")).PadRight(6, ' ').Substring(0, 6) + ((rdr.GetDecimal(3).ToString() != "0") ? rdr.GetDecimal(3).ToString("0") + "%" : "") + "\n";
						}
						catch { }
						try
						{
							outp = outp + o2v.ToString("0.##").PadRight(6, ' ').Substring(0, 6) + ((rdr.GetDecimal(4).ToString() != "0") ? rdr.GetDecimal(4).ToString("0") + "%" : "") + "\n";
						}
						catch { }
						try
						{
							outp = outp + o3v.ToString("0.##").PadRight(6, ' ').Substring(0, 6) + ((rdr.GetDecimal(5).ToString() != "0") ? rdr.GetDecimal(5).ToString("0") + "%" : "") + "\n";
						}
						catch { }
					}
					else
					{
						try
						{
							// Without the flag, only o1..o3 are shown, formatted "0.##" with no
							// padding and no percentages.
							outp = outp + rdr.GetDecimal(0).ToString("0.##") + "\n";
						}
						catch { }
						try
						{
							outp = outp + rdr.GetDecimal(1).ToString("0.##") + "\n";
						}
						catch { }
						try
						{
							outp = outp + rdr.GetDecimal(2).ToString("0.##") + "\n";
						}
						catch { }
					}

				}
			}
			catch { }
			// The reader is closed and disposed before the command, whether or not a row was read.
			if (rdr != null)
			{
				if (!rdr.IsClosed)
					rdr.Close();
				rdr.Dispose();
			}
			cmd32.Dispose();
			return outp;
		}

		/// <summary>
		/// Same EAN normalisation and layout as GetOkresy, but reads okresy_likwidacji and prints
		/// the three values with default decimal formatting, without trimming or percentages.
		/// </summary>
		public string GetOkresyLikwidacji()
		{
			string outp = "";
			string e = EAN;
			try
			{
				e = long.Parse(e).ToString();
			}
			catch { }
			SqliteCommand cmd32 = new SqliteCommand("", Program.SqlConnTowary);
			cmd32.CommandText = "SELECT o1,o2,o3 FROM okresy_likwidacji WHERE ean=@ean";
			cmd32.Parameters.AddWithValue("@ean", e);
			SqliteDataReader rdr = cmd32.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					try
					{
						outp = outp + rdr.GetDecimal(0).ToString() + "\n";
					}
					catch { }
					try
					{
						outp = outp + rdr.GetDecimal(1).ToString() + "\n";
					}
					catch { }
					try
					{
						outp = outp + rdr.GetDecimal(2).ToString() + "\n";
					}
					catch { }
				}
			}
			catch { }
			try
			{
				if (rdr != null)
				{
					if (!rdr.IsClosed)
						rdr.Close();
					rdr.Dispose();
				}
			}
			catch { }
			cmd32.Dispose();
			return outp;
		}

		/// <summary>
		/// Reads the detencja row of the normalised EAN and, only when a row exists, copies bk, ot,
		/// o2t and the type into this item's fields. Returns "BK:… O2T:… OT:… TYP:…" or "" when
		/// there is no row; a column that can't be read stays 0 or "".
		/// </summary>
		public string GetDetencja()
		{
			string outp = "";
			string e = EAN;
			try
			{
				e = long.Parse(e).ToString();
			}
			catch { }
			SqliteCommand cmd32 = new SqliteCommand("", Program.SqlConnTowary);
			cmd32.CommandText = "SELECT bk,ot,o2t,typ FROM detencja WHERE ean=@ean";
			cmd32.Parameters.AddWithValue("@ean", e);
			SqliteDataReader rdr = cmd32.ExecuteReader();
			decimal bk = 0;
			decimal ot = 0;
			decimal o2t = 0;
			string typ = "";
			try
			{
				if (rdr.Read())
				{
					try
					{
						bk = rdr.GetDecimal(0);
					}
					catch { }
					try
					{
						ot = rdr.GetDecimal(1);
					}
					catch { }
					try
					{
						o2t = rdr.GetDecimal(2);
					}
					catch { }
					try
					{
						typ = rdr.GetString(3);
					}
					catch { }
					// The locals share names with the fields, hence the explicit this.
					this.bk = bk;
					this.o2t = o2t;
					this.ot = ot;
					this.DetencjaTyp = typ;
					outp = "BK:" + bk.ToString() + "  O2T:" + o2t.ToString() + "  OT:" + ot.ToString() + "  TYP:" + typ;
				}
			}
			catch { }
			if (rdr != null)
			{
				if (!rdr.IsClosed)
					rdr.Close();
				rdr.Dispose();
			}
			cmd32.Dispose();
			return outp;
		}

		/// <summary>
		/// Same query as GetDetencja but keyed on EAN exactly as stored, without stripping leading
		/// zeros, and it writes the fields directly. Returns true when a row was found, even if
		/// some of its columns could not be read.
		/// </summary>
		public bool GetDetencjaOld()
		{
			bool outp = false;

			SqliteCommand cmd32 = new SqliteCommand("", Program.SqlConnTowary);
			cmd32.CommandText = "SELECT bk,ot,o2t,typ FROM detencja WHERE ean=@ean";
			cmd32.Parameters.AddWithValue("@ean", EAN);
			SqliteDataReader rdr = cmd32.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					try
					{
						bk = rdr.GetDecimal(0);
					}
					catch { }
					try
					{
						ot = rdr.GetDecimal(1);
					}
					catch { }
					try
					{
						o2t = rdr.GetDecimal(2);
					}
					catch { }
					try
					{
						DetencjaTyp = rdr.GetString(3);
					}
					catch { }
					outp = true;
				}
			}
			catch { }
			if (rdr != null)
			{
				if (!rdr.IsClosed)
					rdr.Close();
				rdr.Dispose();
			}
			cmd32.Dispose();
			return outp;
		}

		/// <summary>
		/// Loads the order settings for the normalised EAN from dodatkowe on the order connection.
		/// With no row every field keeps its current value; an unreadable column leaves its field
		/// unchanged, except the colour, which falls back to the default green.
		/// </summary>
		public void UzupelnijDodatkowe()
        {
			SqliteCommand cmd32 = new SqliteCommand("", Program.SqlConnZamowienia);
			cmd32.CommandText = "SELECT ilosc_min,ilosc_max,ilosc_opt,opis,kolor FROM dodatkowe WHERE ean=@ean";
			string e = EAN;
			try
			{
				e = long.Parse(e).ToString();
			}
			catch { }
			cmd32.Parameters.AddWithValue("@ean", e);
			SqliteDataReader rdr = cmd32.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					try
					{
						IloscMin = rdr.GetDecimal(0);
					}
					catch { }
					try
					{
						IloscMax = rdr.GetDecimal(1);
					}
					catch { }
					try
					{
						IloscOpt = rdr.GetDecimal(2);
					}
					catch { }
					try
					{
						IlosciOpis = rdr.GetString(3);
					}
					catch { }
					try
					{
						Kolor = rdr.GetInt32(4);
					}
					catch { Kolor = System.Drawing.Color.FromArgb(192, 255, 192).ToArgb(); }
				}
            }
			catch { }
			if (rdr != null)
			{
				if (!rdr.IsClosed)
					rdr.Close();
				rdr.Dispose();
			}
			cmd32.Dispose();
		}

		/// <summary>
		/// Saves IloscMin, IloscMax, IloscOpt, IlosciOpis, Kolor and the name for the normalised
		/// EAN, first deleting any existing row so the insert writes a fresh one. If the insert
		/// throws, the same values are written with an UPDATE; an exception from that UPDATE
		/// reaches the caller.
		/// </summary>
		public void ZapiszDodatkowe()
        {
			string tmpEAN;
			tmpEAN = EAN;
			try
			{
				tmpEAN = long.Parse(EAN).ToString();
			}
			catch { }
			SqliteCommand cmd32 = new SqliteCommand("", Program.SqlConnZamowienia);


			cmd32.CommandText = "DELETE FROM dodatkowe WHERE ean=@ean";
			cmd32.Parameters.AddWithValue("@ean", tmpEAN);
			cmd32.ExecuteNonQuery();
			// Cleared so the insert's parameters start from an empty set and @ean isn't added a
			// second time.
			cmd32.Parameters.Clear();


			cmd32.CommandText = "INSERT INTO dodatkowe (ean,ilosc_min,ilosc_max,ilosc_opt,opis,kolor,nazwa) VALUES (@ean,@ilosc_min,@ilosc_max,@ilosc_opt,@opis,@kolor,@nazwa)";
			cmd32.Parameters.AddWithValue("@ean", tmpEAN);
			cmd32.Parameters.AddWithValue("@ilosc_min", this.IloscMin);
			cmd32.Parameters.AddWithValue("@ilosc_max", IloscMax);
			cmd32.Parameters.AddWithValue("@ilosc_opt", IloscOpt);
			cmd32.Parameters.AddWithValue("@opis", IlosciOpis);
			cmd32.Parameters.AddWithValue("@kolor", Kolor);
			// The character with code 0x80 is removed from the name before saving.
			cmd32.Parameters.AddWithValue("@nazwa", this.Nazwa.Replace( ((char)0x80).ToString(),""));

			try
			{
				cmd32.ExecuteNonQuery();
			} catch
            {
				// Only CommandText changes, so the parameters bound for the insert are reused as
				// they are.
				cmd32.CommandText = "Update dodatkowe SET ilosc_min=@ilosc_min,ilosc_max=@ilosc_max,ilosc_opt=@ilosc_opt,opis=@opis,kolor=@kolor,nazwa=@nazwa WHERE ean=@ean";
				cmd32.ExecuteNonQuery();
			}
			cmd32.Dispose();
		}

		/// <summary>
		/// Like ZapiszDodatkowe but with no DELETE first: when the insert throws for any reason,
		/// the values go through an UPDATE keyed on ean, which changes nothing if no row exists.
		/// </summary>
		public void ZapiszDodatkoweBezUsuwania()
		{
			SqliteCommand cmd32 = new SqliteCommand("", Program.SqlConnZamowienia);

			string tmpEAN = EAN;
			try
			{
				tmpEAN = long.Parse(tmpEAN).ToString();
			}
			catch { };

			cmd32.CommandText = "INSERT INTO dodatkowe (ean,ilosc_min,ilosc_max,ilosc_opt,opis,kolor,nazwa) VALUES (@ean,@ilosc_min,@ilosc_max,@ilosc_opt,@opis,@kolor,@nazwa)";
			cmd32.Parameters.AddWithValue("@ean", tmpEAN);
			cmd32.Parameters.AddWithValue("@ilosc_min", this.IloscMin);
			cmd32.Parameters.AddWithValue("@ilosc_max", IloscMax);
			cmd32.Parameters.AddWithValue("@ilosc_opt", IloscOpt);
			cmd32.Parameters.AddWithValue("@opis", IlosciOpis);
			cmd32.Parameters.AddWithValue("@kolor", Kolor);
			cmd32.Parameters.AddWithValue("@nazwa", this.Nazwa.Replace(((char)0x80).ToString(), ""));

			try
			{
				cmd32.ExecuteNonQuery();
			}
			catch
			{
				cmd32.CommandText = "Update dodatkowe SET ilosc_min=@ilosc_min,ilosc_max=@ilosc_max,ilosc_opt=@ilosc_opt,opis=@opis,kolor=@kolor,nazwa=@nazwa WHERE ean=@ean";
				cmd32.ExecuteNonQuery();
			}
			cmd32.Dispose();
		}
		/// <summary>
		/// Loads every towary row for this item's normalised EAN into temporary items, highest
		/// priorytet first, and returns the largest COLI among them. Example: rows with COLI "6"
		/// and "12" give 12, one row gives its own COLI, no rows give 0. The result is also kept in
		/// ItemMaxColi.
		/// </summary>
		internal decimal MaxCOLI_Search(string ean)
		{
			System.Collections.Generic.List<ClassItem> il = new System.Collections.Generic.List<ClassItem>();



			string tmpEAN = this.EAN;
			try
			{
				tmpEAN = long.Parse(tmpEAN).ToString();
			}
			catch { }

			SqliteCommand cmd22 = new SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica FROM towary WHERE ean=@ean order by priorytet desc", Program.SqlConnTowary);
			cmd22.Parameters.AddWithValue("@ean", tmpEAN);
			SqliteDataReader rdr = cmd22.ExecuteReader();
			try
			{
				// An exception while reading a row ends the loop, and only the rows read so far
				// take part in the maximum.
				while (rdr.Read())
				{
					ClassItem c = new ClassItem();
					c.EAN = rdr.GetString(0);
					c.Nazwa = rdr.GetString(1);
					c.cenaSprzedazy = rdr.GetDecimal(2);
					try
					{
						c.StanMag = rdr.GetDecimal(3);
					}
					catch
					{
						try
						{
							// A new NumberFormatInfo uses '.' as the separator, so "1,5" is tried
							// as "1.5" under the current culture first; if that fails the raw text
							// is tried.
							c.StanMag = Convert.ToDecimal(rdr.GetString(3).Replace(",", (new System.Globalization.NumberFormatInfo()).NumberDecimalSeparator));
						}
						catch
						{
							c.StanMag = Convert.ToDecimal(rdr.GetString(3));
						}
					}
					c.Rotacja = rdr.GetDecimal(4);
					c.COLI = rdr.GetString(5);
					c.Marka = rdr.GetString(6);
					c.cenaZakupu = rdr.GetDecimal(7);
					c.ITM8 = rdr.GetString(8);
					try
					{
						c.Stan2 = rdr.GetDecimal(9);
					}
					catch
					{
						try
						{
							c.Stan2 = Convert.ToDecimal(rdr.GetString(9).Replace(",", "."));
						}
						catch
						{
							c.Stan2 = Convert.ToDecimal(rdr.GetString(9));
						}
					}
					try
					{
						c.Roznica = rdr.GetDecimal(10);
					}
					catch
					{
						try
						{
							c.Roznica = Convert.ToDecimal(rdr.GetString(10).Replace(",", "."));
						}
						catch
						{
							c.Roznica = Convert.ToDecimal(rdr.GetString(10));
						}
					}
					c.Found = true;
					il.Add(c);
				}
			}
			catch { }
			if (rdr != null)
			{
				if (!rdr.IsClosed)
					rdr.Close();
				rdr.Dispose();
			}
			cmd22.Dispose();

			decimal max = 0;
			if (il.Count > 1)
			{
				foreach (var i in il)
				{
					// COLI text that isn't a number throws here, outside any try, and the
					// exception reaches the caller.
					if (Convert.ToDecimal(i.COLI) > max)
						max = Convert.ToDecimal(i.COLI);
				}
				for (int i = 0; i < il.Count; i++)
				{
					// Only the temporary items receive the maximum; this item's own COLI is not
					// changed.
					il[i].COLI = max.ToString();
				}
			}
			else if (il.Count == 1)
			{
				max = Convert.ToDecimal(il[0].COLI);
			}

			ItemMaxColi = max;
			return max;
		}

		/// <summary>
		/// Same as MaxCOLI_Search but keyed on the normalised ITM8 passed in, so every EAN sharing
		/// that ITM8 takes part, in no particular order.
		/// </summary>
		internal decimal MaxCOLI_SearchITM8(string itm)
		{
			System.Collections.Generic.List<ClassItem> il = new System.Collections.Generic.List<ClassItem>();
			 
			SqliteCommand cmd22 = new SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica FROM towary WHERE itm8=@itm", Program.SqlConnTowary);


			string tmpITM8 = itm;
			try
			{
				tmpITM8 = long.Parse(tmpITM8).ToString();
			}
			catch { }

			cmd22.Parameters.AddWithValue("@itm", tmpITM8);
			SqliteDataReader rdr = cmd22.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					ClassItem c = new ClassItem();
					c.EAN = rdr.GetString(0);
					c.Nazwa = rdr.GetString(1);
					c.cenaSprzedazy = rdr.GetDecimal(2);
					try
					{
						c.StanMag = rdr.GetDecimal(3);
					}
					catch
					{
						try
						{
							c.StanMag = Convert.ToDecimal(rdr.GetString(3).Replace(",", "."));
						}
						catch
						{
							c.StanMag = Convert.ToDecimal(rdr.GetString(3));
						}
					}
					c.Rotacja = rdr.GetDecimal(4);
					c.COLI = rdr.GetString(5);
					c.Marka = rdr.GetString(6);
					c.cenaZakupu = rdr.GetDecimal(7);
					c.ITM8 = rdr.GetString(8);
					try
					{
						c.Stan2 = rdr.GetDecimal(9);
					}
					catch
					{
						try
						{
							c.Stan2 = Convert.ToDecimal(rdr.GetString(9).Replace(",", "."));
						}
						catch
						{
							c.Stan2 = Convert.ToDecimal(rdr.GetString(9));
						}
					}
					try
					{
						c.Roznica = rdr.GetDecimal(10);
					}
					catch
					{
						try
						{
							c.Roznica = Convert.ToDecimal(rdr.GetString(10).Replace(",", (new System.Globalization.NumberFormatInfo()).NumberDecimalSeparator));
						}
						catch
						{
							c.Roznica = Convert.ToDecimal(rdr.GetString(10));
						}
					}
					c.Found = true;
					il.Add(c);
				}
			}
			catch { }
			if (rdr != null)
			{
				if (!rdr.IsClosed)
					rdr.Close();
				rdr.Dispose();
			}
			cmd22.Dispose();

			decimal max = 0;
			if (il.Count > 1)
			{
				foreach (var i in il)
				{
					if (Convert.ToDecimal(i.COLI) > max)
						max = Convert.ToDecimal(i.COLI);
				}
				for (int i = 0; i < il.Count; i++)
				{
					il[i].COLI = max.ToString();
				}
			}
			else if (il.Count == 1)
			{
				max = Convert.ToDecimal(il[0].COLI);
			}
			
			ItemMaxColi = max;
			return max;
		}

		/// <summary>
		/// Quantity coded inside a 13-character scanned code whose prefix is 21, 25, 27, 28 or 29:
		/// characters 8 to 12 are read as an integer and divided by 1000. Example: "2912345012345"
		/// gives "01234", so 1.234. Any other code gives 0.
		/// </summary>
		public decimal IloscZEAN
		{
			get
			{
				decimal outp = 0;
				if (this.eanOrg.Length != 13)
					return outp;
				if (eanOrg.StartsWith("21") || eanOrg.StartsWith("25") || eanOrg.StartsWith("27") || eanOrg.StartsWith("28") || eanOrg.StartsWith("29"))
				{
					outp = Convert.ToDecimal(int.Parse(eanOrg.Substring(7, 5)));
					outp = outp / 1000;
				}

				return outp;
			}
		}

		public string EAN
		{
			get
			{
				return eAN;
			}
			set
			{
				eAN = value;
			}
		}

		/// <summary>
		/// Returns "" when the second code equals the first, so callers can show it only when it
		/// adds information.
		/// </summary>
		public string EAN2
		{
			get
			{
				if (eAN == eAN2)
					return "";
				return eAN2;
			}
			set
			{
				eAN2 = value;
			}
		}

		public string Nazwa
		{
			get
			{
				return nazwa.Replace("^", "");
			}
			set
			{
				nazwa = value;
			}
		}
		
		/// <summary>
		/// Returns cenaSprzedazy.
		/// </summary>
		public decimal CenaSprzedazy
		{
			get
			{
				decimal result = 0;
				try
				{
					result = cenaSprzedazy;
				}
				catch
				{
					try
					{
						result = Convert.ToDecimal(cenaSprzedazy);
					}
					catch
					{
						try
						{
							result = cenaSprzedazy;
						}
						catch { }
					}
				}
				return result;
			}
			set
			{
				cenaSprzedazy = value;
			}
		}

		public decimal Stan2
		{
			get
			{
				return stan2;
			}
			set
			{
				stan2 = value;
			}
		}

		public decimal Roznica
		{
			get
			{
				return roznica;
			}
			set
			{
				roznica = value;
			}
		}

		/// <summary>
		/// InwentDodawanie decides the sign of the difference: stock 10 and difference 3 give 13
		/// when it is set and 7 when it is not.
		/// </summary>
		public decimal StanNowe
		{
			get
			{
				if (Klasy.Parametry.InwentDodawanie == true)
					return stanMag + roznica;
				else
					return stanMag - roznica;
			}
		}

		public decimal StanMag
		{
			get
			{
				return stanMag;
			}
			set
			{
				stanMag = value;
			}
		}
		public decimal Rotacja
		{
			get
			{
				return rotacja;
			}
			set
			{
				rotacja = value;
			}
		}

		public decimal RotacjaSiec
		{
			get
			{
				return rotacjasiec;
			}
			set
			{
				rotacjasiec = value;
			}
		}

		/// <summary>
		/// Shows the network rotation after " »" only when it is positive, e.g. 2.5 gives " »2.5".
		/// </summary>
		public string RotacjaSiecString
		{
			get
			{
				string outp = rotacjasiec > 0 ? " »" + rotacjasiec.ToString("0.##") : "";

				return outp;
			}
		}

		public string COLI
		{
			get
			{
				return cOLI;
			}
			set
			{
				cOLI = value;
			}
		}

		public string Marka
		{
			get
			{
				// Strips '^' on every read; MarkaNaWydruk reads the raw field instead.
				return marka.Replace("^","");
			}
			set
			{
				marka = value;
			}
		}
		public decimal CenaZakupu
		{
			get
			{
				decimal result = 0;
				try
				{
					result = cenaZakupu;
				}
				catch
				{
					try
					{
						result = Convert.ToDecimal(cenaZakupu);
					}
					catch
					{
						try
						{
							result = cenaZakupu;
						}
						catch { }
					}
				}
				return result;
			}
			set
			{
				cenaZakupu = value;
			}
		}
		public string ITM8
		{
			get
			{
				return iTM8;
			}
			set
			{
				iTM8 = value;
			}
		}
		public bool Found
		{
			get
			{
				return found;
			}
			set
			{
				found = value;
			}
		}

		/// <summary>
		/// Sum of ilosc in uzupelnienie for the EAN as stored. With no matching rows SQL SUM gives
		/// NULL, the conversion throws, and the result is 0.
		/// </summary>
		public int IloscKompletacja
        {
            get
            {
				int outp = 0;
				SqliteCommand cmd22 = new SqliteCommand("SELECT SUM(ilosc) from uzupelnienie WHERE ean=@ean", Program.SqlConnZamowienia);
				cmd22.Parameters.AddWithValue("@ean", EAN);
				try
				{
					outp = Convert.ToInt32(cmd22.ExecuteScalar());
				}
				catch { }
				cmd22.Dispose();

				return outp;
            }
        }

		/// <summary>
		/// Margin percent against the gross price: net = cs / ((100 + vat) / 100), result = 100 *
		/// (net - cz) / cs. Example: cs 12.30, vat 23 gives net 10.00; with cz 8 the result is
		/// about 16.26. A zero selling price makes the division throw, and 0 is returned.
		/// </summary>
		public decimal MarzaDynamiczna
        {
            get
            {
                try
                {
					decimal cz = 0;
					decimal cs = 0;
					try
					{
						cz = cenaZakupu;
					}
					catch
					{
						try
						{
							cz = Convert.ToDecimal(cenaZakupu);
						}
						catch
						{
							try
							{
								cz = cenaZakupu;
							}
							catch { }
						}
					}

					try
					{
						cs = cenaSprzedazy;
					}
					catch
					{
						try
						{
							cs = Convert.ToDecimal(cenaSprzedazy);
						}
						catch
						{
							try
							{
								cs = cenaSprzedazy;
							}
							catch { }
						}
					}
					return 100 * (((cs / ((100 + vat) / 100.0m)) - cz) / cs);
				}
                catch
                {
					return 0;
                }
            }
        }

		/// <summary>
		/// Unit-price text such as "CENA ZA kg=12.50" for price 25 and przelicznik 2, with '.' as
		/// the separator; "" when jm is empty or the division fails.
		/// </summary>
		public string CenaZaJM_Napis
		{
			get
			{
				if (jm == "")
					return "";
				try
				{
					string result = "CENA ZA " + JMDolna + "=";
					decimal cz = CenaSprzedazy / przelicznik;
					return result + cz.ToString("0.00").Replace(",", ".");
				}
				catch
				{
					return "";
				}
			}
		}
		/// <summary>
		/// Returns the iface column of the first towary row matching either the EAN or the ITM8, or
		/// 0 when there is none or it can't be read.
		/// </summary>
		public int FaceLiczba
		{
			get
			{

				int outp = 0;

				try
				{
					SqliteCommand cmd32 = new SqliteCommand("SELECT ppolki,iface FROM towary WHERE ean=@ean OR itm8=@itm8", Program.SqlConnTowary);
					cmd32.Parameters.AddWithValue("@ean", this.eAN);
					cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
					// If ExecuteReader fails, rdr stays null, rdr.Read throws inside the next try
					// and the result is 0.
					SqliteDataReader rdr = null;
					try
					{
						rdr = cmd32.ExecuteReader();
					}
					catch { }
					try
					{
						if (rdr.Read())
						{
							outp = rdr.GetInt32(1);
						}
					}
					catch
					{
						outp = 0;
					}
					if (rdr != null)
					{
						if (!rdr.IsClosed)
							rdr.Close();
						rdr.Dispose();
					}
					cmd32.Dispose();
				}
				catch { }
				return outp;
			}
		}
		/// <summary>
		/// True only when the first matching row's wplanogramie is 1; no row or an unreadable value
		/// gives false.
		/// </summary>
		public bool WPlanogramie
		{
			get
			{

				bool outp = false;



				try
				{
					SqliteCommand cmd32 = new SqliteCommand("SELECT wplanogramie FROM towary WHERE ean=@ean OR itm8=@itm8", Program.SqlConnTowary);
					cmd32.Parameters.AddWithValue("@ean", this.EAN);
					cmd32.Parameters.AddWithValue("@itm8", this.ITM8);
					SqliteDataReader rdr = cmd32.ExecuteReader();
					try
					{
						if (rdr.Read())
						{
							outp = rdr.GetInt32(0) == 1;
						}
					}
					catch
					{
						outp = false;
					}
					if (rdr != null)
					{
						if (!rdr.IsClosed)
							rdr.Close();
						rdr.Dispose();
					}
					cmd32.Dispose();
				}
				catch { }
				return outp;
			}
		}
		/// <summary>
		/// Builds shelf text from the first matching row: ppolki is capacity, possible = capacity
		/// minus StanMag (not below 0), and the bracket holds how many whole COLI fit. Example:
		/// capacity 24, stock 10, COLI "6", face 3 give "F:3  POJ:24 MAX:14 (2)". Capacity 0, no
		/// row, or a COLI that isn't a non-zero integer gives "".
		/// </summary>
		public string FaceInfo
		{
			get
			{

				string outp = "";



				try
				{
					SqliteCommand cmd32 = new SqliteCommand("SELECT ppolki,iface FROM towary WHERE ean=@ean OR itm8=@itm8", Program.SqlConnTowary);
					cmd32.Parameters.AddWithValue("@ean", this.eAN);
					cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
					SqliteDataReader rdr = null;
					try
					{
						rdr = cmd32.ExecuteReader();
					} catch { }
					try
					{
						if (rdr.Read())
						{
							var qty = rdr.GetInt32(0);
							var facenr = rdr.GetInt32(1);
							if (qty != 0)
							{
								decimal possible = qty - this.StanMag;
								if (possible < 0)
									possible = 0;
								int maxnowe = (int)Math.Floor(possible / Convert.ToInt32(this.COLI));
								if (maxnowe < 0)
									maxnowe = 0;
								// Zero is written out as "0" because the "#.##" format would print
								// nothing for it.
								outp = "F:" + facenr.ToString().PadRight(2, ' ') + " POJ:" + qty.ToString().PadRight(2, ' ') + " MAX:" + (possible == 0 ? "0" : possible.ToString("#.##")) + " (" + (maxnowe).ToString() + ")";

							}
						}
					}
					catch
					{
						outp = "";
					}
					if (rdr != null)
					{
						if (!rdr.IsClosed)
							rdr.Close();
						rdr.Dispose();
					}
					cmd32.Dispose();
				} catch { }
				return outp;
			}
		}

		/// <summary>
		/// Membership test: COUNT(*) over pomaranczowe for rows matching the EAN or the ITM8; LIMIT
		/// 1 limits the result rows, not the count. Any failure gives false.
		/// </summary>
		public bool IsOrange
		{
			get
			{

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from pomaranczowe WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		/// <summary>
		/// Same membership test as IsOrange, against zolte.
		/// </summary>
		public bool IsYellow
		{
			get
			{

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from zolte WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		/// <summary>
		/// Same membership test, against toptanio.
		/// </summary>
		public bool IsTopTanio
		{
			get
			{

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from toptanio WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		/// <summary>
		/// Same membership test, against nowosci.
		/// </summary>
		public bool IsNowosci
		{
			get
			{

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from nowosci WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		/// <summary>
		/// Same membership test, against minicenka.
		/// </summary>
		public bool IsMiniCenka
		{
			get
			{

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from minicenka WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		/// <summary>
		/// kwota of one kaucje row matching the EAN or the ITM8; 0 when there is none.
		/// </summary>
		public decimal Kaucja
		{
			get
			{

				decimal outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT kwota from kaucje WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToDecimal(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp;
			}
		}

		

		/// <summary>
		/// Same membership test, against nowanizszacena.
		/// </summary>
		public bool IsNowaNizszaCena
		{
			get
			{

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from nowanizszacena WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		

		/// <summary>
		/// nowacena of the first cieszycenka row returned for the EAN or the ITM8, 0 when none;
		/// unlike IsCieszyCenka it does not check Program.JestListaInterTanio.
		/// </summary>
		public decimal CenaCieszyCenka
		{
			get
			{

				decimal outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT nowacena from cieszycenka WHERE ean=@ean OR itm8=@itm8", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.eAN);
				cmd32.Parameters.AddWithValue("@itm8", this.iTM8);
				try
				{
					outp = Convert.ToDecimal(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp;
			}
		}
		/// <summary>
		/// Returns false without querying while Program.JestListaInterTanio is false; otherwise the
		/// same membership test on cieszycenka.
		/// </summary>
		public bool IsCieszyCenka
		{
			get
			{
				if (Program.JestListaInterTanio == false) return false;

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from cieszycenka WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.EAN);
				cmd32.Parameters.AddWithValue("@itm8", this.ITM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}
		/// <summary>
		/// Gated by Program.JestListaTop, then a membership test on lista_top.
		/// </summary>
		public bool IsListaTop
		{
			get
			{
				if (Program.JestListaTop == false) return false;

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from lista_top WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.EAN);
				cmd32.Parameters.AddWithValue("@itm8", this.ITM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}
		/// <summary>
		/// Gated by Program.JestListaCadencier, then a membership test on lista_cadencier.
		/// </summary>
		public bool IsListaCadencier
		{
			get
			{
				if (Program.JestListaCadencier == false) return false;

				int outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT COUNT(*) from lista_cadencier WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.EAN);
				cmd32.Parameters.AddWithValue("@itm8", this.ITM8);
				try
				{
					outp = Convert.ToInt32(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}
		/// <summary>
		/// Reads the ean of one matching lista_nowosci row and is true when it converts to a
		/// positive number; no row or a non-numeric ean gives false.
		/// </summary>
		public bool IsListaNowosci
		{
			get
			{
				if (Program.JestListaNowosci == false) return false;

				long outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT ean from lista_nowosci WHERE ean=@ean OR itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@ean", this.EAN);
				cmd32.Parameters.AddWithValue("@itm8", this.ITM8);
				try
				{
					outp = Convert.ToInt64(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		/// <summary>
		/// Matches on ITM8 only, so every EAN sharing that ITM8 gets the same answer.
		/// </summary>
		public bool IsNajtanwszyWKategorii
		{
			get
			{
				if (Program.JestListaNajtanszywKategorii == false) return false;

				long outp = 0;



				SqliteCommand cmd32 = new SqliteCommand("SELECT ean from lista_nk WHERE itm8=@itm8 LIMIT 1", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@itm8", this.ITM8);
				try
				{
					outp = Convert.ToInt64(cmd32.ExecuteScalar());
				}
				catch
				{

				}

				cmd32.Dispose();
				return outp > 0;
			}
		}

		/// <summary>
		/// E.g. "MIN:2 MAX:10 OPT:5 " followed by the description; whole numbers print without
		/// decimals.
		/// </summary>
		public string InfoDodatkowe
        {
            get
            {
				return "MIN:" + IloscMin.ToString("0.##") + " MAX:" + IloscMax.ToString("0.##") + " OPT:" + IloscOpt.ToString("0.##") + " " + IlosciOpis; 
            }
        }
		/// <summary>
		/// Packaging count as an integer; text that isn't a plain integer, such as "6.5", gives 0.
		/// </summary>
		public int IlewCOLI
		{
			get
			{
				try
				{
					return int.Parse(this.COLI);
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Looks up only when nom is 6 characters once spaces are removed and starts with "70",
		/// e.g. "70 1234" is queried as "701234". Trailing spaces of the name are trimmed; with no
		/// row ExecuteScalar returns null, ToString throws and "" is returned.
		/// </summary>
		public string KrajPochodzenia
        {
			get
			{
				if (nom == "")
					return "";
				if (nom.Replace(" ", "").Length != 6)
					return "";
				if (!nom.StartsWith("70"))
					return "";
				string outp = "";
				SqliteCommand cmd32 = new SqliteCommand("SELECT nazwa from nomenklatury WHERE nom=@nom", Program.SqlConnTowary);
				cmd32.Parameters.AddWithValue("@nom", nom.Replace(" ", ""));
				try
				{
					outp = cmd32.ExecuteScalar().ToString().TrimEnd(' ');

				}
				catch
				{
				}
				cmd32.Dispose();

				return outp;
			}
        }

		/// <summary>
		/// Stock divided by daily rotation times 7, cut to a whole number: stock 20 and rotation 10
		/// give " Zapas:14". Zero rotation throws, which is caught and yields ""; hidden entirely
		/// when PokazZapas is off.
		/// </summary>
		public string Zapas
        {
            get
            {
				string output = "";
				if (Klasy.Parametry.PokazZapas == false)
					return output;
				decimal zapas = 0;
				try
				{
					zapas = (stanMag / rotacja) * 7;
				}
				catch { }
				if (zapas == 0)
					return "";
				output = " Zapas:" + ((int)zapas).ToString();
				return output;
			}
        }

		/// <summary>
		/// E.g. " V:23%".
		/// </summary>
		public string VatString
        {
            get
            {
				return " V:" + vat.ToString() + "%";
            }
        }

		public string JMDolna
		{
			get {
				if (jm == "")
					return "";
				if (jm.ToUpper() == ("A.WA"))
					return "kg";
				return jm; 
			}
		}

		/// <summary>
		/// altjm, when set, wins over jm; "A.WA" maps to "kg", exactly "op." stays "op.", and any
		/// other non-empty unit is shown as "szt.".
		/// </summary>
		public string JMGorna
		{
			get
			{
				if (altjm != "")
					return altjm;
				if (jm == "")
					return "";
				if (jm.ToUpper() == ("A.WA"))
					return "kg";
				if (jm == ("op."))
					return "op.";
				return "szt.";
			}
		}

		/// <summary>
		/// Same mapping as JMDolna.
		/// </summary>
		public string JMDoEtykiety
		{
			get
			{
				if (jm == "")
					return "";
				if (jm.ToUpper() == ("A.WA"))
					return "kg";
				return jm;
			}
		}
		/// <summary>
		/// Only values 3 and 2 produce text; 0, 1 and any other value give "".
		/// </summary>
		public string Zarzad
		{
			get
			{
				if (_zarzad == 0) return "";

				if (_zarzad == 3)
				{
					return "Reappro";
				}
				else
				if (_zarzad == 2)
				{
					return "St.Mag.";
				}
				return "";
			}
		}

		/// <summary>
		/// jak nie puste to bierze marke a jak puste to bierze dostawce do 30 znakow
		/// </summary>
		public string MarkaNaWydruk
        {
			// Uses the raw marka field, so unlike Marka it keeps any '^' characters; only the
			// supplier name is cut to 30 characters.
			get
			{
				if (marka != "") return marka;
				string result = dostawca;
				if (result.Length > 30)
					result = result.Substring(0, 30);
				return result;
			}
        }
	}
}
