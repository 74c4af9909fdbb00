/*
 * Holds an ordered PDF array by forwarding every IList member to a private List, so insertion
 * order is kept and duplicates and null entries are allowed.
 */
using System.Collections;
using System.Collections.Generic;

namespace Pdf
{
	public class PdfArray : PdfObject, IList<PdfObject>
	{
		/// <summary>
		/// List checks the indexes given to the indexer, Insert and RemoveAt, and throws
		/// ArgumentOutOfRangeException when one is out of range.
		/// </summary>
		private List<PdfObject> items = new List<PdfObject>();

		public int IndexOf(PdfObject item) { return items.IndexOf(item); }

		public void Insert(int index, PdfObject item) { items.Insert(index, item); }

		public void RemoveAt(int index) { items.RemoveAt(index); }

		public PdfObject this[int index] { get { return items[index]; } set { items[index] = value; } }

		public void Add(PdfObject item) { items.Add(item); }

		public void Clear() { items.Clear(); }

		public bool Contains(PdfObject item) { return items.Contains(item); }

		public void CopyTo(PdfObject[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }

		public int Count { get { return items.Count; } }

		public bool IsReadOnly { get { return false; } }

		public bool Remove(PdfObject item) { return items.Remove(item); }

		public IEnumerator<PdfObject> GetEnumerator() { return items.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}
}
