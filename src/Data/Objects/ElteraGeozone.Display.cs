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
        /// Backs Display, the class's DefaultProperty. It has no Size attribute, so XPO's default
        /// string length applies.
        /// </summary>
        private string _display;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Display]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Display
        
        public String Display
        {
            get { return _display; }
            set { SetPropertyValue(nameof(Display), ref _display, value); }
        }
		

        #endregion

    }
}
