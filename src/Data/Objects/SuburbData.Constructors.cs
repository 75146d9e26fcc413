/*
 * Creates SuburbData rows inside a UnitOfWork and formats them as suburb, state and postcode
 * separated by single spaces. Null parts become empty, so Suburb A, a null State and PostCode 1234
 * print as "A  1234".
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    public partial class SuburbData {

        #region Constructors...
        public SuburbData(UnitOfWork Session)
            : base(Session)
        {
        }
        #endregion

        #region Event...
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion

        #region Properties...
        #endregion

        #region Overrides...
        public override string ToString()
        {
            return Suburb + " " + State + " " + PostCode;
        }
        #endregion
    }
}
