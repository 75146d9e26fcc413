/*
 * Objects that expose a read-only collection of ItemValue records as Data.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IDataObject
    {
        XPCollection<ItemValue> Data { get; }
    }
}
