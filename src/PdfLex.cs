/*
 * Classifies single bytes for the PDF lexer. The static constructor copies every value of the
 * WhiteSpace and Delimiter enums into lists, and the Is methods search those lists. The public
 * arrays are new copies on each get, so callers cannot change the lists.
 */
namespace Pdf
{
    using System;
    using System.Collections.Generic;

    public class PdfLex
    {
        private static List<byte> whiteSpaces, delimiters;

        static PdfLex()
        {
            whiteSpaces = new List<byte>();
            delimiters = new List<byte>();

            foreach (var b in Enum.GetValues(typeof(WhiteSpace)))
                whiteSpaces.Add((byte)b);

            foreach (var b in Enum.GetValues(typeof(Delimiter)))
                delimiters.Add((byte)b);
        }

        public static byte[] WhiteSpaces { get { return whiteSpaces.ToArray(); } }

        public static byte[] Delimiters { get { return delimiters.ToArray(); } }

        public static bool IsWhiteSpace(byte c)
        {
            return whiteSpaces.Contains(c);
        }

        public static bool IsDelimiter(byte c)
        {
            return delimiters.Contains(c);
        }

        public static bool IsRegular(byte c)
        {
            return !IsWhiteSpace(c) && !IsDelimiter(c);
        }

        /// <summary>
        /// With operators true, '+', '-' and '.' also count as digits, so the number readers accept
        /// "-.5"; with false, only '0' to '9' do.
        /// </summary>
        public static bool IsDigit(byte c, bool operators)
        {
            var v = (char)c;
            if (v >= '0' && v <= '9') return true;
            else if (operators)
                switch (v)
                {
                    case '+':
                    case '-':
                    case '.':
                        return true;
                }
            return false;
        }

        public static bool IsOctal(byte c)
        {
            var v = (char)c;
            return v >= '0' && v <= '7';
        }

        public static bool IsSign(byte c)
        {
            return c == '+' || c == '-';
        }

        public static bool IsDot(byte c)
        {
            return c == '.';
        }
    }
}
