namespace Pdf.Filters
{
    /// <summary>
    /// Base of the stream filters; holds the encoded data they are built from.
    /// </summary>
    public class PdfFilter
    {
        protected byte[] data;

        public PdfFilter(byte[] data) { this.data = data; }
    }
}
