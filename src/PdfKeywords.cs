/*
 * Defines PdfKeyword, a non-empty text value that equals another keyword with the same text and
 * can also be compared directly with a string. PdfKeywords holds one shared instance per keyword,
 * for file-structure words and for text operators. The content code compares tokens with these
 * instances, such as Tf, T*, BT and ET.
 */
using System;

namespace Pdf
{
    public class PdfKeyword : IEquatable<string>
    {
        private string key = "";
        public PdfKeyword(string key)
        {
            // An empty string also throws ArgumentNullException, not only null.
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            this.key = key;
        }

        public override string ToString()
        {
            return key;
        }

        /// <summary>
        /// Hash and equality both use the key text, so two separate instances of "Tf" are equal and
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Only another PdfKeyword can match here; a string passed as an object returns false,
            // and strings must use Equals(string).
            return obj != null && (obj is PdfKeyword) && ((obj as PdfKeyword).key == key);
        }

        public int Length
        {
            get
            {
                return key.Length;
            }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string comparison; for example, Tf.Equals("tf") is false.
        /// Null or empty input returns false.
        /// </summary>
        public bool Equals(string other)
        {
            return !String.IsNullOrEmpty(other) && key == other;
        }
    }
    /// <summary>
    /// Each field is one shared instance. The fields are not readonly, so assigning a new keyword
    /// to one changes every comparison that reads it.
    /// </summary>
    public static class PdfKeywords
    {
        public static PdfKeyword startxref = new PdfKeyword("startxref");
        public static PdfKeyword eof = new PdfKeyword("%%EOF");
        public static PdfKeyword trailer = new PdfKeyword("trailer");
        public static PdfKeyword xref = new PdfKeyword("xref");
        public static PdfKeyword stream = new PdfKeyword("stream");
        public static PdfKeyword endstream = new PdfKeyword("endstream");
        public static PdfKeyword obj = new PdfKeyword("obj");
        public static PdfKeyword endobj = new PdfKeyword("endobj");
        public static PdfKeyword Tc = new PdfKeyword("Tc");
        public static PdfKeyword Tw = new PdfKeyword("Tw");
        public static PdfKeyword Tz = new PdfKeyword("Tz");
        public static PdfKeyword TL = new PdfKeyword("TL");
        public static PdfKeyword Tr = new PdfKeyword("Tr");
        public static PdfKeyword Tf = new PdfKeyword("Tf");
        public static PdfKeyword Ts = new PdfKeyword("Ts");
        public static PdfKeyword Td = new PdfKeyword("Td");
        public static PdfKeyword TD = new PdfKeyword("TD");
        public static PdfKeyword Tm = new PdfKeyword("Tm");
        /// <summary>
        /// Named for the T* operator; Quote and DoubleQuote below stand for the ' and " operators.
        /// </summary>
        public static PdfKeyword TAsterisk = new PdfKeyword("T*");
        public static PdfKeyword Tj = new PdfKeyword("Tj");
        public static PdfKeyword Quote = new PdfKeyword("'");
        public static PdfKeyword DoubleQuote = new PdfKeyword("\"");
        public static PdfKeyword TJ = new PdfKeyword("TJ");
        public static PdfKeyword BT = new PdfKeyword("BT");
        public static PdfKeyword ET = new PdfKeyword("ET");
    }
}
