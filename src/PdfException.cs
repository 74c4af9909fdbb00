/*
 * Base exception for the library's PDF errors; its three constructors pass straight to Exception.
 */
namespace Pdf
{
    using System;

    public class PdfException : Exception
    {
        public PdfException() { }
        public PdfException(string message) : base (message) { }
        public PdfException(string message, Exception innerException) : base (message, innerException) { }
    }
}
