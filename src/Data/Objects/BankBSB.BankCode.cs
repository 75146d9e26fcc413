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
        /// Backs BankCode, with a column size of 5. Longer codes do not fit the declared column, so
        /// check input length before saving.
        /// </summary>
        private string fBankCode;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[BankCode]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // BankCode
        [Size(5)]
        public String BankCode
        {
            get { return fBankCode; }
            set { SetPropertyValue(nameof(BankCode), ref fBankCode, value); }
        }
		

        #endregion

    }
}
