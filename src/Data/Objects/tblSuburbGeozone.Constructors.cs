/*
 * Constructs tblSuburbGeozone rows inside a UnitOfWork. The AfterConstruction override only calls
 * the base step, so new rows get no defaults beyond what the base class sets.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    public partial class tblSuburbGeozone {

        #region Constructors...
        public tblSuburbGeozone(UnitOfWork Session)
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
    }
}
