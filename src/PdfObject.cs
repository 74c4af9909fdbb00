/*
 * Base of all PDF values; kind checks compare the exact runtime type, so a PdfStream, though
 * derived from PdfDictionary, reports IsDictionary false. PdfToken overrides them to look through
 * to its wrapped object.
 */
namespace Pdf
{
	public class PdfObject
	{
		public virtual bool IsIndirectReference { get { return GetType() == typeof(PdfIndirectReference); } }

		public virtual bool IsNumber { get { return GetType() == typeof(PdfNumber); } }

		public virtual bool IsDictionary { get { return GetType() == typeof(PdfDictionary); } }

		public virtual bool IsArray { get { return GetType() == typeof(PdfArray); } }

		public virtual bool IsName { get { return GetType() == typeof(PdfName); } }

		public virtual bool IsStream() { return GetType() == typeof(PdfStream); }

		public virtual bool IsString { get { return GetType() == typeof(PdfString); } }

		public virtual bool IsToken { get { return GetType() == typeof(PdfToken); } }
	}
}
