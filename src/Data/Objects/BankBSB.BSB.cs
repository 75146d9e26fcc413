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
        /// Backs BSB. It allows up to 15 characters, and the unique index makes the database reject
        /// a second row with the same BSB on save.
        /// </summary>
        private string fBSB;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[BSB] (Indexed)
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // BSB
        [Size(15)]
        [Indexed(Unique = true)]
        public String BSB
        {
            get { return fBSB; }
            set { SetPropertyValue(nameof(BSB), ref fBSB, value); }
        }
		

        #endregion

    }
}
