/*
 * Builds tables that translate single-byte character codes of four PDF Latin encodings into
 * characters. The static constructor reads one resource line per character into a
 * CharSetEncodingEntry, whose octal fields give its code in each encoding. Each entry is filed in
 * a per-encoding dictionary keyed by that code. CharCodeToUnicodeChar then picks a dictionary by
 * encoding name and looks up the code. Entries also take a code point from AdobeGlyphlist by glyph
 * name, so that class is initialized first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Pdf
{
    internal static class LatinCharSetEncoding
    {
        #region " constant members "
        /// <summary>
        /// Keyed by each entry's glyph-list code point, not by its literal character.
        /// </summary>
        private static Dictionary<int, CharSetEncodingEntry> unicodeToChar =
            new Dictionary<int, CharSetEncodingEntry>();
        
        private static Dictionary<int, CharSetEncodingEntry> win = new Dictionary<int, CharSetEncodingEntry>();
        private static Dictionary<int, CharSetEncodingEntry> mac = new Dictionary<int, CharSetEncodingEntry>();
        private static Dictionary<int, CharSetEncodingEntry> std = new Dictionary<int, CharSetEncodingEntry>();
        private static Dictionary<int, CharSetEncodingEntry> pdf = new Dictionary<int, CharSetEncodingEntry>();
        /// <summary>
        /// Maps the four encoding names accepted by CharCodeToUnicodeChar to their tables; any
        /// other name finds nothing.
        /// </summary>
        private static Dictionary<string, Dictionary<int, CharSetEncodingEntry>> encodings
            = new Dictionary<string, Dictionary<int, CharSetEncodingEntry>>();

        private static List<CharSetEncodingEntry> entries = new List<CharSetEncodingEntry>();
        #endregion
         

        static LatinCharSetEncoding()
        {
            using(StringReader rdr = new StringReader(Properties.Resources.encoding_latin))
            {
                string line = null;
                while ((line = rdr.ReadLine()) != null)
                {
                    try
                    {
                        // A line that cannot be parsed throws here and is skipped by the empty
                        // catch. A code that collides with an existing key is handled the same
                        // way, because Add throws on duplicates: dictionaries filled before the
                        // collision keep the entry, while later ones and entries do not. If
                        // AdobeGlyphlist fails to initialize, every line is skipped.
                        CharSetEncodingEntry entry = new CharSetEncodingEntry(line);
                        // Zero means the character has no code in that table, so code 0 is never a
                        // key.
                        if (entry.Unicode != 0)
                            unicodeToChar.Add(entry.Unicode, entry);
                        if (entry.WinAnsi != 0)
                            win.Add(entry.WinAnsi, entry);
                        if (entry.Pdf != 0)
                            pdf.Add(entry.Pdf, entry);
                        if (entry.Standard != 0)
                            std.Add(entry.Standard, entry);
                        if (entry.MacRoman != 0)
                            mac.Add(entry.MacRoman, entry);

                        entries.Add(entry);
                    }
                    catch
                    {
                    }
                }
            }


            encodings["WinAnsiEncoding"] = LatinCharSetEncoding.win;
            encodings["MacRomanEncoding"] = LatinCharSetEncoding.mac;
            encodings["StandardEncoding"] = LatinCharSetEncoding.std;
            encodings["PDFDocEncoding"] = LatinCharSetEncoding.pdf;
        }


        public static IDictionary<int, CharSetEncodingEntry> WinAnsi { get { return win; } }
        public static IDictionary<int, CharSetEncodingEntry> MacRoman { get { return mac; } }
        public static IDictionary<int, CharSetEncodingEntry> Standard { get { return std; } }
        public static IDictionary<int, CharSetEncodingEntry> PDF { get { return pdf; } }
        public static IDictionary<int, CharSetEncodingEntry> UnicodeToChar { get { return LatinCharSetEncoding.unicodeToChar; } }


        /// <summary>
        /// Returns '\0' both for an unknown encoding name and for a code absent from its table. The
        /// result is the literal character from the resource line, not the glyph-list code point.
        /// </summary>
        public static char CharCodeToUnicodeChar(int charCode, string encoding)
        {
            if (encodings.ContainsKey(encoding) == false)
                return '\0';

            var encodingTable = encodings[encoding];

            if (encodingTable.ContainsKey(charCode))
                return encodingTable[charCode].UnicodeChar;
            return '\0';
        }

        #region " sub classes "
        public class CharSetEncodingEntry
        {
            private int winAnsiEncoding;
            private int macRomanEncoding;
            private int stdEncoding;
            private int pdfEncoding;
            private int[] unicodes;
            private char theChar;
            private string charName = "";

            public CharSetEncodingEntry(string line)
            {
                // Expects six space-separated fields: character, glyph name, then Standard,
                // MacRoman, WinAnsi and PDFDoc codes in octal.
                var sides = line.Split(' ');

                if (sides.Length != 6)
                {
                    // When the character itself is a space, the line begins with two spaces and
                    // splits into "", "", "space" and four codes, seven fields in all. The fields
                    // from index 2 onward are therefore shifted down and the literal character is
                    // put back. A line with fewer than three fields throws
                    // IndexOutOfRangeException here instead.
                    if(sides[2] == "space")
                        sides = new string[] { " ", sides[2], sides[3], sides[4], sides[5], sides[6] };
                    else if(sides[2] == "tilde")
                        sides = new string[] { "~", sides[2], sides[3], sides[4], sides[5], sides[6] };
                    else
                        throw new ArgumentException("line");
                }

                theChar = sides[0][0];
                charName = sides[1];
                stdEncoding = OctStrToDecimal(sides[2]);
                macRomanEncoding = OctStrToDecimal(sides[3]);
                winAnsiEncoding = OctStrToDecimal(sides[4]);
                pdfEncoding = OctStrToDecimal(sides[5]);

                int unicode = AdobeGlyphlist.NameToUnicode(charName);
                if (unicode != -1)
                    unicodes = new int[] { unicode };
                else {
                    unicodes = null;
                }
            }

            private static int OctStrToDecimal(string s)
            {
                // An em dash marks that the character has no code in this encoding.
                if (s.Length == 1 && s[0] == '\u2014')
                    return 0;
                int retVal = 0;
                int power = 0;
                // Reads digits from the right, each weighted by the next power of 8: "101" gives 1
                // + 0*8 + 1*64 = 65. A non-digit makes int.Parse throw FormatException.
                for (int i = s.Length - 1; i >= 0; i--)
                {
                    int digit = int.Parse(s[i].ToString());
                    retVal += digit * (int)Math.Pow(8, power++);
                }

                return retVal;
            }


            public int WinAnsi { get { return this.winAnsiEncoding; } }
            public int MacRoman { get { return this.macRomanEncoding; } }
            public int Standard { get { return this.stdEncoding; } }
            public int Pdf { get { return this.pdfEncoding; } }
            public string Name { get { return this.charName; } }
            public int[] Unicodes { get { return this.unicodes; } }
            public int Unicode 
            { 
                get 
                {
                    // Zero stands for "no glyph-list code point", which keeps such entries out of
                    // unicodeToChar.
                    if (unicodes == null || unicodes.Length <= 0)
                    {
                        return 0;
                    }
                    return unicodes[0]; 
                } 
            }
            public char UnicodeChar { get { return theChar; } }
        }
        #endregion
    }
}
