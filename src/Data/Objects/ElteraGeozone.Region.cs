using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class ElteraGeozone
    {
        #region Fields...
        /// <summary>
        /// Backs Region. It has no Size attribute, so XPO's default string length applies to the
        /// column.
        /// </summary>
        private string _region;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Region]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Region
        
        public String Region
        {
            get { return _region; }
            set { SetPropertyValue(nameof(Region), ref _region, value); }
        }
		

        #endregion

    }
}
