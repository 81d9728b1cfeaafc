/*
 * Holds one record built from four strings, parsing two of them into numbers on construction.
 */
using PriceChecker;

namespace Ecadencier.Activities
{
    public class Element4Pola
    {
        public string nazwa;
        public string ean;       
        public decimal ilosc;
        public int id;

        public Element4Pola(string _id,string _nazwa, string _ean, string _ilosc)
        {
            this.nazwa = _nazwa;
            this.id = int.Parse(_id);
            this.ean = _ean;
            // Parsing uses the current culture, and null or malformed text throws here, as with
            // int.Parse above.
            this.ilosc = decimal.Parse(_ilosc);           
        }
    }
}
