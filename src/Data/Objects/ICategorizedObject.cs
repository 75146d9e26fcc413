/*
 * Exposes a category typed only as BaseObject, so any persistent type can fill it.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    public interface ICategorizedObject
    {
        BaseObject Category { get; }
    }
}
