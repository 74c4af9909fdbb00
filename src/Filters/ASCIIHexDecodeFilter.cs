/*
 * Declares a decode filter that only hands its input bytes to the PdfFilter base constructor.
 */
namespace Pdf.Filters
{
    public class ASCIIHexDecodeFilter : PdfFilter
    {
        public ASCIIHexDecodeFilter(byte[] data) : base(data) { }
    }
}
