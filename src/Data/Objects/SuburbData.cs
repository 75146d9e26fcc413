using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblSuburb")]
    [AuditExcludeClass]
    public partial class SuburbData : BaseObject
    {
        #region Event...
        #endregion
    }
}
