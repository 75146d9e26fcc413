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
        /// Backs BankName, with a column size of 150. Longer names do not fit the declared column,
        /// so trim or check them before saving.
        /// </summary>
        private string fBankName;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[BankName]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // BankName
        [Size(150)]
        public String BankName
        {
            get { return fBankName; }
            set { SetPropertyValue(nameof(BankName), ref fBankName, value); }
        }
		

        #endregion

    }
}
