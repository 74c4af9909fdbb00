using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Pdf
{
    /// <summary>
    /// PDF reader
    /// </summary>
    public class PdfReader : IDisposable
    {
        #region " internal members "

        // version of the PDF itself
        private PdfVersion version;
        
        // file parser
        private Parser parser;

        // internal stream
        private Stream stm;

        // the trailer
        private PdfTrailer trailer;

        // hold the xref of the file
        private PdfXref xref;

        private List<PdfPage> pages;

        // offsets of the xref sections already read
        private HashSet<long> readXrefOffsets = new HashSet<long>();

        // page tree nodes on the path currently being read
        private List<PdfDictionary> pageTreePath = new List<PdfDictionary>();
        
        #endregion

        /// <summary>
        /// Walks the page tree depth first and appends leaf pages to result in document order. A
        /// page is any dictionary whose Type is Page; any other node is only followed if it has
        /// Kids.
        /// </summary>
        private void ReadPages(PdfDictionary parent, List<PdfPage> result)
        {
            // is a page
            if (parent[PdfName.Type].Equals(PdfName.Page))
            {
                result.Add(new PdfPage(parent, this));
                return;
            }
            // is page node
            else if(parent.ContainsKey(PdfName.Kids))
            {
                // a node that is already on the current path is not read again
                if (this.pageTreePath.Any(node => ReferenceEquals(node, parent)))
                    return;

                // Kids may be given as a reference, so it is resolved before it is enumerated.
                PdfArray kids = GetPdfObject(parent[PdfName.Kids]) as PdfArray;                

                // The node is pushed before its kids are visited so that a kid that points back to
                // an ancestor stops the recursion instead of looping forever.
                this.pageTreePath.Add(parent);
                try
                {
                    foreach(PdfObject kid in kids)
                    {
                        PdfDictionary kidDictionary = GetPdfObject(kid) as PdfDictionary;
                        
                        ReadPages(kidDictionary, result);
                    }
                }
                finally
                {
                    // Popped in finally so the path stays correct even when a kid throws, leaving
                    // only the true ancestors of the next sibling on it.
                    this.pageTreePath.RemoveAt(this.pageTreePath.Count - 1);
                }
            }

        }
        /// <summary>
        /// Open the pdf and initialize
        /// </summary>
        /// <param name="stm"></param>
        private void Open(Stream stm)
        {
            // some validation, just to be proper
            if (stm == null)
                throw new ArgumentNullException("stm");

            // keep the stream
            this.stm = stm;

            // set parser
            this.parser = new Parser(this);

            // initial some class members
            xref = new PdfXref(this);
            trailer = new PdfTrailer(this);

            // read file headers, and read startxref location
            // reading will be from start xref and up to the start of the file
            try
            {
                // The header read leaves the stream at the startxref value, so it has to come
                // before the xref is read.
                long xrefOffset = this.ReadFileHeader();
                this.ReadXref(xrefOffset);
                // Runs only after every xref section and trailer has been merged.
                trailer.FinalizeRead();
            }
            catch (EndOfStreamException endOfStream) { throw new PdfReaderException("End of file", endOfStream); }
            catch (PdfVersionException version) { throw new PdfReaderException("Invalid version", version); }
            catch (IOException ioError) { throw new PdfReaderException("IO error", ioError); }
            catch(Exception exx) { throw new PdfReaderException("Unknown", exx); }
        }
        /// <summary>
        /// Read the xref table starting in the specified offset
        /// </summary>
        /// <param name="offset"></param>
        private void ReadXref(long offset)
        {
            // each xref section is read only once
            if (!this.readXrefOffsets.Add(offset))
                return;

            // locate where to start
            this.stm.Seek(offset, SeekOrigin.Begin);

            // read keyword, check it is xref
            string xrefStr = this.parser.ReadStringToWhiteSpace(true);
            if (!PdfKeywords.xref.Equals(xrefStr))
                throw new PdfReaderException("xref was not found");
            else
            {
                while (true)
                {
                    // Saved so the stream can be rewound when the token turns out to be a
                    // subsection header rather than the trailer keyword.
                    long lastPosition = this.stm.Position;

                    // trailer?
                    string xrefToken = this.parser.ReadStringToWhiteSpace(true, PdfKeywords.trailer.Length);
                    // Reading at most the keyword's length keeps a subsection header from being
                    // taken in whole as one token.
                    if (PdfKeywords.trailer.Equals(xrefToken))
                    {
                        // read whitespaces (should be one space...)
                        this.parser.ReadWhiteSpaces();

                        //read the trailer
                        bool isPrevExists = trailer.ContainsKey(PdfName.Prev);
                        // The newest trailer is read first, then older ones through Prev, and each
                        // one's keys are merged into the single trailer.
                        PdfDictionary nextTrailer = this.parser.ReadDictionary();

                        // the size should be added (and not being overrided).
                        if (nextTrailer.ContainsKey(PdfName.Size))
                            trailer.AddTo(PdfName.Size, nextTrailer[PdfName.Size]);
                        trailer.CopyFrom(nextTrailer, true, false); // we want to override

                        // delete prev if we don't need it
                        if (!isPrevExists && nextTrailer.ContainsKey(PdfName.Prev))
                            trailer.Remove(PdfName.Prev);


                        // previous xref?
                        // then read it first
                        if (nextTrailer.ContainsKey(PdfName.Prev))
                        {
                            PdfNumber offsetPrev = nextTrailer[PdfName.Prev] as PdfNumber;
                            // Recursion goes through ReadXref, so an offset that has already been
                            // read returns at once and a Prev chain that loops back ends there.
                            ReadXref(offsetPrev.IntegerValue);
                        }

                        // break outside
                        break;
                    }
                    else
                    {
                        // move back to read this xref
                        this.stm.Position = lastPosition;
                        this.parser.ReadWhiteSpaces();
                        PdfNumber first, count;
                        first = this.parser.ReadNumber();
                        this.parser.ReadWhiteSpaces();
                        count = this.parser.ReadNumber();
                        this.parser.ReadWhiteSpaces();
                        
                        // Only an entry marked with 'f' (free) or 'n' (in use) is recorded; any
                        // other character adds nothing for this line.
                        char type = this.parser.CurrentChar();
                        if (type == 'f' || type == 'n')
                        {
                            this.parser.Forward(1);
                            this.parser.ReadWhiteSpaces();
                            this.xref.Entries.Add(new PdfXrefEntry(first.IntegerValue,
                                count.IntegerValue, type == 'f'));
                            try
                            {
                                if (type == 'n')
                                {
                                    // Objects in use are parsed at once to index them by number
                                    // and generation; one that cannot be parsed is skipped, and it
                                    // can then fail later in GetPdfObject.
                                    PdfIndirectObject inObject = this.parser.ReadIndirectObjectFrom(first.IntegerValue, false);
                                    if (!this.xref.IndirectObjects.Contains(inObject))
                                        this.xref.IndirectObjects.Add(inObject);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Search for a specified keyword
        /// </summary>
        /// <param name="key"></param>
        /// <param name="back"></param>
        /// <param name="origin"></param>
        private long FindKeyword(PdfKeyword key, bool back, SeekOrigin origin)
        {
            // move to the end of the file minus the keyword if we need to
            if (back && (origin == SeekOrigin.End || origin == SeekOrigin.Current))
                this.stm.Seek(-key.Length, SeekOrigin.End);

            // search for the keyword
            byte[] keyData = new byte[key.Length];
            // Scans one byte at a time. Going back, the position steps back by the keyword length
            // plus one, which undoes the read and moves one byte earlier.
            try
            {
                while (true)
                {
                    //read string
                    if (this.stm.Read(keyData, 0, key.Length) < key.Length)
                        throw new PdfReaderException(string.Format("{0} cannot be found", key));

                    //check if it is this string?
                    if (key.Equals(Encoding.ASCII.GetString(keyData)))
                        return this.stm.Position;

                    // back or forward?
                    if (back)
                        this.stm.Position -= key.Length + 1;
                    else
                        this.stm.Position += 1;
                }
            }
            catch (PdfReaderException)
            { throw; }
            catch(Exception exx)
            { throw new PdfReaderException(string.Format("{0} cannot be found", key), exx); }
        }
        
        internal Stream Stream { get { return this.stm; } }

        /// <summary>
        /// The version read from the file header
        /// </summary>
        public PdfVersion Version { get { return this.version; } }

        /// <summary>
        /// The trailer, merged from every xref section
        /// </summary>
        public PdfTrailer Trailer { get { return this.trailer; } }
 
        /// <summary>
        /// read the file header and the startxref offset
        /// </summary>
        private long ReadFileHeader()
        {
            // skip white spaces
            int emptyChars = this.parser.ReadWhiteSpaces(); 
            // A result of -1 means the stream ended before any text was found.
            if(emptyChars == -1)
                throw new EndOfStreamException();

            // header must be at the beginning
            if (this.parser.CurrentChar() != '%')
                throw new PdfReaderException();

            // read the rest of --PDF-
            this.parser.Forward(1);
            // Seven characters after '%' make "PDF-" followed by a three-character version, for
            // example "PDF-1.4".
            string headerStr = this.parser.ReadStringToWhiteSpace(true, 7);
            if(string.IsNullOrEmpty(headerStr) || headerStr.Length != 7)
                throw new PdfReaderException();
            
            // take out the rest and convert to float
            if (headerStr.Substring(0, 4) != "PDF-")
                throw new PdfReaderException();
            this.version = new PdfVersion(headerStr);


            // read from the end
            this.FindKeyword(PdfKeywords.eof, true, SeekOrigin.End);
            // Searched backward from where the %%EOF search stopped, so the last startxref before
            // the end of the file is the one used.
            this.FindKeyword(PdfKeywords.startxref, true, SeekOrigin.Current);
            string startRefs = this.parser.ReadStringToWhiteSpace(true);
            // The number after startxref is the byte offset of the newest xref section.
            return long.Parse(startRefs);
        }
        
        #region " constructors "

        /// <summary>
        /// Open the pdf and initialize
        /// </summary>
        /// <param name="filePath"></param>
        public PdfReader(string filePath)
        {
            // some validation, just to be proper
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            // The whole file is loaded into memory, so the reader can seek freely and the file is
            // not kept open.
            MemoryStream stm = new MemoryStream(File.ReadAllBytes(filePath));
            this.Open(stm);
        }

        public PdfReader(byte[] data)
        {
            // some validation, just to be proper
            if (data == null || data.Length == 0)
                throw new ArgumentNullException();

            // create stm and open
            this.Open(new MemoryStream(data));
        }

        /// <summary>
        /// The stream must be seekable, because the header and xref are read by seeking from the
        /// end and back again.
        /// </summary>
        public PdfReader(Stream stmIn)
        {
            this.Open(stmIn);
        }
        #endregion

        #region " public methods "
        /// <summary>
        /// dispose used resources
        /// </summary>
        public void Dispose()
        {
            if (this.stm != null)
                this.stm.Dispose();
            // Set to null so a second Dispose does nothing.
            this.stm = null;
        }
        
        /// <summary>
        /// Get Pdf object, dereference if needed
        /// </summary>
        /// <param name="obj"></param>
        public PdfObject GetPdfObject(PdfObject obj)
        {
            // An indirect object or reference is looked up in the xref by number and generation.
            // Its direct value is parsed on first use and cached, so later calls return the same
            // instance. Null gives null.
            if (obj == null)
                return null;
            if(obj.GetType() == typeof(PdfIndirectObject))
            {
                // the object is in the xref
                int index = this.xref.IndirectObjects.IndexOf(obj as PdfIndirectObject);
                PdfIndirectObject retVal = this.xref.IndirectObjects[index];
                if (retVal.Direct != null)
                    return retVal.Direct;
                PdfIndirectObject indObject = this.parser.ReadIndirectObjectFrom(retVal.Offset, true);
                retVal.Direct = indObject.Direct;
                return indObject.Direct;
            }
            else if(obj.GetType() == typeof(PdfIndirectReference))
            {
                // locate the object in the xref
                PdfIndirectReference indRef = obj as PdfIndirectReference;
                PdfIndirectObject inObject = new PdfIndirectObject(indRef.Number, indRef.Generation);
                int index = this.xref.IndirectObjects.IndexOf(inObject);
                PdfIndirectObject retVal = this.xref.IndirectObjects[index];

                if (retVal.Direct != null)
                    return retVal.Direct;
                inObject = this.parser.ReadIndirectObjectFrom(retVal.Offset, true);
                retVal.Direct = inObject.Direct;
                return inObject.Direct;
            }
            // no object to return, this is already an object
            return obj;
        }
        /// <summary>
        /// Get all pages from the document
        /// </summary>
        public PdfPage[] GetPages()
        {
            // Pages are read once; each call returns a new array copied from the cached list.
            if (this.pages != null) return this.pages.ToArray();

            // first get Root, the root is the document catalog,
            // then get 'Pages' dictionary,
            // then read the pages individually  
            this.pages = new List<PdfPage>();
            // The trailer's Root is the document catalog, and its Pages entry is the root of the
            // page tree.
            PdfDictionary rootNode = this.GetPdfObject(this.trailer[PdfName.Root]) as PdfDictionary;
            PdfDictionary pagesNode = GetPdfObject(rootNode[PdfName.Pages]) as PdfDictionary;
            this.ReadPages(pagesNode, this.pages);
            return this.pages.ToArray();
        }
        #endregion
    }
}
