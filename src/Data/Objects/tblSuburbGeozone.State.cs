using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class tblSuburbGeozone
    {
        #region Fields...
        /// <summary>
        /// Backs State, up to 50 characters. Longer values do not fit the declared column.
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
        [Size(50)]
        public string State
        {
            get { return fState; }
            set { SetPropertyValue(nameof(State), ref fState, value); }
        }
		
        #endregion

    }
}
