/*
 * Splits decoded content-stream bytes into a flat token list and raises a Token event as each
 * token is added. Tokenize loops until ReadWhiteSpaces reports the end of the data and dispatches
 * on the next characters: dictionaries, arrays, strings, names, numbers, and anything else is read
 * as an operator word. A top-level array is flattened: a start event with a null token, one token
 * and event per element, then an end event with a null token. Handlers must be attached before
 * Tokenize runs. Each event's Pos is the index of its token in Tokens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Pdf
{
    /// <summary>
    /// The PdfContentTokenizer tokenizes the content stream into PdfTokens.
    /// It contains a basic tokenizer for the content stream.
    /// </summary>
    public class PdfContentTokenizer : Parser
    {
        /// <summary>
        /// Tokenizes the bytes returned by the stream's Decode.
        /// </summary>
        public PdfContentTokenizer(PdfStream stm) : this(stm.Decode())
        {
        }

        private List<PdfToken> tokens = new List<PdfToken>();
        public PdfContentTokenizer(byte[] data) : base(new MemoryStream(data), true)
        {
            // Debug.Print runs only in DEBUG builds.
            Debug.Print(this.Stream.Length.ToString());
        }
        public void Tokenize()
        {
            while (true)
            {
                // A result of -1 marks the end of the data.
                if (this.ReadWhiteSpaces() == -1)
                {
                    break; // end of file
                }

                char ch = this.CurrentChar();

                // "<<" is tested before the single '<' check below, so a dictionary is not read as
                // a hex string.
                if (this.Current(2) == "<<")
                {
                    PdfDictionary obj = this.ReadDictionary();

                    PdfToken tk = new PdfToken(obj);
                    tokens.Add(tk);
                    this.ProcessToken(tk, tokens.Count - 1, false);
                    continue;
                }
                else if (ch == '[')
                {
                    // The start event carries a null token and position -1. ReadArray then reads
                    // the whole array, so a nested array becomes a single element token.
                    this.ProcessToken(null, -1, true);
                    PdfArray a = this.ReadArray();
                    foreach (PdfObject p in a)
                    {
                        PdfToken tk = new PdfToken(p);
                        tokens.Add(tk);
                        this.ProcessToken(tk, tokens.Count - 1, false);
                    }
                    this.ProcessToken(null, -1, false);
                    continue;
                }
                else if (ch == '(' || ch == '<')
                {
                    PdfString str = this.ReadString();
                    PdfToken tk = new PdfToken(str);
                    tokens.Add(tk);
                    this.ProcessToken(tk, tokens.Count - 1, false);
                    continue;
                }
                else if (ch == '/')
                {
                    PdfName name = this.ReadName();
                    PdfToken tk = new PdfToken(name);
                    tokens.Add(tk);
                    this.ProcessToken(tk, tokens.Count - 1, false);
                    continue;
                }
                else if (PdfLex.IsDigit((byte)ch, true))
                {
                    PdfNumber number = this.ReadNumber();
                    PdfToken tk = new PdfToken(number);
                    tokens.Add(tk);
                    this.ProcessToken(tk, tokens.Count - 1, false);
                    continue;
                }
                else
                {
                    // Anything else is read as an operator word. If nothing can be read, the
                    // position is restored and moved forward one character so the loop keeps
                    // advancing.
                    long posMark = this.Position;
                    PdfToken tk = ReadToken();
                    if (tk.IsEmpty)
                    {
                        this.Position = posMark;
                        Forward();
                        continue;
                    }
                    tokens.Add(tk);
                    this.ProcessToken(tk, tokens.Count - 1, false);
                }

            }
        }

        private PdfToken ReadToken()
        {
            string s = ReadStringToWhiteSpaceOrDelimiter(false, -1);
            return new PdfToken(s);
        }

        /// <summary>
        /// Returns the live list, not a copy; it grows while Tokenize runs.
        /// </summary>
        public IList<PdfToken> Tokens
        {
            get
            {
                return tokens;
            }
        }

        private event EventHandler<PdfContentTokenizerEventArgs> tkEvent;

        public event EventHandler<PdfContentTokenizerEventArgs> Token
        {
            // The add and remove accessors lock on the instance, so subscribing from several
            // threads does not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                tkEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                tkEvent -= value;
            }
        }

        /// <summary>
        /// Any exception thrown by a handler is caught and dropped, so tokenizing continues with
        /// the next token.
        /// </summary>
        protected virtual void OnToken(PdfContentTokenizerEventArgs e)
        {
            if (this.tkEvent != null)
            {
                try
                {
                    this.tkEvent(this, e);
                }
                catch
                {
                }
            }
        }

        private void ProcessToken(PdfToken t, int pos, bool startArrayOrDict)
        {
            this.OnToken(new PdfContentTokenizerEventArgs(t, pos, startArrayOrDict));
        }
    }
}
