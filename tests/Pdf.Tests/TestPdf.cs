using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pdf.Tests
{
    /// <summary>
    /// Builds small PDF files in memory, with real xref offsets. Every char stands for one byte.
    /// </summary>
    internal static class TestPdf
    {
        /// <summary>
        /// A file whose objects are numbered from 1; object 1 is the catalog.
        /// </summary>
        public static byte[] Build(params string[] objects)
        {
            return Bytes(Section("%PDF-1.4\n", 1, objects, ""));
        }

        /// <summary>
        /// Appends objects numbered from first, an xref section and a trailer to before; when
        /// before already ends in a startxref, the trailer points back to it with /Prev.
        /// </summary>
        public static string Section(string before, int first, string[] objects, string trailerExtra)
        {
            int startxref = before.LastIndexOf("startxref\n");
            if (startxref >= 0)
                trailerExtra += " /Prev " + before.Substring(startxref + 10).Split('\n')[0];
            StringBuilder sb = new StringBuilder(before);
            List<int> offsets = new List<int>();
            foreach (string o in objects)
            {
                offsets.Add(sb.Length);
                sb.Append(first + offsets.Count - 1).Append(" 0 obj\n").Append(o).Append("\nendobj\n");
            }
            int xref = sb.Length;
            sb.Append("xref\n0 1\n0000000000 65535 f \n").Append(first).Append(' ').Append(objects.Length).Append('\n');
            foreach (int offset in offsets)
                sb.Append(offset.ToString("D10")).Append(" 00000 n \n");
            sb.Append("trailer\n<< /Size ").Append(first + objects.Length).Append(" /Root 1 0 R").Append(trailerExtra)
                .Append(" >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return sb.ToString();
        }

        /// <summary>
        /// A stream object with its Length; dict holds the other entries.
        /// </summary>
        public static string Stream(string data, string dict)
        {
            return "<< /Length " + data.Length + dict + " >>\nstream\n" + data + "\nendstream";
        }

        /// <summary>
        /// A FlateDecode stream object holding the zlib form of data.
        /// </summary>
        public static string FlateStream(string data)
        {
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal))
                z.Write(Bytes(data), 0, data.Length);
            return Stream(Encoding.Latin1.GetString(packed.ToArray()), " /Filter /FlateDecode");
        }

        /// <summary>
        /// A catalog, a page tree and one page (object 3) with the given entries.
        /// </summary>
        public static string[] OnePage(string pageEntries)
        {
            return new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R" + pageEntries + " >>",
            };
        }

        public static byte[] Bytes(string s)
        {
            return Encoding.Latin1.GetBytes(s);
        }
    }
}
