using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class SuburbData
    {
        #region Fields...
        /// <summary>
        /// Backs Suburb, up to 50 characters. Longer names do not fit the declared column, so check
        /// the length before saving.
        /// </summary>
        private string fSuburb;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Suburb]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Suburb
        [Size(50)]
        public String Suburb
        {
            get { return fSuburb; }
            set { SetPropertyValue(nameof(Suburb), ref fSuburb, value); }
        }
		

        #endregion

    }
}
