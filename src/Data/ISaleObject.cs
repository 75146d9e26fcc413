/*
 * Objects that carry a settable reference to a Sale.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface ISaleObject
    {
        Sale Sale { get; set; }
    }
}
