/*
 * Extracts readable text from a page's content streams. PdfPageContents keeps the page and its
 * streams in order. ExtractText tokenizes each stream with PdfContentTokenizer and attaches a
 * handler that tracks BT/ET nesting, the current font from Tf and the line-break operators. Each
 * string operand inside a text object becomes a TextChunk, decoded through the page's resource
 * font. The handler's state is declared once outside the stream loop, so a font selected in one
 * stream still applies to strings in the next stream. TextChunk either holds literal text or
 * decodes a PdfString once, through ResourceFont.Decode, when it is constructed.
 */
using System;
using System.Collections.Generic;

namespace Pdf
{
    /// <summary>
    /// This class holds the page contents.
    /// It can be used to read the page contents, such as text
    /// </summary>
    public class PdfPageContents
    {
        /// <summary>
        /// The page whose ResourceFonts map a Tf font name to the font used for decoding.
        /// </summary>
        private PdfPage page;
        /// <summary>
        /// Streams are tokenized in list order, and the extracted text follows that order.
        /// </summary>
        private List<PdfStream> streams = new List<PdfStream>();
        internal PdfPageContents(PdfPage page)
        {
            this.page = page;
        }
        /// <summary>
        /// The chained constructor sets the page first; the given streams are then appended in
        /// their given order.
        /// </summary>
        internal PdfPageContents(PdfPage page, List<PdfStream> streams) : this(page)
        {
            this.streams.AddRange(streams);
        }
        internal PdfPageContents(PdfPage page, PdfStream stm) : this(page)
        {
            this.streams.Add(stm);
        }

        /// <summary>
        /// List.ToArray builds a new array on each call, so changing the returned array leaves the
        /// internal list as it was.
        /// </summary>
        public PdfStream[] Streams
        {
            get
            {
                return this.streams.ToArray();
            }
        }

        /// <summary>
        /// Extract the text by walking the tokens of the content streams.
        /// </summary>
        /// <param name="decodeOptions">The decoding options, such as use encoding or not</param>
        /// <returns>The extracted content consisting of token and text chunks</returns>
        public ExtractedContent ExtractText(DecodeOptions decodeOptions)
        {
            ExtractedContent ret = new ExtractedContent();
            try
            {
                // Holds the name operand of the most recent Tf. It stays null until the first Tf,
                // and string operands are skipped while it is null.
                PdfName lastFontName = null;
                // Counts BT operators not yet closed by ET. Strings are decoded only while it is
                // above zero.
                int beginText = 0;
                bool beginArray = false;
                foreach (PdfStream s in streams)
                {
                    using (PdfContentTokenizer tk = new PdfContentTokenizer(s))
                    {
                        try
                        {
                            // The handler runs synchronously inside Tokenize for each token as it
                            // is added, so tk.Tokens already holds the current token at index
                            // e.Pos. OnToken discards any exception thrown here.
                            tk.Token += delegate(object sender, PdfContentTokenizerEventArgs e)
                            {
                                // A null token marks the start or the end of an array rather than
                                // a real token.
                                if (e.Token == null)
                                {
                                    if (e.IsStartArrayOrDictionary)
                                    {
                                        beginArray = true;
                                    }
                                    else
                                    {
                                        beginArray = false;
                                    }
                                }
                                else
                                {
                                    if (e.Token.Equals(PdfKeywords.BT))
                                    {
                                        beginText++;
                                    }
                                    else if (e.Token.Equals(PdfKeywords.ET))
                                    {
                                        beginText--;
                                        // Clamping stops a stray ET from pushing the count
                                        // negative. For example, ET then BT gives 1, so the
                                        // following strings are still read.
                                        if (beginText < 0)
                                        {
                                            beginText = 0;
                                        }
                                        // A space separates text objects in RawText only; no
                                        // TextChunk is added for it.
                                        ret.RawText.Append(" ");
                                    }
                                    if (e.Token.IsToken)
                                    {
                                        if (e.Token.Equals(PdfKeywords.Tf))
                                        {
                                            // Tf takes its operands as "/F1 12 Tf", so the font
                                            // name sits two tokens before the operator. For
                                            // example, /F1 at index 5, 12 at 6 and Tf at 7 give
                                            // e.Pos - 2 = 5. A non-name token there yields null.
                                            lastFontName = tk.Tokens[e.Pos - 2].Obj as PdfName;
                                        }
                                        else if (e.Token.Equals(PdfKeywords.TAsterisk))
                                        {
                                            // T*, ' and " each add a line break. The ' and "
                                            // operators arrive after their string operand, so that
                                            // string is emitted before the break.
                                            ret.RawText.Append("\r\n");
                                            ret.TextChunks.Add(new TextChunk("\r\n"));
                                        }
                                        else if (e.Token.Equals(PdfKeywords.DoubleQuote))
                                        {
                                            ret.RawText.Append("\r\n");
                                            ret.TextChunks.Add(new TextChunk("\r\n"));
                                        }
                                        else if (e.Token.Equals(PdfKeywords.Quote))
                                        {
                                            ret.RawText.Append("\r\n");
                                            ret.TextChunks.Add(new TextChunk("\r\n"));
                                        }
                                    }
                                    // Arrays are flattened by the tokenizer, so each string inside
                                    // a TJ array arrives here on its own; the numbers between them
                                    // are ignored.
                                    if (beginText > 0)
                                    {
                                        if (e.Token.IsString)
                                        {
                                            if (lastFontName != null)
                                            {
                                                TextChunk tc = new TextChunk(page.ResourceFonts[lastFontName], e.Token.Obj as PdfString, decodeOptions);
                                                ret.TextChunks.Add(tc);
                                                ret.RawText.Append(tc.ToString());
                                            }
                                        }
                                    }
                                }
                            };
                            // Tokenize drives the handler above; once it finishes, every token of
                            // the stream is copied into InternalTokens.
                            tk.Tokenize();
                            ret.InternalTokens.AddRange(tk.Tokens);
                        }
                        catch (Exception ex)
                        {
                            // A failure in any stream stops extraction. The outer catch then wraps
                            // this PdfException a second time before it reaches the caller.
                            throw new PdfException("Failed to parse the content stream", ex);
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw new PdfException("Failed to parse the content stream", ex);
            }
        }
    }

    /// <summary>
    /// This class represents decoded text chunks
    /// </summary>
    public class TextChunk
    {
        private ResourceFont rf;
        private PdfString str;
        private string text = "";
        /// <summary>
        /// Used for literal text such as line breaks; no font or source string is kept.
        /// </summary>
        internal TextChunk(string text)
        {
            this.text = text;
        }
        /// <summary>
        /// Decoding runs once, here; ToString returns the stored result afterwards.
        /// </summary>
        internal TextChunk(ResourceFont rf, PdfString str, DecodeOptions options)
        {
            this.rf = rf;
            this.str = str;
            this.text = rf.Decode(str, options);
        }

        /// <summary>
        /// It contains the text in normal unicode order
        /// </summary>
        public override string ToString()
        {
            return this.text;
        }
    }
}
