using System;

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
	}
}
