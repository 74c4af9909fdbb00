/*
 * Parses CMap text into a table from character codes to numbers, then decodes byte, int or string
 * input through that table. The constructor reads the text line by line and switches between char
 * and range groups when it meets the begin and end keywords. Each data line inside a group adds
 * entries to cidToUnicode. Destinations longer than two UTF-16 units also go to longDestinations.
 * Decode first treats each input element as a one-byte code; if any is missing from the table, it
 * starts over and reads pairs as two-byte codes.
 */
namespace Pdf
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class CMap
    {
        /// <summary>
        /// Chooses how a destination field is parsed: hex when true, decimal when false. Source
        /// codes and array destinations are read as hex either way.
        /// </summary>
        private bool toUnicode;
        /// <summary>
        /// A line holding any of these keywords is a group marker. They are found with Contains, so
        /// the keyword may share its line with other text, such as the count in "2 beginbfchar".
        /// </summary>
        private const string beginbfrange = "beginbfrange";
        private const string endbfrange = "endbfrange";
        private const string begincidrange = "begincidrange";
        private const string endcidrange = "endcidrange";
        private const string beginbfchar = "beginbfchar";
        private const string endbfchar = "endbfchar";
        private const string begincidchar = "begincidchar";
        private const string endcidchar = "endcidchar";
        private const string begincodespacerange = "begincodespacerange";
        private const string endcodespacerange = "endcodespacerange";

        /// <summary>
        /// Parses bare hex digits, so "0041" gives 65. An empty or non-hex field throws
        /// FormatException, and nine or more significant digits throw OverflowException.
        /// </summary>
        private int HexToInt(string hex)
        {
            return int.Parse(hex, NumberStyles.AllowHexSpecifier);
        }

        // A value of two UTF-16 units, such as <00660069> for a ligature or a surrogate pair, gives
        // both units, the high one first; a longer one is kept whole in longDestinations.
        private string CodeToString(int code)
        {
            string whole;
            if (longDestinations.TryGetValue(code, out whole)) return whole;
            // The code must already be in the table; Decode checks ContainsKey first, because this
            // indexer throws KeyNotFoundException on a missing key.
            int unicode = cidToUnicode[code];
            // The uint cast makes a negative stored value count as larger than 0xFFFF, so it is
            // also split into two units.
            return (uint)unicode > 0xFFFF ? new string(new char[] { (char)(unicode >> 16), (char)unicode }) : ((char)unicode).ToString();
        }

        /// <summary>
        /// Maps each source code to its parsed destination: a Unicode value, or two packed UTF-16
        /// units, when toUnicode is set, and a decimal number otherwise.
        /// </summary>
        private Dictionary<int, int> cidToUnicode = new Dictionary<int, int>();
        /// <summary>
        /// Full strings for bfchar destinations longer than eight hex digits. CodeToString looks
        /// here before it looks in cidToUnicode.
        /// </summary>
        private Dictionary<int, string> longDestinations = new Dictionary<int, string>();

        private CMap(bool toUnicode)
        {
            this.toUnicode = toUnicode;
        }

        /// <summary>
        /// Groups must not nest. A begin keyword while a group is open, or an end keyword with none
        /// open, throws InvalidOperationException. Lines outside any group, codespace ranges among
        /// them, reach no switch case and are ignored.
        /// </summary>
        public CMap(string data, bool toUnicode) : this (toUnicode)
        {
            var reader = new StringReader(data);
            string line = null;
            GroupType groupType = GroupType.None;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Contains(beginbfchar) || line.Contains(begincidchar))
                {
                    if (groupType != GroupType.None)
                        throw new InvalidOperationException();
                    groupType = GroupType.Char;
                }
                else if (line.Contains(beginbfrange) || line.Contains(begincidrange))
                {
                    if (groupType != GroupType.None)
                        throw new InvalidOperationException();
                    groupType = GroupType.Range;
                }
                else if (line.Contains(endbfchar) || line.Contains(endbfrange) || line.Contains(endcidchar) || line.Contains(endcidrange))
                {
                    if (groupType == GroupType.None)
                        throw new InvalidOperationException();
                    groupType = GroupType.None;

                    // group ends
                }
                else // continue
                {
                    string[] fields = null;
                    if (groupType != GroupType.None)
                    {
                        // Splitting on '>' and the brackets turns "<0041> <0043> [<0061> <0062>
                        // <0063>]" into "<0041", "<0043", "<0061", "<0062", "<0063"; the trim
                        // below then removes each leading '<'.
                        fields = line.Split(new char[] { ' ', '\t', '>', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                        for (var i = 0; i < fields.Length; i++)
                        {
                            fields[i] = fields[i].TrimStart(new char[] { '<' }).TrimEnd(new char[] { '>' }).Trim();
                        }
                    }

                    // line no more than 2 number  excep for range, whose destination may be an array
                    // of one value for each code
                    switch (groupType)
                    {
                        case GroupType.Range:
                            {
                                // A range needs a start code, an end code and at least one
                                // destination.
                                if (fields.Length < 3) throw new InvalidOperationException();
                                int fromChar = HexToInt(fields[0]);
                                int toChar = HexToInt(fields[1]);
                                int uniChar = toUnicode ? HexToInt(fields[2]) : int.Parse(fields[2]);
                                // Without an array, each code gets the start destination plus its
                                // offset, so <0041> <0043> <0061> maps 0x41 to 0x61, 0x42 to 0x62
                                // and 0x43 to 0x63. With an array, fields[2 + offset] gives each
                                // code its own value; an array with fewer entries than codes
                                // throws IndexOutOfRangeException.
                                for (var i = fromChar; i <= toChar; i++)
                                    cidToUnicode[i] = fields.Length > 3 ? HexToInt(fields[2 + i - fromChar]) : uniChar++;
                            }
                            break;

                        case GroupType.Char:
                            {
                                // A char line must hold exactly one source and one destination.
                                if (fields.Length != 2) throw new InvalidOperationException();
                                // more than two units, such as <00660066006C>, would overflow the int
                                if (toUnicode && fields[1].Length > 8)
                                {
                                    // The hex is decoded as big-endian UTF-16 into the whole
                                    // string. Convert.FromHexString throws FormatException when
                                    // the number of digits is odd.
                                    longDestinations[HexToInt(fields[0])] = Encoding.BigEndianUnicode.GetString(Convert.FromHexString(fields[1]));
                                    // The table still gets an entry holding only the first unit,
                                    // so the ContainsKey checks in Decode find the code.
                                    fields[1] = fields[1].Substring(0, 4);
                                }
                                cidToUnicode[HexToInt(fields[0])] = toUnicode ? HexToInt(fields[1]) : int.Parse(fields[1]);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The bytes are read as ASCII, so any byte above 0x7F becomes '?' before parsing.
        /// </summary>
        public CMap (byte[] data, bool toUnicode) : this(Encoding.ASCII.GetString(data), toUnicode) { }

        /// <summary>
        /// The StreamReader is never disposed, so the stream stays open and remains the caller's to
        /// close.
        /// </summary>
        public CMap(Stream stm, bool toUnicode) :
            this(new StreamReader(stm).ReadToEnd(), toUnicode)
        { }

        /// <summary>
        /// Returns the live table rather than a copy, so changes made through it affect Decode.
        /// </summary>
        public IDictionary<int,int> ToUnicode { get { return cidToUnicode; } }

        /// <summary>
        /// The first pass stops at the first byte missing from the table and throws away its
        /// partial result. The second pass reads big-endian byte pairs as two-byte codes, skips
        /// pairs that are not mapped, and drops a trailing odd byte. Example: with only 0x0041
        /// mapped, bytes 00 41 fail the first pass at 0x00 and give one character in the second.
        /// </summary>
        public string Decode(byte[] data)
        {
            var s = "";

            bool bad = false;
            for (var i = 0; i < data.Length; i++)
            {
                int intCharCode = data[i];
                if (ToUnicode.ContainsKey(intCharCode))
                    s += CodeToString(intCharCode);
                else
                {
                    bad = true;
                    break;
                }
            }

            if (bad)
            {
                s = "";

                for (var i = 0; i < data.Length - 1; i += 2)
                {
                    // Joins the two bytes as four hex digits, so 0x01 and 0x2C give "012C", which
                    // is 300.
                    string charcode = string.Format("{0:X2}{1:X2}", data[i], data[i + 1]);
                    int intCharCode = HexToInt(charcode);
                    if (ToUnicode.ContainsKey(intCharCode))
                        s += CodeToString(intCharCode);
                }
            }

            return s;
        }

        /// <summary>
        /// Runs the same two passes as the byte overload on int elements. In the pair pass each
        /// element is written with at least two hex digits before the two are joined.
        /// </summary>
        public string Decode(int[] data)
        {
            var s = "";

            bool bad = false;
            for (var i = 0; i < data.Length; i++)
            {
                int intCharCode = data[i];
                if (ToUnicode.ContainsKey(intCharCode))
                    s += CodeToString(intCharCode);
                else
                {
                    bad = true;
                    break;
                }
            }

            if (bad)
            {
                s = "";

                for (var i = 0; i < data.Length - 1; i += 2)
                {
                    string charcode = string.Format("{0:X2}{1:X2}", data[i], data[i + 1]);
                    int intCharCode = HexToInt(charcode);
                    if (ToUnicode.ContainsKey(intCharCode))
                        s += CodeToString(intCharCode);
                }
            }

            return s;
        }

        /// <summary>
        /// ASCII encoding turns each char above 0x7F into '?' before byte decoding.
        /// </summary>
        public string Decode(string data)
        {
            return Decode(Encoding.ASCII.GetBytes(data));
        }

        /// <summary>
        /// Which kind of group the constructor is inside; None between groups.
        /// </summary>
        private enum GroupType
        {
            None,
            Char,
            Range
        }
    }
}
