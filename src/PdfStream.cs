/*
 * Pairs a stream dictionary with its raw bytes and decodes Flate-compressed data.
 */
using Pdf.Filters;

namespace Pdf
{
	public class PdfStream : PdfDictionary
	{
		private byte[] rawData;

		public PdfStream() { }

		public PdfStream(PdfDictionary dict) { CopyFrom(dict); }

		public PdfStream(PdfDictionary dict, byte[] data) : this(dict) { rawData = data; }



		public byte[] RawData { get { return rawData; } set { rawData = value; } }

		/// <summary>
		/// Any /Filter or /FFilter marks the data compressed, but only a /Filter equal to the name
		/// FlateDecode is decoded; a filter array or any other filter returns null.
		/// </summary>
		public byte[] Decode() {
			if (IsCompressed) {
				if (ContainsAndEqualsWith(PdfName.Filter, PdfName.FlateDecode)) {
					FlateDecodeFilter filter = new FlateDecodeFilter(rawData);
					return filter.Decode();
				}
				return null;
			}
			return rawData;
		}

		public bool IsCompressed { get { return ContainsKey(PdfName.Filter) || ContainsKey(PdfName.FFilter); } }

		public bool IsExternal { get { return ContainsKey(PdfName.F); } }
	}
}
