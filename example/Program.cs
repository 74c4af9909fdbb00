using System;
using Pdf;

namespace Pdf.Example
{
    /// <summary>
    /// Prints the version, the encryption and each page's text of the PDF file named by the first
    /// argument; a second argument names the DecodeOptions value (Default otherwise).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Example <file.pdf> [DecodeOptions]");
                return 1;
            }
            DecodeOptions options = args.Length > 1
                ? (DecodeOptions)Enum.Parse(typeof(DecodeOptions), args[1])
                : DecodeOptions.Default;

            using (PdfReader reader = new PdfReader(args[0]))
            {
                Console.WriteLine("Version: {0}", reader.Version);
                Console.WriteLine("Encrypted: {0}", reader.Trailer.IsEncrypted);
                // The library does not decrypt, so an encrypted file's text cannot be read.
                if (reader.Trailer.IsEncrypted)
                    return 0;
                PdfPage[] pages = reader.GetPages();
                for (int i = 0; i < pages.Length; i++)
                {
                    Console.WriteLine("--- page {0} ---", i + 1);
                    Console.WriteLine(pages[i].Contents.ExtractText(options).RawText);
                }
            }
            return 0;
        }
    }
}
