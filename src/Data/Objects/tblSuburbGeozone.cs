using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    public partial class tblSuburbGeozone : BaseObject
    {
    }
}
