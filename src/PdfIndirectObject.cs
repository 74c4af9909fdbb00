/*
 * Holds an indirect object's number, generation, parsed value and file offset. Equality compares
 * number and generation, but the hash uses the number alone, so two objects that differ only in
 * generation share a hash yet are unequal. Direct can be set later from inside the library.
 */
namespace Pdf
{
    public class PdfIndirectObject : PdfObject 
    {
        private int nr, gen;
        private PdfObject inner;
        /// <summary>
        /// Stays 0 when the two-argument constructor is used.
        /// </summary>
        private long offset;

        public PdfIndirectObject(int nr, int gen)
        {
            this.nr = nr;
            this.gen = gen;
        }

        public PdfIndirectObject(int nr, int gen, PdfObject inner, long offset) : this(nr, gen)
        {
            this.inner = inner;
            this.offset = offset;
        }

        public int Number { get { return nr; } }
        public int Generation { get { return gen; } }

        public long Offset { get { return offset; } }

        public PdfObject Direct { 
            get { return inner; } 
            internal set { inner = value; }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} obj", nr, gen);
        }

        public override int GetHashCode()
        {
            return nr.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj != null &&
                obj is PdfIndirectObject &&
                (obj as PdfIndirectObject).gen == this.gen &&
                (obj as PdfIndirectObject).nr == this.nr;
        }
    }
}
