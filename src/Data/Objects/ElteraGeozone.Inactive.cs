using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class ElteraGeozone
    {
        #region Fields...
        /// <summary>
        /// Backs Inactive, the field named by the class's ActiveFlagField attribute. It defaults to
        /// false for new rows.
        /// </summary>
        private bool _inactive;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Inactive]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Inactive
        
        public bool Inactive
        {
            get { return _inactive; }
            set { SetPropertyValue(nameof(Inactive), ref _inactive, value); }
        }
		

        #endregion

    }
}
