namespace Pdf.Properties
{
    using System.IO;

    /// <summary>
    /// The text files embedded in the assembly (see Pdf.csproj).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The Adobe Glyph List, one name;XXXX line a glyph.
        /// </summary>
        internal static string glyphlist { get { return Read("glyphlist"); } }

        /// <summary>
        /// The Latin character set: CHAR NAME STD MAC WIN PDF, codes in octal.
        /// </summary>
        internal static string encoding_latin { get { return Read("encoding_latin"); } }

        private static string Read(string name)
        {
            using (StreamReader rdr = new StreamReader(typeof(Resources).Assembly.GetManifestResourceStream(name)))
            {
                return rdr.ReadToEnd();
            }
        }
    }
}
