namespace Ecadencier.Klasy
{
    public static class Barcode
    {
        /// <summary>
        /// Computes the check digit for a digit string without its check digit, for example "12"
        /// gives "3"; a non-digit character makes int.Parse throw, and an empty string gives "0".
        /// </summary>
        public static string CreateChecksum(string EAN)
        {
            int isSum = 0;
            int iChk;

            // Walks from the rightmost digit, which gets weight 3, alternating weights 3 and 1
            // leftward.
            for (int i = EAN.Length - 1; i >= 0; i--)
            {
                if ((EAN.Length - i) % 2 == 0) // odd
                {
                    isSum += int.Parse(EAN.Substring(i, 1));
                }
                else // Even
                {
                    isSum += 3 * int.Parse(EAN.Substring(i, 1));
                }
            }
            iChk = 10 - (isSum % 10);
            // Maps a remainder of 0 to 0, since 10 - 0 would be 10.
            iChk %= 10;

            return iChk.ToString();
        }

        /// <summary>
        /// Repeats the same calculation and appends the check digit to the input.
        /// </summary>
        public static string ReturnWithChecksum(string EAN)
        {
            int isSum = 0;
            int iChk;

            for (int i = EAN.Length - 1; i >= 0; i--)
            {
                if ((EAN.Length - i) % 2 == 0) // odd
                {
                    isSum += int.Parse(EAN.Substring(i, 1));
                }
                else // Even
                {
                    isSum += 3 * int.Parse(EAN.Substring(i, 1));
                }
            }
            iChk = 10 - (isSum % 10);
            iChk %= 10;

            return EAN + iChk.ToString(); 
        }
    }

}
