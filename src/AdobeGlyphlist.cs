/*
 * Loads a glyph-name-to-code-point table once from an embedded resource and answers lookups by
 * name. The static constructor parses every line before NameToUnicode is first used, and that
 * method only reads the resulting dictionary.
 */
using System;
using System.Collections.Generic;

namespace Pdf
{
    public static class AdobeGlyphlist
    {
        private static Dictionary<string, int> glyphlist;

        static AdobeGlyphlist()
        {
            glyphlist = new Dictionary<string, int>();
            using(System.IO.StringReader rdr = new System.IO.StringReader(Properties.Resources.glyphlist))
            {
                string currLine = "";
                while ((currLine = rdr.ReadLine()) != null)
                {
                    if(!currLine.StartsWith("#"))
                    {
                        // Lines starting with "#" are skipped. Any other line must split on ';'
                        // into exactly two non-empty fields, so a blank line also reaches the
                        // throw below and fails type initialization.
                        string[] nameUnicode = currLine.Split( new char[] {';' }, StringSplitOptions.RemoveEmptyEntries);
                        if(nameUnicode.Length == 2)
                        {
                            try
                            {
                                string[] usedUnicode = nameUnicode[1].Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                                // Only the first hex value of the second field is kept, so "A;0041
                                // 0301" maps A to 0x41 = 65. A repeated name overwrites the
                                // earlier value, and an unparsable value is dropped by the empty
                                // catch.
                                glyphlist[nameUnicode[0]] = int.Parse(usedUnicode[0], System.Globalization.NumberStyles.AllowHexSpecifier, 
                                    System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            }catch { }
                        }
                        else
                            throw new InvalidOperationException("Invalid glyphlist");
                    }
                }
            }
        }

        public static int NameToUnicode(string name)
        {
            if (glyphlist.ContainsKey(name))
                return glyphlist[name];
            // -1 marks an unknown name, and CharSetEncodingEntry checks for it before storing a
            // code point; a null name makes ContainsKey throw.
            return -1;
        }
    }
}
