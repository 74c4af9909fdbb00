/*
 * Carries one tokenizer event: a token and its index in the tokenizer's Tokens list, or a null
 * token with index -1 that marks the start or the end of an array.
 */
using System;

namespace Pdf
{
    public class PdfContentTokenizerEventArgs : EventArgs
    {
		private PdfToken token;
        private bool startArrayOrDict;
        private int pos = -1;
        public PdfContentTokenizerEventArgs(PdfToken token, int pos, bool startArray)
        {
			this.token = token;
            this.pos = pos;
            this.startArrayOrDict = startArray;
        }

        public PdfToken Token
        {
            get
            {
                return this.token;
            }
        }

        public int Pos
        {
            get
            {
                return this.pos;
            }
        }

        /// <summary>
        /// True only for the array start event. It is false for the end event and for every real
        /// token.
        /// </summary>
        public bool IsStartArrayOrDictionary
        {
            get
            {
                return startArrayOrDict;
            }
        }
    }
}
