/*
 * Stands for the PDF null object; ToString gives the keyword "null".
 */
namespace Pdf
{
	public class PdfNull : PdfObject
	{
		public PdfNull() { }

		public override string ToString() { return "null"; }
	}
}
