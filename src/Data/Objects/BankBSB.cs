using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    [Persistent("tblBankBSB")]
    [AuditExcludeClass]
    public partial class BankBSB : BaseObjectWithID {
    }
}
