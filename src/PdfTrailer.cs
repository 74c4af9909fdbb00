/*
 * Holds the trailer dictionary and, once FinalizeRead has run, the encryption settings it points
 * to. IsEncrypted stays false until then.
 */
namespace Pdf
{
    public class PdfTrailer : PdfDictionary
    {
        private PdfReader reader;
        internal PdfTrailer(PdfReader reader)
        {
            this.reader = reader;
        }
        /// <summary>
        /// Must run after the trailer's entries are filled. An Encrypt entry that does not resolve
        /// to a dictionary leaves Encrypt null, so IsEncrypted reads false.
        /// </summary>
        internal void FinalizeRead()
        {
            if (this.ContainsKey(PdfName.Encrypt))
            {
                PdfDictionary dic = this.reader.GetPdfObject(this[PdfName.Encrypt]) as PdfDictionary;
                if (dic != null)
                {
                    this.encrypt = new PdfEncryption(dic, this.reader);
                }
            }
        }

        private PdfEncryption encrypt;
        public PdfEncryption Encrypt
        {
            get
            {
                return this.encrypt;
            }
        }
        public bool IsEncrypted
        {
            get
            {
                return this.Encrypt!=null;
            }
        }
    }
}
