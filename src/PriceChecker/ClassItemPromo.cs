/*
 * Holds one product's promotion data: the active flag, start and end dates, old and promotional
 * prices, and the product codes, all starting empty or zero.
 */
using System;

namespace PriceChecker
{
	/// <summary>
	/// Promocja towaru (tabela promocjewsystemie)
	/// </summary>
	public class ClassItemPromo
	{
		public bool IsPromo;
		public DateTime data_start;
		public DateTime data_end;
		public decimal stara;
		public decimal promocyjna;
		public string ean;
		public string itm8;

		public ClassItemPromo()
		{
			IsPromo = false;
			data_start = data_end = DateTime.MinValue;
			stara = promocyjna = 0;
			ean = itm8 = "";
		}
	}
}
