/*
 * Creates BankBSB rows inside a UnitOfWork and formats them as text. ToString joins BSB and Branch
 * with " - ", so BSB X1 with a null Branch prints "X1 - ".
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    public partial class BankBSB {

        #region Constructors...
        public BankBSB(UnitOfWork session)
            : base(session)
        {
        }
        #endregion

        #region Event...
        #endregion

        #region Properties...
        #endregion

        #region Overrides...
        public override string ToString()
        {
            return BSB + " - " + Branch;
        }
        #endregion
    }
}
