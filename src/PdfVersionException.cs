/*
 * Signals a version header that could not be parsed.
 */
namespace Pdf
{
    public class PdfVersionException : PdfException
    {
        public PdfVersionException(string message) : base (message) { }
    }
}
