/*
 * Settable Client entity, with the same name and type as the read-only one in IClientLinkObject.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IClientObject
    {
        Entity Client { get; set; }
    }
}
