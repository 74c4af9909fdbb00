/*
 * xUnit tests for page content streams and text extraction. Page builds a one-page file with extra
 * objects from 4 on, and PageWith puts the content stream at 4 and the font at 5 under the name
 * F1. Text reads RawText from ExtractText with the given DecodeOptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace Pdf.Tests
{
    public class TextTests
    {
        private const string Helvetica = "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>";

        /// <summary>
        /// The page (object 3) of a file with the given page entries and more objects from 4 on.
        /// </summary>
        private static PdfPage Page(string pageEntries, params string[] more)
        {
            // OnePage supplies objects 1 to 3, so objects from "more" are numbered 4, 5 and so on
            // in order.
            return new PdfReader(TestPdf.Build(TestPdf.OnePage(pageEntries).Concat(more).ToArray())).GetPages()[0];
        }

        /// <summary>
        /// A page that uses font F1 (object 5) and shows the content stream (object 4).
        /// </summary>
        private static PdfPage PageWith(string content, string font)
        {
            return Page(" /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R", TestPdf.Stream(content, ""), font);
        }

        private static string Text(PdfPage page, DecodeOptions options)
        {
            return page.Contents.ExtractText(options).RawText.ToString();
        }

        #region " content streams "

        [Fact]
        public void Contents_ArrayOfStreams_InflatesFlateDecode()
        {
            // Contents is an array of two streams, a plain one and a FlateDecode one. Decode on
            // the second returns the inflated operators.
            PdfPage page = Page(" /Contents [4 0 R 5 0 R]", TestPdf.Stream("BT", ""), TestPdf.FlateStream("(zipped) Tj ET"));

            PdfStream[] streams = page.Contents.Streams;

            Assert.Equal(2, streams.Length);
            Assert.Equal("(zipped) Tj ET", Encoding.ASCII.GetString(streams[1].Decode()));
        }

        [Fact]
        public void ExtractText_PageWithoutContentsOrResources_IsEmpty()
        {
            PdfPage page = Page("");

            Assert.Empty(page.Contents.Streams);
            Assert.Equal("", Text(page, DecodeOptions.Default));
            Assert.Empty(page.ResourceFonts);
        }

        [Fact]
        public void ExtractText_PageWithEmptyDictionary_IsRead()
        {
            PdfPage page = Page(" /Group << >> /Contents 4 0 R /Resources <<>>", TestPdf.Stream("BT (x) Tj ET", ""));

            // Empty dictionaries parse. No Tf selects a font, so (x) is dropped and only the space
            // that ends the BT...ET block remains.
            Assert.Equal(" ", Text(page, DecodeOptions.Default));
        }

        #endregion

        #region " extract text "

        [Fact]
        public void ExtractText_DecodesThroughTheFontsEncoding()
        {
            // F1's Differences map codes 65 and 66 to eacute and bullet. F2 decodes <0110> through
            // the ToUnicode CMap in object 8 as 01 gives H and 10 gives A. F3 is Type0 with
            // Identity-H.
            PdfPage page = Page(" /Resources << /Font << /F1 5 0 R /F2 6 0 R /F3 7 0 R >> >> /Contents 4 0 R",
                TestPdf.Stream("BT /F1 12 Tf (AB) Tj /F2 12 Tf <0110> Tj /F3 12 Tf <00C9> Tj ET", ""),
                "<< /Type /Font /Encoding << /Differences [65 /eacute /bullet] >> >>",
                "<< /Type /Font /ToUnicode 8 0 R >>",
                "<< /Type /Font /Subtype /Type0 /Encoding /Identity-H >>",
                TestPdf.Stream("1 beginbfchar\n<01> <0048>\nendbfchar\n1 beginbfrange\n<10> <12> <0041>\nendbfrange", ""));

            ExtractedContent content = page.Contents.ExtractText(DecodeOptions.WinAnsiEncoding);

            // With WinAnsiEncoding, <00C9> is read as one two-byte code and becomes É.
            Assert.Equal("\u00e9\u2022HA\u00c9 ", content.RawText.ToString());
            Assert.Equal(3, content.TextChunks.Count);
            // Seventeen tokens: every operator and operand between BT and ET, both included.
            Assert.Equal(17, content.Tokens.Count);
            // Default leaves Identity-H to the string's own bytes.
            Assert.Equal("\u00e9\u2022HA\0\u00c9 ", Text(page, DecodeOptions.Default));
            // Fonts are equal by their resource name, so they hash alike too.
            PdfName f1 = new PdfName("F1");
            // Both F1 fonts come from different files, yet they make a single set entry.
            Assert.Single(new HashSet<ResourceFont> { page.ResourceFonts[f1], PageWith("", Helvetica).ResourceFonts[f1] });
        }

        [Fact]
        public void ExtractText_BreaksLinesAndTextBlocks_AndSkipsStringsWithoutFontOrBT()
        {
            // (out) lies outside BT and (nofont) comes before any Tf, so both are dropped. T*, '
            // and " give the three \r\n breaks, and each ET adds a space. (d) still prints in the
            // second block because F1 stays selected after ET.
            PdfPage page = PageWith("(out) Tj BT (nofont) Tj /F1 1 Tf (a) Tj T* (b) ' 1 2 (c) \" ET BT (d) Tj ET\n", Helvetica);

            Assert.Equal("a\r\nb\r\nc\r\n d ", Text(page, DecodeOptions.Default));
        }

        [Fact]
        public void ExtractText_StreamEndingAtItsLastOperator_IsRead()
        {
            // The stream ends right at ET with no trailing newline, and the last block is still
            // flushed.
            PdfPage page = PageWith("BT /F1 12 Tf (Only page) Tj ET", Helvetica);

            Assert.Equal("Only page ", Text(page, DecodeOptions.Default));
        }

        [Fact]
        public void ExtractText_EachByteGivesItsOwnChar()
        {
            // "+" and "=" stay inside the string, and the octal escape \351 is byte 0xE9, shown as
            // é.
            PdfPage page = PageWith("BT /F1 12 Tf (C++ and 1+1=2, caf\\351) Tj ET\n", Helvetica);

            Assert.Equal("C++ and 1+1=2, caf\u00e9 ", Text(page, DecodeOptions.Default));
        }

        #endregion
    }
}
