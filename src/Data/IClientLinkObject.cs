/*
 * Read-only Client; a single public get-set Client property satisfies both this interface and
 * IClientObject.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IClientLinkObject
    {
        Entity Client { get; }
    }
}
