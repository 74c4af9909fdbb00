/*
 * Holds a PDF version either as a Compatibility value one above the minor number or, when the
 * header text lacks the "PDF-1." prefix, as raw text. "PDF-1.4" stores value 5, and ToString turns
 * that back into "PDF-1.4". A non-numeric minor throws PdfVersionException.
 */
namespace Pdf
{
    using System;

    public class PdfVersion
    {
        private Compatibility ver;
        private string unknownVersion = "";

        public PdfVersion(Compatibility v)
        {
            if (v == Compatibility.Unknown) throw new ArgumentOutOfRangeException("v");
            this.ver = v;
        }

        internal PdfVersion(string v)
        {
            try
            {
                if (v.StartsWith("PDF-1."))
                {
                    int minor = int.Parse(v.Substring(6));
                    this.ver = (Compatibility)(minor + 1);
                }
                else this.unknownVersion = v;
            }
            catch
            {
                throw new PdfVersionException("Invalid PDF version");
            }
        }

        public override string ToString()
        {
            if (ver == Compatibility.Unknown) return unknownVersion;

            return string.Format("PDF-1.{0}", (int)this.ver - 1);
        }

        public Compatibility Compatibility { get { return ver; } }
    }
}
