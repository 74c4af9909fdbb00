/*
 * xUnit tests for the parsing layers: the content tokenizer's events, the object parser over every
 * object kind, CMap decoding of bfchar, bfrange, cidrange and cidchar sections, and the glyph-list
 * lookup. Each input is written inline and turned into bytes with TestPdf.Bytes, one byte per
 * char.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Pdf.Tests
{
    public class ParsingTests
    {
        [Fact]
        public void Tokenizer_RaisesEachToken_WithArrayMembersBetweenMarkers()
        {
            PdfContentTokenizer tk = new PdfContentTokenizer(TestPdf.Bytes("/F1 12 Tf [(a) -5] TJ"));
            List<string> seen = new List<string>();
            // Array and dictionary delimiters arrive with a null Token, told apart by
            // IsStartArrayOrDictionary. Strings are recorded decoded in parentheses, and other
            // tokens by their ToString.
            tk.Token += (sender, e) => seen.Add(e.Token == null ? (e.IsStartArrayOrDictionary ? "[" : "]")
                : e.Token.IsString ? "(" + (e.Token.Obj as PdfString).GetDecoded() + ")" : e.Token.ToString());

            tk.Tokenize();

            Assert.Equal(new[] { "/F1", "12 (integer)", "Tf", "[", "(a)", "-5 (integer)", "]", "TJ" }, seen);
            // Eight events but six stored tokens: the two bracket markers are raised as events
            // without being kept in Tokens.
            Assert.Equal(6, tk.Tokens.Count);
        }

        [Fact]
        public void Parser_ReadsEveryKindOfObject()
        {
            // The string uses the escapes \( \) \n and octal \101, which is 'A'. <FEFF00E9> starts
            // with the UTF-16BE byte order mark, so it decodes to é. The indirect object follows
            // the dictionary on the same parser.
            Parser parser = new Parser(new MemoryStream(TestPdf.Bytes(
                "<< /I 12 /R -.5 /N /Name /S (a\\(b\\)\\n\\101) /H <41 42> /U <FEFF00E9> /T true /F false /Z null /A [1 0 R 2 []] /E <<>> >> 7 0 obj (x) endobj ")));

            PdfDictionary dict = parser.ReadObject() as PdfDictionary;

            Assert.True((dict[new PdfName("I")] as PdfNumber).IsInteger);
            // "-.5" has no digit before the point and still reads as -0.5.
            Assert.Equal(-0.5, (dict[new PdfName("R")] as PdfNumber).DoubleValue);
            Assert.Equal(new PdfName("Name"), dict[new PdfName("N")]);
            Assert.Equal("a(b)\nA", (dict[new PdfName("S")] as PdfString).GetDecoded());
            Assert.Equal("AB", (dict[new PdfName("H")] as PdfString).GetDecoded());
            Assert.Equal("\u00e9", (dict[new PdfName("U")] as PdfString).GetDecoded());
            Assert.Equal("True", dict[new PdfName("T")].ToString());
            Assert.Equal("False", dict[new PdfName("F")].ToString());
            Assert.IsType<PdfNull>(dict[new PdfName("Z")]);
            PdfArray array = dict[new PdfName("A")] as PdfArray;
            Assert.Equal(1, (array[0] as PdfIndirectReference).Number);
            Assert.Equal(2, (array[1] as PdfNumber).IntegerValue);
            Assert.Empty(array[2] as PdfArray);
            Assert.Empty(dict[new PdfName("E")] as PdfDictionary);

            // Reading continues from where ReadObject stopped, after the closing >> of the
            // dictionary.
            PdfIndirectObject obj = parser.ReadIndirectObject(true);
            Assert.Equal(7, obj.Number);
            Assert.IsType<PdfString>(obj.Direct);

            // A stream's direct Length needs no reader.
            PdfStream stream = new Parser(new MemoryStream(TestPdf.Bytes("<< /Length 3 >>\nstream\nabc\nendstream"))).ReadObject() as PdfStream;
            // With no Filter entry, Decode gives back exactly the Length bytes between the stream
            // and endstream keywords.
            Assert.Equal("abc", Encoding.ASCII.GetString(stream.Decode()));
            Assert.True(new PdfNumber(3).IsPositiveInteger);
        }

        [Fact]
        public void CMap_DecodesOneByteCodes_ThenTwoByteCodes()
        {
            // The bfrange <10> <12> <0041> maps 0x10, 0x11 and 0x12 to A, B and C. The array form
            // gives each code its own string, and <D835DC00> is a surrogate pair for U+1D400.
            // Multi-unit bfchar values such as <00660069> yield ligature strings like "fi".
            CMap map = new CMap("3 beginbfchar\n<01> <0048>\n<03> <00660069>\n<04> <00660066006C>\nendbfchar\n2 beginbfrange\n<10> <12> <0041>\n"
                + "<20> <21> [<0058> <D835DC00>]\nendbfrange\n1 beginbfchar\n<0102> <0049>\nendbfchar\n", true);

            Assert.Equal(0x42, map.ToUnicode[0x11]);
            Assert.Equal("HA", map.Decode(new byte[] { 0x01, 0x10 }));
            // 0x0110 has no entry, so the line above decodes 01 and 10 singly. Here 0x0102 has its
            // own entry, so both bytes become one "I" instead of "H" plus another char.
            Assert.Equal("I", map.Decode(new byte[] { 0x01, 0x02 }));
            Assert.Equal("fifflX\U0001D400", map.Decode(new byte[] { 0x03, 0x04, 0x20, 0x21 }));
        }

        [Fact]
        public void CMap_CidRangeAndChar_TakeDecimalCids()
        {
            // cidrange values are decimal: <20> gives 100, <21> gives 101 and <22> gives 102.
            CMap map = new CMap(TestPdf.Bytes("1 begincidrange\n<20> <22> 100\nendcidrange\n1 begincidchar\n<30> 200\nendcidchar\n"), false);

            Assert.Equal(101, map.ToUnicode[0x21]);
            Assert.Equal(200, map.ToUnicode[0x30]);
        }

        [Fact]
        public void Glyphlist_MapsNamesToUnicode()
        {
            Assert.Equal(0x2022, AdobeGlyphlist.NameToUnicode("bullet"));
            Assert.Equal(0x05D3, AdobeGlyphlist.NameToUnicode("dalethatafpatah"));
            // An unknown glyph name yields -1 rather than throwing.
            Assert.Equal(-1, AdobeGlyphlist.NameToUnicode("nosuchglyph"));
        }
    }
}
