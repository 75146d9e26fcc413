using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class SuburbData
    {
        #region Fields...
        /// <summary>
        /// Stored in column Zone as a reference to a ElteraGeozone row. Null means no zone is
        /// assigned.
        /// </summary>
        private ElteraGeozone fGeozone;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Zone]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Geozone
        [Persistent("Zone")]
        public ElteraGeozone Geozone
        {
            get { return fGeozone; }
            set { SetPropertyValue(nameof(Geozone), ref fGeozone, value); }
        }
		

        #endregion

    }
}
