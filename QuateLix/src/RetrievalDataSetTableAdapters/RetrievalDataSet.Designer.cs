namespace QuateLix.RetrievalDataSetTableAdapters
{
    public class RetrievalDataSet
    {
        public RetrievalDataSet()
        {
        }
    }
}
