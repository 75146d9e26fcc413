using System.Reflection;
using DevExpress.Xpo.Metadata;

namespace Expand.Data
{
    /// <summary>
    /// The XPO metadata dictionary of the data layer.
    /// </summary>
    public class ExpandDictionary : ReflectionDictionary
    {
        /// <summary>
        /// Collects the class infos of the persistent classes in T's assembly.
        /// </summary>
        public void AddClassInfos<T>()
        {
            CollectClassInfos(new Assembly[] { typeof(T).Assembly });
        }
    }
}
