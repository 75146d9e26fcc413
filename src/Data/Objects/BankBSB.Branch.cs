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
        /// Backs Branch, with a column size of 100. Longer values do not fit the declared column,
        /// so check the length before saving.
        /// </summary>
        private string fBranch;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Branch]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // Branch
        [Size(100)]
        public String Branch
        {
            get { return fBranch; }
            set { SetPropertyValue(nameof(Branch), ref fBranch, value); }
        }
		

        #endregion

    }
}
