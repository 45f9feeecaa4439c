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
            int code128Symbol = barCodeData[0];

            EncodeTypes.EncodeType currentEncodeType = null;
            if (code128Symbol == separator)
                currentEncodeType = EncodeTypes.C;
            else if (size > 4 && IsNumber(SafeSubstring(barCodeData, 0, 4).Trim()))
                currentEncodeType = EncodeTypes.C;
            else if (code128Symbol >= 32 && code128Symbol <= 126)
                currentEncodeType = EncodeTypes.B;
            else if (code128Symbol < 32)
                currentEncodeType = EncodeTypes.A;

            if (currentEncodeType == null)
                return string.Empty;
            var startIndex = currentEncodeType.Separator;
            for (int j = 0; j < size; j++)
            {
                char ch = barCodeData[j];
                if (ch == separator)
                {
                    // FNC1 in the font
                    result += "Ê";
                    continue;
                }
                if ((j < size - 2 && IsNumber(SafeSubstring(barCodeData, j, 1).Trim()) && IsNumber(SafeSubstring(barCodeData, j + 1, 1).Trim()) && IsNumber(SafeSubstring(barCodeData, j, 4).Trim()))
                    || (j < size && IsNumber(SafeSubstring(barCodeData, j, 1)) && IsNumber(SafeSubstring(barCodeData, j + 1, 1)) && currentEncodeType == EncodeTypes.C))
                {
                    if (currentEncodeType != EncodeTypes.C)
                    {
                        result += "Ç";
                        currentEncodeType = EncodeTypes.C;
                    }
                    int result2 = int.Parse(barCodeData.Substring(j, 2));
                    if (result2 == 0)
                    {
                        result += "Â";
                    }
                    else if (result2 > 94)
                    {
                        result += (char)(result2 + 100);
                    }
                    else
                    {
                        result += (char)(result2 + 32);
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
                        result += (char)(ch + 96);
                    }
                    else
                    {
                        result += ch;
                    }
                }
                else if (j <= size && ch >= ' ' && ch <= '~')
                {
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
            int num = startIndex - 100;
            size = result.Length;
            for (int k = 0; k < size; k++)
            {
                char ch2 = result[k];
                int num2;
                if (ch2 == 'Â')
                {
                    num2 = 0;
                }
                else if (ch2 < 135)
                {
                    num2 = ch2 - 32;
                }
                else
                {
                    num2 = ch2 - 100;
                }
                num += num2 * (k + 1);
            }
            int num3 = num % 103;
            int code128Symbol2;
            if (num3 == 0)
            {
                code128Symbol2 = 194;
            }
            else if (num3 < 95)
            {
                code128Symbol2 = num3 + 32;
            }
            else
            {
                code128Symbol2 = num3 + 100;
            }
            // we should use "Â" as 128A and 128B (use of space) to work correctly with the font we are using
            result = result.Replace(' ', 'Â');
            result = startIndex + result + (char)code128Symbol2 + endCode + " ";
            return result;
        }
        private static bool IsNumber(string input)
        {
            return int.TryParse(input, out _);
        }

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
                public EncodeType(string type, char separator)
                {
                    Type = type;
                    Separator = separator;
                }

                public string Type { get; private set; }
                public char Separator { get; private set; }
            }
        }
    }
}
