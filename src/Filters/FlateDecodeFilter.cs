/*
 * Inflates the zlib-wrapped bytes held by the PdfFilter base. Decode streams them through
 * ZLibStream into a second buffer and returns that buffer's array.
 */
using System.IO;
using System.IO.Compression;

namespace Pdf.Filters
{
    /// <summary>
    /// Inflates zlib data, as a FlateDecode stream holds it.
    /// </summary>
    public class FlateDecodeFilter : PdfFilter
    {
        public FlateDecodeFilter(byte[] data) : base(data) { }

        public byte[] Decode()
        {
            using (ZLibStream input = new ZLibStream(new MemoryStream(this.data), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                // ZLibStream expects the two-byte zlib header and Adler-32 trailer, which raw
                // DeflateStream would not accept.
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
