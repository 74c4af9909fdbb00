/*
 * Holds the results of a content extraction: a token list, a list of text chunks and a text
 * buffer. Each is created empty and handed out by reference, so callers fill them in place.
 */
namespace Pdf
{
    using System.Collections.Generic;
    using System.Text;

    public class ExtractedContent
    {
        private List<PdfToken> tokens;
        private List<TextChunk> chunks;
        private StringBuilder rawText;

        internal ExtractedContent()
        {
            this.tokens = new List<PdfToken>();
            this.chunks = new List<TextChunk>();
            this.rawText = new StringBuilder();
        }

        internal List<PdfToken> InternalTokens { get { return tokens; } }

        public StringBuilder RawText { get { return this.rawText; } }

        public IList<TextChunk> TextChunks { get { return this.chunks; } }

        public IList<PdfToken> Tokens { get { return this.tokens; } }
    }
}
