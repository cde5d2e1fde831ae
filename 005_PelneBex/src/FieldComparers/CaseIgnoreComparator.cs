/*
 * Sorts search hits by a string field while ignoring letter case, for use wherever Lucene accepts
 * a custom comparer source. The source builds one comparer per sort, with numHits slots. For each
 * index segment the searcher calls SetNextReader to load that segment's term index. Copy then
 * fills slots with each document's field text, and Compare, CompareBottom and CompareTop rank
 * those values. All ranking goes through CompareValues, which lowercases both sides and compares
 * them ordinally.
 */
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace PelneBex.FieldComparers
{
    public class CaseIgnoreCompareSource : FieldComparerSource
    {
        public override FieldComparer NewComparer(string fieldname, int numHits, int sortPos, bool reversed)
        {
            return new CaseIgnoreCompare(fieldname, numHits);
        }
    }
    public class CaseIgnoreCompare : FieldComparer<string>
    {
        private string field;
        private string bottom;
        private string topValue;
        private SortedDocValues cache;
        private string[] values;
        public CaseIgnoreCompare(string field, int numHits)
        {
            this.field = field;
            values = new string[numHits];
        }

        public override string this[int slot] => values[slot];

        public override int Compare(int slot1, int slot2)
        {
            return CompareValues(values[slot1], values[slot2]);
        }

        public override int CompareBottom(int doc)
        {
            string aa = GetDocValue(doc);
            return CompareValues(bottom, aa);
        }

        public override int CompareTop(int doc)
        {
            string aa = GetDocValue(doc);
            return CompareValues(topValue, aa);
        }

        private string GetDocValue(int doc)
        {
            // An ordinal of -1 means the document has no term in this field. It becomes null,
            // which string.Compare ranks before any string.
            var ord = cache.GetOrd(doc);
            if (ord == -1)
            {
                return null;
            }
            Lucene.Net.Util.BytesRef b = new Lucene.Net.Util.BytesRef();
            cache.LookupOrd(ord, b);
            return b.Utf8ToString();
        }

        public override int CompareValues(string first, string second)
        {
            // Lowercasing makes "Banana" and "banana" equal and puts "apple" before "Banana".
            // ToLower follows the current culture, but the comparison itself is ordinal.
            return string.Compare(first?.ToLower(), second?.ToLower(), StringComparison.Ordinal);
        }

        public override void Copy(int slot, int doc)
        {
            values[slot] = GetDocValue(doc);
        }

        public override object GetValue(int slot)
        {
            return values[slot];
        }

        public override void SetBottom(int slot)
        {
            bottom = values[slot];
        }

        public override FieldComparer SetNextReader(Lucene.Net.Index.AtomicReaderContext context)
        {
            // Must run before any per-document call, because GetDocValue reads from this segment's
            // cache.
            cache = FieldCache.DEFAULT.GetTermsIndex(context.AtomicReader, field);
            return this;
        }

        public override void SetTopValue(string value)
        {
            topValue = value;
        }
    }
}
