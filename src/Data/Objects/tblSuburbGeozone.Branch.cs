using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class tblSuburbGeozone
    {
        #region Fields...
        /// <summary>
        /// Backs Branch, up to 255 characters. Longer values do not fit the declared column.
        /// </summary>
        private string fBranch;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Branch]
        // Property with just a getter and setter to invoke the SetProperyValue method
        [Size(255)]
        public string Branch
        {
            get { return fBranch; }
            set { SetPropertyValue(nameof(Branch), ref fBranch, value); }
        }
		
        #endregion

    }
}
