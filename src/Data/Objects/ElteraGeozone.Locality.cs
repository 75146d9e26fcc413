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
        /// Backs Locality. It has no Size attribute, so XPO's default string length applies to the
        /// column.
        /// </summary>
        private string _locality;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Locality]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Locality
        
        public String Locality
        {
            get { return _locality; }
            set { SetPropertyValue(nameof(Locality), ref _locality, value); }
        }
		

        #endregion

    }
}
