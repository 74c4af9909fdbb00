/*
 * Wraps a page dictionary by copying its entries, then builds the page's contents and font table
 * on first use through the PdfReader, which resolves indirect references. The contents entry may
 * be missing, a single stream or an array of streams. Fonts come from the Font dictionary inside
 * Resources, and entries that do not resolve to dictionaries are skipped.
 */
namespace Pdf
{
    using System.Collections.Generic;
    public class PdfPage : PdfDictionary
    {
        private PdfReader reader;
        private PdfPageContents contents;
        private Dictionary<PdfName, ResourceFont> resourceFonts;

        internal PdfReader Reader { get { return this.reader; } }

        public PdfPage(PdfDictionary pageDict, PdfReader reader)
        {
            this.CopyFrom(pageDict);
            this.reader = reader;
        }

        public PdfPageContents Contents
        {
            get
            {
                if (this.contents != null) return this.contents;

                // Cached after the first successful call. If GetContents throws, the cache stays
                // empty and the next get tries again.
                return this.contents = this.GetContents();
            }
        }

        public IDictionary<PdfName, ResourceFont> ResourceFonts
        {
            get
            {
                // Built once; a missing Resources or Font dictionary gives an empty table, which
                // also stays cached.
                if (this.resourceFonts == null)
                {
                    this.resourceFonts = new Dictionary<PdfName, ResourceFont>();
                    var resources = reader.GetPdfObject(this[PdfName.Resources]) as PdfDictionary;
                    if (resources != null)
                    {
                        var fonts = reader.GetPdfObject(resources[PdfName.Font]) as PdfDictionary;
                        if (fonts != null)
                        {
                            PdfDictionary font;
                            foreach (var fontName in fonts.Keys)
                            {
                                font = reader.GetPdfObject(fonts[fontName]) as PdfDictionary;
                                if (font != null)
                                    this.resourceFonts.Add(fontName, new ResourceFont(fontName, font, reader));
                            }
                        }
                    }
                }

                return this.resourceFonts;
            }
        }

        private PdfPageContents GetContents()
        {
            var contentValue = reader.GetPdfObject(this[PdfName.Contents]);
            if (contentValue == null) return new PdfPageContents(this);
            else if (contentValue.IsStream())
            {
                return new PdfPageContents(this, contentValue as PdfStream);
            }
            else if (contentValue.IsArray)
            {
                var array = contentValue as PdfArray;

                var streams = new List<PdfStream>();
                foreach (var v in array)
                {
                    var stream = reader.GetPdfObject(v) as PdfStream;

                    // Any array element that does not resolve to a stream fails the whole page.
                    if (stream != null) streams.Add(stream); else throw new PdfReaderException("Can;t get the stream");
                }

                return new PdfPageContents(this, streams);
            }

            throw new PdfReaderException("Unable to get the page contents");
        }

    }
}
