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
        /// Backs State, up to 10 characters. Longer values do not fit the declared column, so check
        /// the length before saving.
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
        [Size(10)]
        public String State
        {
            get { return fState; }
            set { SetPropertyValue(nameof(State), ref fState, value); }
        }
		

        #endregion

    }
}
