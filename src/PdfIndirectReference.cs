/*
 * Holds the object number and generation of a reference, which ToString writes back as "12 0 R".
 * It defines no equality of its own.
 */
namespace Pdf
{
    public class PdfIndirectReference : PdfObject
    {
        private int nr, gen;

        public PdfIndirectReference(int nr, int gen)
        {
            this.nr = nr;
            this.gen = gen;
        }

        public override string ToString()
        {
            return string.Format("{0} {1} R", nr, gen);
        }

        public int Number { get { return nr; } }
        public int Generation { get { return gen; } }
    }
}
