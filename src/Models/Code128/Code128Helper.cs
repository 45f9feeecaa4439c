/*
 * Turns a GS1 data string into the characters a Code 128 barcode font draws: start character, data
 * with code-set switches, a modulo-103 check character and a stop character. The starting set is
 * chosen from the first characters, digit pairs are packed into single code C characters, and
 * other text switches to A or B. Code128Service passes its separator, which is written as the FNC1
 * character.
 */
using System;

namespace ObviRia.Helpers
{
    public static class Code128Helper
    {
        public static string? EncodeBarCodeString(string barCodeData, char separator = 'Ê')
        {
            if (string.IsNullOrEmpty(barCodeData))
                return null;
            string result = "";
            char endCode = 'Î';

            int size = barCodeData.Length;
            int firstChar = barCodeData[0];

            EncodeTypes.EncodeType currentEncodeType = null;
            // A leading separator (FNC1) or four leading digits pick code C, printable ASCII picks
            // B and control characters pick A; a first character above '~' matches none and
            // returns an empty string.
            if (firstChar == separator)
                currentEncodeType = EncodeTypes.C;
            else if (size > 4 && IsNumber(SafeSubstring(barCodeData, 0, 4).Trim()))
                currentEncodeType = EncodeTypes.C;
            else if (firstChar >= 32 && firstChar <= 126)
                currentEncodeType = EncodeTypes.B;
            else if (firstChar < 32)
                currentEncodeType = EncodeTypes.A;

            if (currentEncodeType == null)
                return string.Empty;
            // The start character is fixed here; later set changes only add switch characters to
            // the body, which the checksum weights like data.
            var startCode = currentEncodeType.StartCode;
            for (int j = 0; j < size; j++)
            {
                char ch = barCodeData[j];
                if (ch == separator)
                {
                    // FNC1 in the font
                    result += "Ê";
                    continue;
                }
                // A pair is packed when the up-to-four characters from j parse as a number and at
                // least three characters remain, or when code C is active and the next two
                // characters are digits.
                if ((j < size - 2 && IsNumber(SafeSubstring(barCodeData, j, 1).Trim()) && IsNumber(SafeSubstring(barCodeData, j + 1, 1).Trim()) && IsNumber(SafeSubstring(barCodeData, j, 4).Trim()))
                    || (j < size && IsNumber(SafeSubstring(barCodeData, j, 1)) && IsNumber(SafeSubstring(barCodeData, j + 1, 1)) && currentEncodeType == EncodeTypes.C))
                {
                    if (currentEncodeType != EncodeTypes.C)
                    {
                        result += "Ç";
                        currentEncodeType = EncodeTypes.C;
                    }
                    // Two digits become one symbol: 00 uses 'Â', 01 to 94 add 32 (12 becomes ','),
                    // and 95 to 99 add 100; the checksum loop reverses this mapping.
                    int pair = int.Parse(barCodeData.Substring(j, 2));
                    if (pair == 0)
                    {
                        result += "Â";
                    }
                    else if (pair > 94)
                    {
                        result += (char)(pair + 100);
                    }
                    else
                    {
                        result += (char)(pair + 32);
                    }
                    j++;
                }
                else if (j <= size && (ch < 31 || (currentEncodeType == EncodeTypes.A && ch >= '!' && ch <= '_')))
                {
                    if (currentEncodeType != EncodeTypes.A)
                    {
                        result += "É";
                        currentEncodeType = EncodeTypes.A;
                    }
                    if (ch == ' ')
                    {
                        result += "Â";
                    }
                    else if (ch < ' ')
                    {
                        // Control characters are shifted up by 96, so character 1 is written as
                        // 'a'.
                        result += (char)(ch + 96);
                    }
                    else
                    {
                        result += ch;
                    }
                }
                else if (j <= size && ch >= ' ' && ch <= '~')
                {
                    // Other printable ASCII goes to code B; characters above '~' match no branch
                    // and add nothing.
                    if (currentEncodeType != EncodeTypes.B)
                    {
                        result += "È";
                        currentEncodeType = EncodeTypes.B;
                    }
                    if (ch == ' ')
                    {
                        result += "Â";
                    }
                    else
                    {
                        result += ch;
                    }
                }
            }
            // The sum starts with the start symbol's value and adds each output symbol's value
            // times its 1-based position.
            int checksum = startCode - 100;
            size = result.Length;
            for (int k = 0; k < size; k++)
            {
                char symbol = result[k];
                int symbolValue;
                // 'Â' must be tested first, because its code minus 100 would give 94 instead of 0.
                if (symbol == 'Â')
                {
                    symbolValue = 0;
                }
                else if (symbol < 135)
                {
                    symbolValue = symbol - 32;
                }
                else
                {
                    symbolValue = symbol - 100;
                }
                checksum += symbolValue * (k + 1);
            }
            // Example: a weighted sum of 250 gives 250 % 103 = 44, written as character 76 ('L');
            // remainders of 95 or more add 100 instead.
            int checkValue = checksum % 103;
            int checkCode;
            if (checkValue == 0)
            {
                checkCode = 194;
            }
            else if (checkValue < 95)
            {
                checkCode = checkValue + 32;
            }
            else
            {
                checkCode = checkValue + 100;
            }
            // we should use "Â" as 128A and 128B (use of space) to work correctly with the font we are using
            result = result.Replace(' ', 'Â');
            // The trailing space lies outside the checksum, and since ' ' and 'Â' both count as
            // value 0, the replacement above keeps the check character valid.
            result = startCode + result + (char)checkCode + endCode + " ";
            return result;
        }
        private static bool IsNumber(string input)
        {
            return int.TryParse(input, out _);
        }

        /// <summary>
        /// Returns whatever part of the requested span exists, or empty past the end, so lookahead
        /// near the end of the data never throws.
        /// </summary>
        private static string SafeSubstring(string input, int startIndex, int length)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;
            // Avoid startIndex overflow
            if (startIndex >= input.Length)
                return string.Empty;
            // Calculate remaining length to avoid run overflow or void
            var remainingLength = Math.Min(length, input.Length - startIndex);

            return input.Substring(startIndex, remainingLength);
        }
        /// <summary>
        /// Need this static class to perform the correct string initialization
        /// </summary>
        private static class EncodeTypes
        {
            public static EncodeType A { get; private set; } = new EncodeType("A", 'Ë');
            public static EncodeType B { get; private set; } = new EncodeType("B", 'Ì');
            public static EncodeType C { get; private set; } = new EncodeType("C", 'Í');

            public class EncodeType
            {
                public EncodeType(string type, char startCode)
                {
                    Type = type;
                    StartCode = startCode;
                }

                public string Type { get; private set; }
                public char StartCode { get; private set; }
            }
        }
    }
}
