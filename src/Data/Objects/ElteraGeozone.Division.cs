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
        /// Backs Division. It has no Size attribute, so XPO's default string length applies to the
        /// column.
        /// </summary>
        private string _division;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Division]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Division
        
        public String Division
        {
            get { return _division; }
            set { SetPropertyValue(nameof(Division), ref _division, value); }
        }
		

        #endregion

    }
}
