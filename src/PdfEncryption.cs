/*
 * Reads a document's encryption dictionary and decides whether its settings are handled. The
 * constructor copies the dictionary and resolves Filter, V and Length through the reader. It
 * clears isUnsupported only after every check passes, and IsSupported reports the result.
 */
namespace Pdf
{
    public class PdfEncryption : PdfDictionary
    {
        private PdfName filter;
        private PdfNumber v;
        private PdfNumber length;
        private PdfReader reader;
        /// <summary>
        /// Starts as true, so every early return in the constructor leaves the encryption
        /// unsupported.
        /// </summary>
        private bool isUnsupported = true;
        /// <summary>
        /// Any missing or unexpected Filter, V or Length stops the setup early and leaves the
        /// encryption marked as unsupported. Only the Standard handler with V1 and 40 bits or V2
        /// and 128 bits is accepted.
        /// </summary>
        internal PdfEncryption(PdfDictionary other, PdfReader reader)
        {
            this.reader = reader;
            this.CopyFrom(other);
            // A Filter value that is not a name becomes null here and fails the Standard check.
            this.filter = this.reader.GetPdfObject(this[PdfName.Filter]) as PdfName;
            if (!PdfName.Standard.Equals(this.filter))
            {
                return;
            }
            this.v = this.reader.GetPdfObject(this[PdfName.V]) as PdfNumber;
            if (this.v == null)
            {
                return;
            }
            this.length = this.reader.GetPdfObject(this[PdfName.Length]) as PdfNumber;
            if (this.length == null)
            {
                return;
            }
            if (this.v.IntegerValue != 1 && this.v.IntegerValue != 2)
            {
                return;
            }
            if (this.length.IntegerValue != 40 && this.length.IntegerValue != 128)
            {
                return;
            }
            // This check rejects mixed pairs that pass the two checks above. For example, V 2 with
            // Length 40 passes both but is neither IsStd128 nor IsStd40.
            if (!this.IsStd128 && !this.IsStd40)
            {
                return;
            }
            this.isUnsupported = false;
        }
        /// <summary>
        /// Needs v and length, which the constructor assigns only once Filter is Standard and V and
        /// Length resolve to numbers.
        /// </summary>
        public bool IsStd40
        {
            get
            {
                return (this.v.IntegerValue == 1 && length.IntegerValue == 40);
            }
        }
        public bool IsStd128
        {
            get
            {
                return (this.v.IntegerValue == 2 && length.IntegerValue == 128);
            }
        }
        public bool IsSupported
        {
            get
            {
                return !isUnsupported;
            }
        }
    }
}
