using System.ComponentModel;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;

using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblElteraGeozone")]
    [DefaultProperty(nameof(Display))]
    [ActiveFlagField(nameof(Inactive))]
    public partial class ElteraGeozone : BaseObject
    {
    }
}
