/*
 * Reads PDF syntax objects straight from a seekable stream: numbers, booleans, names, strings,
 * null, indirect references, arrays, dictionaries with their streams, and indirect object headers.
 * The Read methods start at the stream's current position and move it forward, while peeks such as
 * Current and CurrentByte put it back. The Try methods save the position and restore it when a
 * Read throws PdfReaderException, which lets ReadObject test one kind after another. A Parser
 * built from a PdfReader can resolve an indirect stream Length through it.
 */
namespace Pdf
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class Parser : PdfLex, IDisposable
    {
        /// <summary>
        /// Every read and seek goes through this stream, so it must support seeking; Position, Back
        /// and Current all rely on that.
        /// </summary>
        private Stream stm;
        /// <summary>
        /// Set only by the two-argument constructor; Dispose closes the stream only when it is
        /// true.
        /// </summary>
        private bool closeStream;
        /// <summary>
        /// Null unless the Parser was built from a PdfReader; ReadDictionary uses it to resolve an
        /// indirect stream Length.
        /// </summary>
        private PdfReader reader;

        /// <summary>
        /// Uses the reader's own stream, so parsing moves that stream's position too.
        /// </summary>
        public Parser(PdfReader reader) : this(reader.Stream)
        {
            this.reader = reader; 
        }

        public Parser(Stream stm)
        {
            if (stm == null) throw new ArgumentNullException("stm");
            this.stm = stm;
        }

        public Parser(Stream stm, bool closeStream) : this (stm)
        {
            this.closeStream = closeStream;
        }

        public long Position
        {
            get { return this.Stream.Position; }
            set { this.Stream.Position = value; }
        }

        public int ReadByte()
        {
            return this.Stream.ReadByte();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return this.Stream.Read(buffer, offset, count);
        }

        public void Back()
        {
            this.Back(1L);
        }

        public void Forward()
        {
            this.Forward(1L);
        }

        /// <summary>
        /// Seeks relative to the current position. Back(1) undoes a single ReadByte, which the
        /// readers do after looking one byte past a token.
        /// </summary>
        public void Back(long pos)
        {
            Stream.Seek(-pos, SeekOrigin.Current);
        }

        public void Forward(long pos)
        {
            Stream.Seek(pos, SeekOrigin.Current);
        }

        public void BackOnePosition()
        {
            this.Back(1L);
        }

        /// <summary>
        /// Skips whitespace and leaves the position on the first other byte. Returns the number of
        /// bytes skipped, or -1 when the data runs out, even if some whitespace came first.
        /// </summary>
        public int ReadWhiteSpaces()
        {
            int c;
            int count = 0;

            while ((c = this.ReadByte()) != -1)
            {
                if (!IsWhiteSpace((byte)c))
                {
                    this.BackOnePosition();
                    break;
                }

                count++;
            }

            return c == -1 ? -1 : count;
        }

        /// <summary>
        /// Casts the peeked byte straight to a char, one char per byte with no text decoding.
        /// </summary>
        public char CurrentChar()
        {
            return (char)CurrentByte();
        }

        /// <summary>
        /// Peeks one byte by reading it and stepping back. Throws EndOfStreamException at the end
        /// of the data.
        /// </summary>
        public byte CurrentByte()
        {
            var nextByte = this.ReadByte();
            if (nextByte != -1)
            {
                this.BackOnePosition();
                return (byte)nextByte;
            }

            throw new EndOfStreamException();
        }

        /// <summary>
        /// Collects regular bytes until it meets whitespace, a delimiter or the end, and leaves the
        /// stopping byte unread. A maxCount of -1 means no limit; reaching maxCount returns at once
        /// without reading a stopping byte.
        /// </summary>
        public byte[] ReadBytesToWhiteSpaceOrDelimiter(bool readWhiteSpacesBefore, int maxCount)
        {
            if (readWhiteSpacesBefore && ReadWhiteSpaces() == -1)
                throw new EndOfStreamException();

            int n;
            var bytes = new List<byte>();

            while ((n = this.ReadByte()) != -1)
            {
                if (IsWhiteSpace((byte)n) || IsDelimiter((byte)n)) break;

                bytes.Add((byte)n);

                if (maxCount != -1 && bytes.Count >= maxCount) return bytes.ToArray();
            }

            // At the end of the data what was read is the token.
            if (n == -1 && bytes.Count == 0) throw new EndOfStreamException();

            // Steps back only when a byte past the token was read; at the end of the data there is
            // nothing to undo.
            if (n != -1) this.Back();

            return bytes.ToArray();
        }

        public string ReadStringToWhiteSpaceOrDelimiter(bool readWhiteSpacesBefore, int max)
        {
            byte[] bytes = ReadBytesToWhiteSpaceOrDelimiter(
                readWhiteSpacesBefore,
                max);

            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Reads one to three octal digits, starting with the current byte, and returns their value
        /// as a char; the escape "\101" gives 'A' (65). A non-octal byte stops the loop and is
        /// stepped back over so it is not lost.
        /// </summary>
        public char ReadOctal()
        {
            int count = 1;
            int n = -1;
            string str = this.CurrentChar().ToString();

            // The first digit was only peeked, so it is skipped here before the loop reads more.
            this.Forward();

            while ((n = this.ReadByte()) != -1)
            {
                if (!IsOctal((byte)n))
                {
                    this.BackOnePosition();
                    break;
                }

                str += (char)n;
                count++;

                if (count == 3) break;
            }

            return (char)OctStrToDecimal(str);
        }

        /// <summary>
        /// Unlike the delimiter version, only whitespace ends the token and that whitespace is
        /// consumed. Running out of data throws EndOfStreamException even when bytes were already
        /// read.
        /// </summary>
        public byte[] ReadBytesToWhiteSpace(bool readWhiteSpacesBefore, int maxCount)
        {
            if (readWhiteSpacesBefore && ReadWhiteSpaces() == -1)
                throw new EndOfStreamException();

            int n;
            var bytes = new List<byte>();

            while ((n = ReadByte()) != -1)
            {
                if (IsWhiteSpace((byte)n)) break;

                bytes.Add((byte)n);

                if (maxCount != -1 && bytes.Count >= maxCount) break;
            }

            if (n == -1) throw new EndOfStreamException();

            return bytes.ToArray();
        }

        public byte[] ReadBytesToWhiteSpace(bool readWhiteSpacesBefore)
        {
            return ReadBytesToWhiteSpace(readWhiteSpacesBefore, -1);
        }

        public string ReadStringToWhiteSpace(bool readWhiteSpacesBefore, int maxCount)
        {
            byte[] bytes = ReadBytesToWhiteSpace(readWhiteSpacesBefore, maxCount);
            return Encoding.ASCII.GetString(bytes);
        }

        public string ReadStringToWhiteSpace(bool readWhiteSpacesBefore)
        {
            return ReadStringToWhiteSpace(readWhiteSpacesBefore, -1);
        }

        /// <summary>
        /// Skips whitespace, then gathers digits, signs and dots. A second dot throws
        /// PdfReaderException. Example: "-.5 " collects "-.5"; the sign is stripped, a "0" is put
        /// in front to give "0.5", and the result is -0.5 marked as real.
        /// </summary>
        public PdfNumber ReadNumber()
        {
            ReadWhiteSpaces();

            bool bminus = false;
            bool bdot = false;
            string str = "";

            int ib;
            char c;

            while ((ib = ReadByte()) != -1)
            {
                if (!IsDigit((byte)ib, true))
                    break;

                c = (char)ib;

                if (str.Length == 0)
                {
                    if (IsSign((byte)c))
                        bminus = true;
                }
                else if (IsSign((byte)c))
                {
                    if (bminus) throw new PdfReaderException("number is invalid");
                }

                if (IsDot((byte)c))
                {
                    if (bdot) throw new PdfReaderException("number is invalid(dot)");
                    bdot = true;
                }
                
                str += c;
            }

            // Data that ends right after the digits throws, so a number must be followed by at
            // least one more byte.
            if (ib == -1) throw new EndOfStreamException();

            if (str.Length == 0) throw new PdfReaderException("number is invalid(0)");

            bool plus = true;
            if (bminus)
            {
                if (str[0] == '-') plus = false;
                str = str.Substring(1);
            }

            double val = 0;

            if (bdot)
            {
                if (str.StartsWith(".")) str = "0" + str;
                else if (str.EndsWith(".")) str = str + "0";
            }

            val = double.Parse(str, CultureInfo.InvariantCulture);

            if (!plus) val = -val;

            // Steps back over the byte that ended the number.
            Back();

            return new PdfNumber(val, bdot);
        }

        /// <summary>
        /// Only PdfReaderException is caught. EndOfStreamException, and FormatException from
        /// double.Parse, reach the caller without the position being restored; the other Try
        /// methods follow the same pattern.
        /// </summary>
        public bool TryReadNumber(out PdfNumber n)
        {
            long next = this.Position;
            n = null;

            try
            {
                n = ReadNumber();
                return true;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        public bool TryReadBoolean(out PdfBoolean b)
        {
            long next = this.Position;
            b = null;

            try
            {
                b = ReadBool();
                return true;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        public bool TryReadName(out PdfName n)
        {
            long next = this.Position;
            n = null;

            try
            {
                n = ReadName();
                return true;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        public bool TryReadString(out PdfString s)
        {
            long next = this.Position;
            s = null;

            try
            {
                s = ReadString();
                return true;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        public bool TryReadNull(out PdfNull n)
        {
            long next = this.Position;
            n = null;

            try
            {
                n = this.ReadNull();
                return true;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        /// <summary>
        /// ReadIndirectReference returns null instead of throwing when the text is a plain number.
        /// The position is restored in that case as well, so ReadObject can read the same text
        /// again as a number.
        /// </summary>
        public bool TryReadIndirectReference(out PdfIndirectReference ir)
        {
            long next = this.Position;
            ir = null;

            try
            {
                if ((ir = this.ReadIndirectReference()) == null)
                    this.Position = next;

                return ir != null;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        public bool TryReadDictionary(out PdfDictionary d)
        {
            long next = this.Position;
            d = null;

            try
            {
                d = this.ReadDictionary();
                return true;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        public bool TryReadArray(out PdfArray a)
        {
            long next = this.Position;
            a = null;

            try
            {
                a = this.ReadArray();
                return true;
            }
            catch (PdfReaderException)
            {
                this.Position = next;
            }

            return false;
        }

        /// <summary>
        /// Handles literal strings in parentheses and hex strings in angle brackets, starting at
        /// the opening byte. Each '(' raises the depth and each close char lowers it, so "(a(b)c)"
        /// yields "a(b)c". Escapes become control chars or the escaped char, octal escapes go
        /// through ReadOctal, and an unknown escape keeps the char after the backslash.
        /// </summary>
        public PdfString ReadString()
        {
            bool hex = false;
            char c = this.CurrentChar();

            switch(c)
            {
                case '(':
                case '<':

                    char closeChar = ')';
                    int bparent = 1;

                    if (c == '<') 
                    {
                        hex = true;
                        closeChar = '>';
                    }

                    this.Forward();

                    int nextByte = -1;
                    var bytes = new List<int>();

                    while ((nextByte = ReadByte()) != -1)
                    {
                        // Is Escape Sequence
                        if (nextByte == '\\')
                        {
                            // Peeks the char after the backslash. The non-octal branch below steps
                            // over it, while ReadOctal consumes the digits itself.
                            c = this.CurrentChar();
                            char c2 = c;

                            switch (c)
                            {
                                case 'n':
                                    c2 = '\n';
                                    break;
                                case 'r':
                                    c2 = '\r';
                                    break;
                                case 't':
                                    c2 = '\t';
                                    break;
                                case 'b':
                                    c2 = '\b';
                                    break;
                                case 'f':
                                    c2 = '\f';
                                    break;
                                case '\\':
                                case '(':
                                case ')':
                                    c2 = c;
                                    break;
                            }

                            if (IsOctal((byte)c))
                                c2 = ReadOctal();
                            else
                                this.Forward();

                            bytes.Add(c2);
                        }
                        else if (nextByte == '(')
                        {
                            bparent++;
                            bytes.Add(nextByte);
                        }
                        else if (nextByte == closeChar)
                        {
                            bparent--;
                            if (bparent == 0)
                                break;
                            else
                                bytes.Add(nextByte);
                        }
                        else
                        {
                            bytes.Add(nextByte);
                        }
                    }

                    if (nextByte == -1) throw new EndOfStreamException();

                    // The hex text is gathered first and decoded into bytes only after the closing
                    // '>' is found.
                    if (hex)
                        bytes = new List<int>(PdfString.HexDecode(bytes));

                    return new PdfString(bytes.ToArray(), hex);
            }

            throw new PdfReaderException("not a valid string");
        }

        /// <summary>
        /// Reads at most five bytes, the length of "false", and then needs an exact match.
        /// </summary>
        public PdfBoolean ReadBool()
        {
            string str = this.ReadStringToWhiteSpaceOrDelimiter(false, 5);

            if (str == "true" || str == "false")
                return new PdfBoolean(str == "true");

            throw new PdfReaderException("not valid boolean");
        }

        /// <summary>
        /// The name is the raw text after '/' up to whitespace or a delimiter. A slash followed
        /// directly by a stopping byte throws "empty name".
        /// </summary>
        public PdfName ReadName()
        {
            if (this.CurrentChar() != '/') throw new PdfReaderException("invalid name");

            this.Forward();

            string name = this.ReadStringToWhiteSpaceOrDelimiter(false, -1);

            if (string.IsNullOrEmpty(name)) throw new PdfReaderException("empty name");

            return new PdfName(name);
        }

        public PdfNull ReadNull()
        {
            string str = this.ReadStringToWhiteSpaceOrDelimiter(false, 4);

            if (str == "null") return new PdfNull();

            throw new PdfReaderException("not a null object");
        }

        /// <summary>
        /// Matches "&lt;number&gt; &lt;number&gt; R" and returns null at the first part that does
        /// not fit, leaving the position wherever it stopped; TryReadIndirectReference restores it.
        /// The object number must be positive, the generation zero or more, and each number must be
        /// followed directly by a space byte.
        /// </summary>
        public PdfIndirectReference ReadIndirectReference()
        {
            PdfNumber n1 = this.ReadNumber();
            if (!n1.IsPositiveInteger) return null;

            if (this.CurrentByte() != ' ')
                return null;

            ReadWhiteSpaces();
            
            PdfNumber n2 = this.ReadNumber();
            if (!n2.IsPositiveIntegerOrZero) return null;

            if (this.CurrentByte() != ' ')
                return null;

            ReadWhiteSpaces();

            if (this.CurrentChar() != 'R')
                return null;

            this.Forward();

            return new PdfIndirectReference(n1.IntegerValue, n2.IntegerValue);
        }

        /// <summary>
        /// Reads "&lt;&lt;", then name and value pairs until "&gt;&gt;", reading each value through
        /// ReadObject. A key that is not a name, or a value that ReadObject cannot read, throws
        /// PdfReaderException. After "&gt;&gt;" it looks for the stream keyword and, if that is
        /// there, returns a PdfStream holding the dictionary and the raw bytes.
        /// </summary>
        public PdfDictionary ReadDictionary()
        {
            PdfDictionary dict = new PdfDictionary();

            if (Current(2) != "<<") throw new PdfReaderException("not a dict");

            this.Forward(2);
            PdfName key;
            PdfObject value;

            ReadWhiteSpaces();
            while (Current(2) != ">>")
            {
                key = null;
                if (!this.TryReadName(out key)) throw new PdfReaderException("invalid dict");

                ReadWhiteSpaces();

                value = ReadObject();
                if (value == null) throw new PdfReaderException("invalid dict");

                dict.Add(key, value);

                ReadWhiteSpaces();
            }

            this.Forward(2);

            // Saved so the finally block leaves the position right after ">>" on every path, even
            // after stream data was read or an exception was thrown.
            long next = Position;

            try
            {
                ReadWhiteSpaces();

                // Eight bytes are peeked so the end-of-line after the keyword can be checked in
                // the same string.
                string str = this.Current(8);

                if (str.StartsWith(PdfKeywords.stream.ToString()))
                {
                    PdfNumber n = null;

                    if (!dict.ContainsKey(PdfName.Length))
                        throw new PdfReaderException("Error reading stream");

                    // Without a reader only a direct Length can be read.
                    n = (this.reader != null ? this.reader.GetPdfObject(dict[PdfName.Length]) : dict[PdfName.Length]) as PdfNumber;

                    if (n == null) throw new PdfReaderException("Error reading stream. The stream length was not specified");

                    str = str.Substring(PdfKeywords.stream.Length);

                    // The keyword must be followed by CRLF or a lone LF; a lone CR throws.
                    if (!((str[0] == '\r' && str[1] == '\n') || str[0] == '\n')) throw new PdfReaderException("Error reading stream");

                    int count = str[0] == '\n' ? 1 : 2;
                    // The data starts after the keyword and its end-of-line, counted from the
                    // position reached after the whitespace skip.
                    long start = Position + PdfKeywords.stream.Length + count;

                    int length = n.IntegerValue;

                    // Rejects a negative length, or one that runs past the end of the stream,
                    // before the buffer is allocated.
                    if (length < 0 || length > Stream.Length - start) throw new PdfReaderException("Error reading stream");

                    Position = start;
                    byte[] buffer = new byte[length];
                    if (Read(buffer, 0, length) != length) throw new PdfReaderException("Error reading stream");

                    return new PdfStream(dict, buffer);
                }
            }
            finally
            {
                Position = next;
            }
            
            return dict;
        }

        /// <summary>
        /// Peeks two bytes to choose the reader. A leading digit, sign or dot tries an indirect
        /// reference before a plain number, because "12 0 R" also starts with a number. Other bytes
        /// try boolean, then null. Returns null when no kind matches.
        /// </summary>
        public PdfObject ReadObject()
        {
            PdfNull nul = null;
            PdfNumber num = null;
            PdfBoolean bo = null;
            PdfIndirectReference ir = null;

            var c = this.Current(2);

            // read dictionary
            if (c == "<<") return this.ReadDictionary();
            else if (c[0] == '[') return this.ReadArray();
            else if (c[0] == '(' || c[0] == '<') return this.ReadString();
            else if (c[0] == '/') return this.ReadName();
            else if (IsDigit((byte)c[0], true))
            {
                if (this.TryReadIndirectReference(out ir)) return ir;
                else if (this.TryReadNumber(out num)) return num;
            }
            else
            {
                if (this.TryReadBoolean(out bo)) return bo;
                else if (this.TryReadNull(out nul)) return nul;
            }

            return null;
        }

        /// <summary>
        /// Reads objects until ']', skipping whitespace around each one. When ReadObject returns
        /// null, the array throws unless the next char is ']'.
        /// </summary>
        public PdfArray ReadArray()
        {
            if (this.CurrentChar() != '[') throw new PdfReaderException("invalid array");

            this.Forward();

            PdfArray array = new PdfArray();
            PdfObject o;
            char c;
            do
            {
                ReadWhiteSpaces();

                o = this.ReadObject();

                if (o != null) array.Add(o);

                ReadWhiteSpaces();

                c = this.CurrentChar();

                if (o == null && c != ']') throw new PdfReaderException("invalid array");

            } while (c != ']');

            this.Forward();

            return array;
        }

        /// <summary>
        /// Parses the "num gen obj" header at the current position. The stored offset is where the
        /// call began, before any leading whitespace. With readDirect false only the header is
        /// read, and Direct stays null.
        /// </summary>
        public PdfIndirectObject ReadIndirectObject(bool readDirect)
        {
            long pos = this.Position;

            this.ReadWhiteSpaces();
            var oNum = this.ReadNumber();

            if (!oNum.IsPositiveInteger) throw new PdfReaderException("invalid indirect object");

            this.ReadWhiteSpaces();
            var oGen = this.ReadNumber();
            if (!oGen.IsPositiveIntegerOrZero) throw new PdfReaderException("invalid indirect object");

            this.ReadWhiteSpaces();

            if (Current(PdfKeywords.obj.Length) != PdfKeywords.obj.ToString()) throw new PdfReaderException("invalid indirect object");
            this.Forward(PdfKeywords.obj.Length);
            this.ReadWhiteSpaces();

            PdfObject direct = null;

            if (readDirect)
                direct = this.ReadObject();

            return new PdfIndirectObject(oNum.IntegerValue, oGen.IntegerValue, direct, pos);
        }

        /// <summary>
        /// Reads at an absolute offset and always puts the position back, even when parsing throws.
        /// </summary>
        public PdfIndirectObject ReadIndirectObjectFrom(long offset, bool readDirect)
        {
            var pos = this.Position;
            try
            {
                this.Position = offset;
                return this.ReadIndirectObject(readDirect);
            }
            finally
            {
                this.Position = pos;
            }
        }

        /// <summary>
        /// Peeks count bytes as ASCII without moving the position. If fewer bytes remain, the
        /// missing ones come back as '\0' chars.
        /// </summary>
        public string Current(int count)
        {
            var pos = this.Position;
            try
            {
                byte[] buff = new byte[count];
                this.Read(buff, 0, count);

                return Encoding.ASCII.GetString(buff);
            }
            finally
            {
                this.Position = pos;
            }
        }

        public Stream Stream { get { return stm; } }

        /// <summary>
        /// Leaves the stream open unless closeStream was set, so a Parser built from a PdfReader
        /// never closes it.
        /// </summary>
        public void Dispose()
        {
            if (closeStream && stm != null) stm.Dispose();
        }

        /// <summary>
        /// Works through the base-8 digits from the last one: "101" is 1 + 0*8 + 1*64 = 65.
        /// </summary>
        private static int OctStrToDecimal(string s)
        {
            if (s.Length == 1 && s[0] == '\u2014') return 0;
            int ret = 0;
            int e = 0;

            for (int i = s.Length - 1; i >= 0; i--)
            {
                int n = int.Parse(s[i].ToString());
                ret += n * (int)Math.Pow(8, e++);
            }

            return ret;
        }
    }
}
