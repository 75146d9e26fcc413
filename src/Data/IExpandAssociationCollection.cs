/*
 * Describes an association collection by a related BaseObject and the XPMemberInfo metadata of the
 * related property.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IExpandAssociationCollection
    {
        BaseObject RelatedObject { get; }
        XPMemberInfo RelatedProperty { get; }
    }
}
