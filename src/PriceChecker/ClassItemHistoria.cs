using System;

namespace PriceChecker
{
	/// <summary>
	/// Pozycja towaru w dokumencie (historia towaru w zamówieniach, ClassSearch.SearchH)
	/// </summary>
	public class ClassItemHistoria
	{
		public string EAN;
		public string ITM8;
		public string Nazwa;
		public string Opis;
		public string OpisDok;
		public DateTime DataStart;
		public DateTime DataEnd;
		public decimal Ilesztuk;
		public int Ilecoli;
		public int Ilewcoli;
		public bool Promocyjne;
		/// <summary>
		/// dokument jeszcze niezrealizowany (data_end w przyszłości)
		/// </summary>
		public bool Future;
		/// <summary>
		/// dni do daty realizacji (sortowanie)
		/// </summary>
		public float Order;
		public decimal cn;
		public decimal cb;
		public int dvl;
		public string infod;

		public ClassItemHistoria()
		{
			EAN = ITM8 = Nazwa = Opis = OpisDok = infod = "";
			DataStart = DataEnd = DateTime.MinValue;
			Ilesztuk = cn = cb = 0;
			Ilecoli = Ilewcoli = dvl = 0;
			Promocyjne = Future = false;
			Order = 0;
		}
	}
}
