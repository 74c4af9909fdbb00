/*
 * xUnit tests for PdfReader: opening from a path, bytes or a stream, incremental updates, errors
 * for missing or malformed input, walking the page tree, version and encryption data, and
 * resolving objects. Files come from TestPdf with real xref offsets, so each test depends on the
 * reader following those offsets.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Pdf.Tests
{
    public class ReaderTests
    {
        #region " open a document "

        [Fact]
        public void Open_FromPathBytesOrStream_ReadsTheDocument()
        {
            byte[] pdf = TestPdf.Build(TestPdf.OnePage(""));
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, pdf);
            MemoryStream stm = new MemoryStream(pdf);
            try
            {
                // One reader per constructor kind, each disposed by its own using inside the loop.
                foreach (PdfReader reader in new[] { new PdfReader(path), new PdfReader(pdf), new PdfReader(stm) })
                    using (reader)
                        Assert.Single(reader.GetPages());
                // Dispose closes the stream the reader was given.
                Assert.False(stm.CanRead);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Open_IncrementalUpdate_ReplacesTheOldObject()
        {
            // The first section defines objects 1 to 4, with 4 as (old).
            string first = TestPdf.Section("%PDF-1.4\n", 1, TestPdf.OnePage("").Concat(new[] { "(old)" }).ToArray(), "");
            // The second section redefines only object 4. Because the first text already ends in
            // startxref, Section adds /Prev, so the reader must chain both xref tables and prefer
            // the newer entry.
            string updated = TestPdf.Section(first, 4, new[] { "(new)" }, "");
            using (PdfReader reader = new PdfReader(TestPdf.Bytes(updated)))
            {
                PdfString str = reader.GetPdfObject(new PdfIndirectReference(4, 0)) as PdfString;
                Assert.Equal("new", str.GetDecoded());
                // Objects 1 to 3 exist only in the older section, so entries not overridden still
                // resolve through /Prev.
                Assert.Single(reader.GetPages());
            }
        }

        [Fact]
        public void Open_WithoutData_ThrowsArgumentNull()
        {
            // An empty path and an empty byte array count as missing data, just like a null
            // stream.
            Assert.Throws<ArgumentNullException>(() => new PdfReader(""));
            Assert.Throws<ArgumentNullException>(() => new PdfReader(new byte[0]));
            Assert.Throws<ArgumentNullException>(() => new PdfReader((Stream)null));
        }

        /// <summary>
        /// Each case breaks one landmark: the header marker, the end marker, or the xref keyword.
        /// "\nxref\n" leaves "startxref" intact, since "start" and not a newline comes before its
        /// "xref".
        /// </summary>
        [Theory]
        [InlineData("%PDF-", "%PDX-")]
        [InlineData("%%EOF", "")]
        [InlineData("\nxref\n", "\nxxxx\n")]
        public void Open_Malformed_ThrowsPdfReaderException(string part, string replacement)
        {
            string pdf = TestPdf.Section("%PDF-1.4\n", 1, TestPdf.OnePage(""), "").Replace(part, replacement);
            Assert.Throws<PdfReaderException>(() => new PdfReader(TestPdf.Bytes(pdf)));
        }

        #endregion

        #region " pages "

        [Fact]
        public void GetPages_WalksNestedNodesInOrder_AndSkipsAnAncestor()
        {
            // Object 2's Kids is an indirect array (object 6). Node 4 lists page 5 and also its
            // own ancestor 2, which GetPages must skip instead of recursing. The depth-first order
            // gives page 3 (N 1) and then page 5 (N 2).
            PdfReader reader = new PdfReader(TestPdf.Build(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids 6 0 R >>",
                "<< /Type /Page /Parent 2 0 R /N 1 >>",
                "<< /Type /Pages /Parent 2 0 R /Kids [5 0 R 2 0 R] >>",
                "<< /Type /Page /Parent 4 0 R /N 2 >>",
                "[3 0 R 4 0 R]"));

            PdfPage[] pages = reader.GetPages();

            Assert.Equal(new[] { 1, 2 }, pages.Select(p => (p[new PdfName("N")] as PdfNumber).IntegerValue));
        }

        #endregion

        #region " version and encryption "

        [Fact]
        public void VersionAndEncryption_AreReadFromTheHeaderAndTrailer()
        {
            PdfReader plain = new PdfReader(TestPdf.Build(TestPdf.OnePage("")));
            // The header "%PDF-1.4" yields the text "PDF-1.4" and Compatibility.Pdf14.
            Assert.Equal("PDF-1.4", plain.Version.ToString());
            Assert.Equal(Compatibility.Pdf14, plain.Version.Compatibility);
            Assert.False(plain.Trailer.IsEncrypted);

            // /Standard with /V 2 and a 128-bit Length is accepted as the 128-bit standard handler
            // and not as the 40-bit one.
            PdfReader encrypted = new PdfReader(TestPdf.Bytes(TestPdf.Section("%PDF-1.4\n", 1, TestPdf.OnePage(""),
                " /Encrypt << /Filter /Standard /V 2 /Length 128 >>")));
            Assert.True(encrypted.Trailer.IsEncrypted);
            Assert.True(encrypted.Trailer.Encrypt.IsSupported);
            Assert.True(encrypted.Trailer.Encrypt.IsStd128);
            Assert.False(encrypted.Trailer.Encrypt.IsStd40);
        }

        /// <summary>
        /// Each case is encrypted but unsupported: V 4, a missing Filter, and a non-Standard
        /// filter.
        /// </summary>
        [Theory]
        [InlineData(" /Filter /Standard /V 4 /Length 128")]
        [InlineData(" /V 2 /Length 128")]
        [InlineData(" /Filter /Other /V 1 /Length 40")]
        public void Encryption_UnknownOrIncomplete_IsNotSupported(string entries)
        {
            PdfReader reader = new PdfReader(TestPdf.Bytes(TestPdf.Section("%PDF-1.4\n", 1, TestPdf.OnePage(""),
                " /Encrypt <<" + entries + " >>")));
            Assert.True(reader.Trailer.IsEncrypted);
            Assert.False(reader.Trailer.Encrypt.IsSupported);
        }

        #endregion

        #region " resolve an object "

        [Fact]
        public void GetPdfObject_ResolvesOnceAndCaches()
        {
            // The extra string is the fourth object, numbered 4 after OnePage's three.
            PdfReader reader = new PdfReader(TestPdf.Build(TestPdf.OnePage("").Concat(new[] { "(x)" }).ToArray()));

            PdfObject direct = reader.GetPdfObject(new PdfIndirectReference(4, 0));

            Assert.IsType<PdfString>(direct);
            // A PdfIndirectObject with the same number and generation hits the same cache entry,
            // so the same instance comes back. A direct object such as PdfName.Type is returned as
            // is, and null gives null.
            Assert.Same(direct, reader.GetPdfObject(new PdfIndirectObject(4, 0)));
            Assert.Same(PdfName.Type, reader.GetPdfObject(PdfName.Type));
            Assert.Null(reader.GetPdfObject(null));
        }

        #endregion
    }
}
