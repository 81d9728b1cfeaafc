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
		/// tak ustawia SearchH: true, gdy Date()&lt;data_end daje 0 (data_end nie jest późniejsza niż dziś)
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
