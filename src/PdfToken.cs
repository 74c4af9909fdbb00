/*
 * Carries either a PdfObject or a bare string, and passes the kind checks on to the wrapped
 * object, so a token that holds a dictionary reports IsDictionary true.
 */
using System;

namespace Pdf
{
	public class PdfToken : PdfObject, IEquatable<PdfKeyword>
	{
		private readonly PdfObject obj;
		private readonly string token;

		public PdfToken(PdfObject obj) {
			this.obj = obj;
		}

		public PdfToken(string token) {
			this.token = token;
		}

		public PdfObject Obj { get { return obj; } }

		public string Token { get { return token; } }

		/// <summary>
		/// Prefers the wrapped object, then the string, then a fixed placeholder when both are
		/// null.
		/// </summary>
		public override string ToString() {
			if (obj != null) {
				return obj.ToString();
			}
			if (token != null) {
				return token;
			}
			return "UNKNOWN TOKEN";
		}

		/// <summary>
		/// True only when no object is held and the string is null or empty.
		/// </summary>
		public bool IsEmpty { get { return obj == null ? string.IsNullOrEmpty(token) : false; } }

		public override bool IsString { get { return obj != null && obj.IsString; } }

		public override bool IsName { get { return obj != null && obj.IsName; } }

		public override bool IsNumber { get { return obj != null && obj.IsNumber; } }

		public override bool IsToken { get { return !string.IsNullOrEmpty(token); } }

		public override bool IsArray { get { return obj != null && obj.IsArray; } }

		public override bool IsDictionary { get { return obj != null && obj.IsDictionary; } }

		public override bool IsIndirectReference { get { return obj != null && obj.IsIndirectReference; } }

		public bool Equals(PdfKeyword other) { return IsToken && other != null && other.Equals(Token); }
	}
}
