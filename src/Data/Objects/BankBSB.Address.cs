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
        /// Backs Address, with a column size of 200. Longer addresses do not fit the declared
        /// column, so check the length before saving.
        /// </summary>
        private string fAddress;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Address]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Address
        [Size(200)]
        public String Address
        {
            get { return fAddress; }
            set { SetPropertyValue(nameof(Address), ref fAddress, value); }
        }
		

        #endregion

    }
}
