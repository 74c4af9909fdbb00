/*
 * Maps PdfName keys to PdfObject values by forwarding IDictionary members to a private Dictionary,
 * and adds helpers for merging, adding numbers together and checking values. Keys match by name
 * text because PdfName overrides Equals and GetHashCode. Reading a missing key through the indexer
 * gives null, while Add still throws when the key is already present.
 */
using System.Collections;
using System.Collections.Generic;

namespace Pdf
{
	public class PdfDictionary : PdfObject, IDictionary<PdfName, PdfObject>
	{
		private Dictionary<PdfName, PdfObject> entries = new Dictionary<PdfName, PdfObject>();

		public void Add(PdfName key, PdfObject value) { entries.Add(key, value); }

		public bool ContainsKey(PdfName key) { return entries.ContainsKey(key); }

		/// <summary>
		/// Goes through PdfName, so "Type" and "/Type" both match the key /Type; null or empty text
		/// throws ArgumentNullException.
		/// </summary>
		public bool ContainsKey(string name) { return ContainsKey(new PdfName(name)); }

		public ICollection<PdfName> Keys { get { return entries.Keys; } }

		public bool Remove(PdfName key) { return entries.Remove(key); }

		public bool TryGetValue(PdfName key, out PdfObject value) { return entries.TryGetValue(key, out value); }

		public ICollection<PdfObject> Values { get { return entries.Values; } }

		/// <summary>
		/// A missing key reads as null.
		/// </summary>
		public PdfObject this[PdfName key] { get { PdfObject value; return entries.TryGetValue(key, out value) ? value : null; } set { entries[key] = value; } }

		public void Add(KeyValuePair<PdfName, PdfObject> item) { entries.Add(item.Key, item.Value); }

		public void Clear() { entries.Clear(); }

		public bool Contains(KeyValuePair<PdfName, PdfObject> item) { return entries.ContainsKey(item.Key) && item.Value == entries[item.Key]; }

		public void CopyTo(KeyValuePair<PdfName, PdfObject>[] array, int arrayIndex) {
			foreach (var key in Keys) {
				array[arrayIndex++] = new KeyValuePair<PdfName, PdfObject>(key, entries[key]);
			}
		}

		public int Count { get { return entries.Count; } }

		public bool IsReadOnly { get { return false; } }

		public bool Remove(KeyValuePair<PdfName, PdfObject> item) { return entries.Remove(item.Key); }

		public IEnumerator<KeyValuePair<PdfName, PdfObject>> GetEnumerator() { return entries.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return entries.GetEnumerator(); }

		/// <summary>
		/// Entries are copied by reference, and because Add is used, this throws ArgumentException
		/// if any key of other is already here.
		/// </summary>
		public void CopyFrom(PdfDictionary other) {
			foreach (var key in other.Keys) {
				Add(key, other[key]);
			}
		}

		/// <summary>
		/// Missing keys are added only when copyNewItems is set, and existing keys are replaced
		/// only when overwrite is set; with both false nothing changes.
		/// </summary>
		public void CopyFrom(PdfDictionary other,bool copyNewItems, bool overwrite) {
			foreach (var key in other.Keys) {
				if (!ContainsKey(key)) { if (copyNewItems) { Add(key, other[key]); } }
				else if (overwrite) {
					this[key] = other[key];
				}
			}
		}

		/// <summary>
		/// Adds obj when name is absent; otherwise, if both values are PdfNumber, adds into the
		/// stored number in place, so a stored 3 plus 4 leaves 7; in any other case the entry stays
		/// unchanged.
		/// </summary>
		public void AddTo(PdfName name, PdfObject obj) {
			if (!ContainsKey(name)) { 
				Add(name, obj); 
				return;
			}
			var exist = this[name] as PdfNumber;
			var add = obj as PdfNumber;
			if (add != null && exist != null) { exist.DoubleValue += add.DoubleValue; }
		}

		public bool ContainsAndEqualsWith(PdfName name,PdfObject obj) {
			PdfObject val = null;
			if (TryGetValue(name, out val) && val != null && val.Equals(obj)) { return true; }
			return false;
		}

		/// <summary>
		/// Labels the dictionary by its /Type value, else /S, else /Subtype, else an empty string.
		/// </summary>
		public override string ToString() {
			if (ContainsKey(PdfName.Type)) { return this[PdfName.Type].ToString(); }
			if (ContainsKey(PdfName.S)) { return this[PdfName.S].ToString(); }
			if (ContainsKey(PdfName.Subtype)) { return this[PdfName.Subtype].ToString(); }
			return "";
		}
	}
}
