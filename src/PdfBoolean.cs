/*
 * Wraps one bool; ToString gives .NET's "True" or "False", and the parameterless constructor gives
 * false.
 */
namespace Pdf
{
	public class PdfBoolean : PdfObject
	{
		private bool value;

		public PdfBoolean(bool value) { this.value = value; }

		public PdfBoolean() : this(false) { }

		public override string ToString() { return value.ToString(); }
	}
}
