/*
 * Wraps a page's font resource dictionary and turns a string's bytes into Unicode text. Decode
 * tries its sources in order: a ToUnicode CMap, then an Encoding Differences array mapped through
 * glyph names, then Identity-H two-byte codes when non-default options are given, and otherwise
 * the string's own decoding. The CMap is read in the constructor and read again on demand while it
 * is still missing. The Encoding entry is parsed the first time HasDifferences or
 * IsStandardEncoding is read. Fonts compare and hash by resource name only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Pdf
{
    public class ResourceFont : PdfDictionary
    {
        private PdfReader reader;
        private PdfName resFontName;
        private CMap toUnicodeCMap;
        private bool hasUnicodeCMap = false;
        private PdfObject encoding;
        private Dictionary<string, int> differences;
        private Dictionary<int, string> differencesByCode;
        /// <summary>
        /// Leaves hasUnicodeCMap false when the entry is missing, does not resolve to a stream, or
        /// fails to parse; parse exceptions are dropped.
        /// </summary>
        private void ReadToUnicode()
        {
            if (!this.ContainsKey(PdfName.ToUnicode))
                return;
            PdfStream str = this.reader.GetPdfObject(this[PdfName.ToUnicode]) as PdfStream;
            if (str == null)
                return;
            try
            {
                // The flag is set only after the CMap has been built without an exception.
                this.toUnicodeCMap = new CMap(str.Decode(), true);
                this.hasUnicodeCMap = true;
            }
            catch
            {
            }
        }
        private void ReadEncoding()
        {
            // Encoding is parsed only once. When no Encoding entry exists it stays null, and the
            // checks repeat on each call.
            if (this.encoding != null)
                return;
            if (!this.ContainsKey(PdfName.Encoding))
                return;
            this.encoding = this.reader.GetPdfObject(this[PdfName.Encoding]);
            if (this.encoding == null)
                return;
            // A named encoding keeps no Differences table.
            if (this.encoding.IsName)
                return;
            if (this.encoding.IsDictionary)
            {
                PdfDictionary encodingDictionary = this.encoding as PdfDictionary;
                if (encodingDictionary.ContainsKey(PdfName.Differences))
                {
                    PdfArray arr = this.reader.GetPdfObject(encodingDictionary[PdfName.Differences]) as PdfArray;
                    // In a Differences array, a number sets the next code and each following name
                    // takes consecutive codes. For example, [32 /space /exclam 65 /A] maps 32, 33
                    // and 65. Names before any number get code -1, and later duplicates overwrite
                    // earlier ones.
                    int code = -1;
                    this.differences = new Dictionary<string, int>();
                    this.differencesByCode = new Dictionary<int, string>();
                    foreach (PdfObject o in arr)
                    {
                        if (o.IsNumber)
                        {
                            code = (o as PdfNumber).IntegerValue;
                        }
                        else if (o.IsName)
                        {
                            this.differences[o.ToString().TrimStart('/')] = code;
                            this.differencesByCode[code] = o.ToString().TrimStart('/');
                            code++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The entries are copied and the reader is set before ReadToUnicode, which needs both to
        /// find and resolve the ToUnicode stream.
        /// </summary>
        internal ResourceFont(PdfName resFontName, PdfDictionary fontDict, PdfReader reader)
        {
            this.CopyFrom(fontDict);
            this.reader = reader;
            this.resFontName = resFontName;
            this.ReadToUnicode();
        }

        public bool HasUnicodeMap
        {
            get
            {
                // While no CMap exists, every call tries to read it again.
                if (this.toUnicodeCMap == null)
                {
                    this.ReadToUnicode();
                }
                return this.hasUnicodeCMap;
            }
        }

        public CMap ToUnicode
        {
            get
            {
                if (!this.HasUnicodeMap)
                    return null;
                return toUnicodeCMap;
            }
        }

        public bool HasDifferences
        {
            get
            {
                this.ReadEncoding();
                return this.differences != null;
            }
        }

        public bool IsStandardEncoding
        {
            get
            {
                this.ReadEncoding();
                // True when there is no Encoding entry or it is a name.
                return (this.encoding == null || this.encoding.IsName);
            }
        }

        public string Decode(PdfString str, DecodeOptions options)
        {
            if (this.HasUnicodeMap)
            {
                return this.ToUnicode.Decode(str.RawBytes);
            }
            else if (this.HasDifferences)
            {
                string result = "";
                // Each byte is one code. Bytes without a Differences name fall back to UtfDecode
                // of that single byte.
                for (int i = 0; i < str.RawBytes.Length; i++)
                {
                    if (this.differencesByCode.ContainsKey(str.RawBytes[i]))
                        result += (char)AdobeGlyphlist.NameToUnicode(this.differencesByCode[str.RawBytes[i]]);
                    else
                        result += PdfString.UtfDecode(new List<int>() { str.RawBytes[i] });
                }
                return result;
            }
            else if (this.encoding != null && this.encoding.IsName && this.encoding.Equals(PdfName.IdentityH) && options != DecodeOptions.Default)
            {
                string result = "";
                // Identity-H uses two-byte codes, high byte first; for example, the bytes 0x00
                // 0x41 give code 65. A last odd byte is dropped.
                for (int i = 0; i < str.RawBytes.Length - 1; i += 2)
                {
                    // The two bytes are formatted as four hex digits and parsed back, giving high
                    // × 256 + low. For example, 0x01 0x02 gives 258.
                    string x = String.Format("{0:X2}{1:X2}", str.RawBytes[i], str.RawBytes[i + 1]);
                    int code = Int32.Parse(x, NumberStyles.AllowHexSpecifier);
                    char c = (char)code;
                    switch (options)
                    {
                        case DecodeOptions.Default:
                            result += c;
                            break;
                        default:
                            // The option's name is passed as the character-set name used for the
                            // lookup.
                            result += LatinCharSetEncoding.CharCodeToUnicodeChar(code, options.ToString());
                            break;
                    }
                }
                return result;
            }
            else
            {
                return str.GetDecoded();
            }
        }
        /// <summary>
        /// Hashes by resource name only, to match Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.resFontName.GetHashCode();
        }
        /// <summary>
        /// Two fonts are equal when they have the same resource name; their dictionary contents are
        /// not compared. GetHashCode follows this rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            ResourceFont fnt = obj as ResourceFont;
            if (fnt == null)
                return false;
            return this.resFontName.Equals(fnt.resFontName);
        }
    }
}
