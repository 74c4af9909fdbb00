namespace Pdf
{
    /// <summary>
    /// Decode options
    /// </summary>
    public enum DecodeOptions
    {
        /// <summary>
        /// No option
        /// </summary>
        None,
        /// <summary>
        /// Default value, hybrid of all encodings
        /// </summary>
        Default,
        /// <summary>
        /// Use WinAnsiEncoding encoding
        /// </summary>
        WinAnsiEncoding,
        /// <summary>
        /// Use MacRomanEncoding encoding
        /// </summary>
        MacRomanEncoding,
        /// <summary>
        /// Use StandardEncoding encoding
        /// </summary>
        StandardEncoding,
        /// <summary>
        /// Use PDFDocEncoding encoding
        /// </summary>
        PDFDocEncoding,
    }

    /// <summary>
    /// Representing the compatibility of some feature
    /// </summary>
    public enum Compatibility
    {
        /// <summary>
        /// Versions in header order, 1.0 through 1.7, after Unknown.
        /// </summary>
        Unknown, Pdf10, Pdf11, Pdf12, Pdf13, Pdf14, Pdf15, Pdf16, Pdf17
    }

    /// <summary>
    /// Byte values of the six characters that PDF treats as white space.
    /// </summary>
    public enum WhiteSpace : byte
    {
        Null = 0,
        Tab = 9,
        LF = 10,
        FF = 12,
        CR = 13,
        SP = 32
    }
    /// <summary>
    /// Byte values of the PDF delimiter characters. The byte type keeps each value in one byte.
    /// </summary>
    public enum Delimiter : byte
    {
        LeftPar = (byte)'(',
        RightPar = (byte)')',
        LT = (byte)'<',
        GT = (byte)'>',
        LeftSqPar = (byte)'[',
        RightSqPar = (byte)']',
        LeftBr = (byte)'{',
        RightBr = (byte)'}',
        Slash = (byte)'/',
        Percent = (byte)'%',
    }
    public enum PdfObjectType
    {
        PdfNull,
        PdfBoolean,
        PdfNumber,
        PdfString,
        PdfStream, 
        PdfName,
        PdfIndirectReference,
        PdfDictionary,
        PdfArray
    }
}
