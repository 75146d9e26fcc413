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
        /// Backs State, with a column size of 20. Longer values do not fit the declared column, so
        /// check the length before saving.
        /// </summary>
        private string fState;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[State]
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // State
        [Size(20)]
        public String State
        {
            get { return fState; }
            set { SetPropertyValue(nameof(State), ref fState, value); }
        }
		

        #endregion

    }
}
