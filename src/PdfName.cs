/*
 * Represents a PDF name whose text is stored with exactly one leading slash. Its equality and hash
 * both come from that text, so separate instances work as the same PdfDictionary key. Static
 * fields supply shared instances for names the other classes look up, such as Type, Filter and
 * FlateDecode.
 */
using System;

namespace Pdf
{
	public class PdfName : PdfObject
	{
		private string name = "";

		/// <summary>
		/// Null or empty input throws; leading slashes are trimmed before one is put back, so
		/// "Type" and "//Type" both become "/Type", and "/" stays "/".
		/// </summary>
		public PdfName(string name) {
			if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
			this.name = '/' + name.TrimStart('/');
		}

		public override string ToString() { return name; }

		/// <summary>
		/// Compares only the stored text, so two names built separately from the same text are
		/// equal.
		/// </summary>
		public override bool Equals(object obj) { return obj != null && obj is PdfName && (obj as PdfName).name == name; }

		public override int GetHashCode() { return name.GetHashCode(); }

		public static PdfName Type = new PdfName("Type");
		public static PdfName Kids = new PdfName("Kids");
		public static PdfName Page = new PdfName("Page");
		public static PdfName Pages = new PdfName("Pages");
		public static PdfName Count = new PdfName("Count");
		public static PdfName Info = new PdfName("Info");
		public static PdfName Root = new PdfName("Root");
		public static PdfName Size = new PdfName("Size");
		public static PdfName Prev = new PdfName("Prev");
		public static PdfName Length = new PdfName("Length");
		public static PdfName Filter = new PdfName("Filter");
		public static PdfName FFilter = new PdfName("FFilter");
		public static PdfName FlateDecode = new PdfName("FlateDecode");
		public static PdfName F = new PdfName("F");
		public static PdfName Subtype = new PdfName("Subtype");
		public static PdfName S = new PdfName("S");
		public static PdfName Contents = new PdfName("Contents");
		public static PdfName Resources = new PdfName("Resources");
		public static PdfName Font = new PdfName("Font");
		public static PdfName ToUnicode = new PdfName("ToUnicode");
		public static PdfName Encoding = new PdfName("Encoding");
		public static PdfName MacRomanEncoding = new PdfName("MacRomanEncoding");
		public static PdfName MacExpertEncoding = new PdfName("MacExpertEncoding");
		public static PdfName WinAnsiEncoding = new PdfName("WinAnsiEncoding");
		public static PdfName Differences = new PdfName("Differences");
		public static PdfName IdentityH = new PdfName("Identity-H");
		public static PdfName IdentityV = new PdfName("Identity-V");
		public static PdfName Encrypt = new PdfName("Encrypt");
		public static PdfName Standard = new PdfName("Standard");
		public static PdfName V = new PdfName("V");
	}
}
