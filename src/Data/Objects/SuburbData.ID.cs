using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class SuburbData
    {
        #region Fields...
        private int fID;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[SuburbID] (Primary Key)
        // Property with just a getter and setter to invoke the SetProperyValue method
        [Key(true)]		
		
        // ID
        [Persistent("SuburbID")]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }
		

        #endregion

    }
}
