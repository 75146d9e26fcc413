using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace Expand.Data
{
    /// <summary>
    /// Builds the data layer over a data store.
    /// </summary>
    public static class DatalayerHelper
    {
        /// <summary>
        /// A thread-safe data layer on the store, using the dictionary's class infos.
        /// </summary>
        public static ThreadSafeDataLayer GetDataLayer(IDataStore store, ExpandDictionary dictionary)
        {
            return new ThreadSafeDataLayer(dictionary, store);
        }
    }
}
