/*
 * Keeps a PDF string as a list of byte values and turns it into text: the static helpers pair hex
 * digits into bytes or map bytes to characters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Pdf
{
	public class PdfString : PdfObject
	{
		private List<int> raw;
		private bool isHex;

		/// <summary>
		/// Skips whitespace and reads the remaining characters as pairs of hex digits, so "4 1"
		/// gives the character 0x41; an unpaired last digit is dropped, and a non-hex digit makes
		/// int.Parse throw FormatException.
		/// </summary>
		internal static string HexDecodeStr(List<int> raw) {
			string res = "";
			int idx = 0;
			char first = '\0', second = '\0';
			foreach (var chr in raw) {
				var b = (byte)chr;
				if (!PdfLex.IsWhiteSpace(b)) {
					if (idx % 2 == 0) { first = (char)b; }
					else {
						second = (char)b;
						string combined = first.ToString();
						combined += second.ToString();
						char newSym = (char)int.Parse(combined, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
						res += newSym;
					}
					++idx;
				}
			}
			return res;
		}

		/// <summary>
		/// Pairs digits the same way as HexDecodeStr, but returns each decoded byte as an int.
		/// </summary>
		internal static int[] HexDecode(List<int> raw) {
			List<int> res = new List<int>();
			int idx = 0;
			char first = '\0', second = '\0';
			foreach (var chr in raw) {
				var b = (byte)chr;
				if (!PdfLex.IsWhiteSpace(b)) {
					if (idx % 2 == 0) { first = (char)b; }
					else {
						second = (char)b;
						string combined = first.ToString();
						combined += second.ToString();
						char newSym = (char)int.Parse(combined, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
						res.Add(newSym);
					}
					++idx;
				}
			}
			return res.ToArray();
		}

		/// <summary>
		/// Each int is cut to its low byte, and each byte gives the char of that value; bytes that
		/// start with the byte order mark FE FF are read as UTF-16BE.
		/// </summary>
		internal static string UtfDecode(List<int> raw) {
			var data = new byte[raw.Count];
			for (int i = 0; i < raw.Count; i++) { data[i] = (byte)raw[i]; }
			if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF) { return Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2); }
			return Encoding.Latin1.GetString(data);
		}

		/// <summary>
		/// Copies rawBytes into its own list, and RawBytes returns a new array on each call, so
		/// changes to either array leave the stored bytes as they are.
		/// </summary>
		internal PdfString(int[] rawBytes, bool hex) {
			raw = new List<int>(rawBytes);
			isHex = hex;
		}

		public int[] RawBytes { get { return raw.ToArray(); } }

		public string GetDecoded() { return UtfDecode(raw); }
	}
}
