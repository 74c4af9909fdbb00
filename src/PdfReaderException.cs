/*
 * Exception the reader throws for malformed files; its three constructors pass straight to
 * PdfException.
 */
namespace Pdf
{
    using System;

    public class PdfReaderException : PdfException
    {
        public PdfReaderException() { }
        public PdfReaderException(string message) : base (message) { }
        public PdfReaderException(string message, Exception innerException) : base (message, innerException) { }
    }
}
