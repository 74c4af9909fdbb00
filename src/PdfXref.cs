/*
 * Models cross-reference data. PdfXrefEntry stores one entry's byte offset, generation and free
 * flag. PdfXref keeps lists of entries and indirect objects for a reader and exposes them as the
 * live lists.
 */
using System;
using System.Collections.Generic;

namespace Pdf
{
    public class PdfXrefEntry
    {
        private long offset, generation;
        private bool free;
        public PdfXrefEntry(long offset, long generation, bool free)
        {
            this.offset = offset;
            this.generation = generation;
            this.free = free;
        }
        /// <summary>
        /// Entries built with this constructor are in use, not free.
        /// </summary>
        public PdfXrefEntry(long offset, long generation) : this(offset, generation, false)
        {
        }

        public long Offset
        {
            get
            {
                return offset;
            }
        }
        public long Generation
        {
            get
            {
                return generation;
            }
        }
        public bool IsFree
        {
            get
            {
                return free;
            }
        }

        public override string ToString()
        {
            // Formats a classic cross-reference line: the offset padded to 10 digits, the
            // generation padded to 5, then 'f' or 'n'. For example, offset 17 with generation 0 in
            // use gives "0000000017 00000 n".
            return String.Format("{0:D10} {1:D5} {2}", offset, generation, free ? 'f' : 'n');
        }
    }
    public class PdfXref
    {
        private PdfReader reader;
        private List<PdfXrefEntry> entries = new List<PdfXrefEntry>();
        private List<PdfIndirectObject> indirectObjects = new List<PdfIndirectObject>();
        internal PdfXref(PdfReader reader)
        {
            this.reader = reader;
        }

        internal void SolveIndirectObjects()
        {
        }

        /// <summary>
        /// Returns the internal list itself, so callers add and remove entries directly.
        /// </summary>
        public IList<PdfXrefEntry> Entries
        {
            get
            {
                return this.entries;
            }
        }

        public IList<PdfIndirectObject> IndirectObjects
        {
            get
            {
                return indirectObjects;
            }
        }
    }
}
