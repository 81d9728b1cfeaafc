using System;
using Java.Lang;
using Math = System.Math;

/// <summary>
/// Decodes hexadecimal text into bytes, two characters per byte, with the high digit first.
/// </summary>
internal static class Hex
{
    private static readonly char[] DIGITS =
        { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };

    /// <summary>
    /// Converts an array of characters holding hexadecimal data into an array of bytes holding the same
    /// data. For instance, given the character array <tt>'e', '1'</tt>, this method produces a byte
    /// array containing <tt>(byte) 0xE1</tt>.
    /// </summary>
    /// <param name="data">and array of characters containing hexadecimal digits</param>
    /// <returns>A byte array containing binary data decoded from the supplied char array.</returns>
    public static byte[] decodeHex(char[] data)
    {
        int length = data.Length;
        // An odd count would leave half a byte, so the input is rejected before any output is
        // allocated.
        if ((length & 0x01) != 0)
            throw new ArgumentException("Odd number of characters.");
        byte[] @out = new byte[length >> 1];

        // two characters form the hex value.
        int j = 0;
        // The index moves by two on each pass, and the even length check means the second
        // character of each pair always exists.
        for (int i = 0; i < length;)
        {
            // The first character of a pair gives the high four bits. For 'e','1' that is 14 << 4
            // = 224, then 224 | 1 = 225 = 0xE1.
            int f = toDigit(data[i], i) << 4;
            i++;
            f = f | toDigit(data[i], i);
            i++;
            @out[j] = (byte) (f & 0xFF);
            j++;
        }

        return @out;
    }


    /// <summary>
    /// Converts a hexadecimal character to an integer.
    /// </summary>
    /// <remarks>
    /// Converts a hexadecimal character to an integer.
    /// </remarks>
    /// <param name="ch">A character to convert to an integer digit</param>
    /// <param name="index">The index of the character in the source</param>
    /// <returns>An integer</returns>
    private static int toDigit(char ch, int index)
    {
        // Character.Digit with radix 16 accepts upper and lower case letters alike and returns -1
        // for anything else. The error message reports the position of the offending character.
        int digit = Character.Digit(ch, 16);
        if (digit == -1)
            throw new ArgumentException("Illegal hexadecimal character " + ch + " at index " + index);

        return digit;
    }
}
