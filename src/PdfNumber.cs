/*
 * Stores one PDF number as a double, plus a flag that records whether it was built as an integer
 * or as a floating-point value.
 */
namespace Pdf
{
	public class PdfNumber : PdfObject
	{
		private double nr;
		private bool isDouble;

		public PdfNumber(double d) {
			nr = d;
			isDouble = true;
		}

		public PdfNumber(double d, bool isDouble) : this(d) { this.isDouble = isDouble; }

		/// <summary>
		/// An int built this way reports IsInteger true.
		/// </summary>
		public PdfNumber(int d) : this((double)d, false) { }

		public double DoubleValue { get { return nr; } set { nr = value; } }

		/// <summary>
		/// Reading truncates toward zero, so 2.9 gives 2 and -2.9 gives -2; setting a value leaves
		/// the integer flag as it was.
		/// </summary>
		public int IntegerValue { get { return (int)nr; } set { nr = value; } }

		public bool IsInteger { get { return !isDouble; } }

		public bool IsDouble { get { return isDouble; } }

		public bool IsPositiveInteger { get { return IsInteger && IntegerValue > 0; } }

		public bool IsPositiveIntegerOrZero { get { return IsInteger && IntegerValue >= 0; } }

		public override string ToString() {
			if (isDouble) {
				return string.Format("{0} (floating point)", nr);
			}
			return string.Format("{0} (integer)", (int)nr);
		}

		public override int GetHashCode() { return nr.GetHashCode(); }

		/// <summary>
		/// Only the value is compared, so the integer 2 equals the floating-point 2.0.
		/// </summary>
		public override bool Equals(object obj) { return obj != null && obj is PdfNumber && ((obj as PdfNumber).nr == nr); }
	}
}
