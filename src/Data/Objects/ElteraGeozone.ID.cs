using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class ElteraGeozone
    {
        #region Fields...
        private int _iD;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[ID] (Primary Key)
        // Property with just a getter and setter to invoke the SetProperyValue method
        [Key(true)]		
		
        // ID
        
        public int ID
        {
            get { return _iD; }
            set { SetPropertyValue(nameof(ID), ref _iD, value); }
        }
		

        #endregion

    }
}
