using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class BankBSB
    {
        #region Fields...
        /// <summary>
        /// Backs PostCode, with a column size of 5. Longer values do not fit the declared column,
        /// so check the length before saving.
        /// </summary>
        private string fPostCode;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[PostCode]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // PostCode
        [Size(5)]
        public String PostCode
        {
            get { return fPostCode; }
            set { SetPropertyValue(nameof(PostCode), ref fPostCode, value); }
        }
		

        #endregion

    }
}
