using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;


namespace Expand.Data.Objects
{
    public partial class tblSuburbGeozone
    {
        #region Fields...
        /// <summary>
        /// Backs Division, up to 50 characters. Longer values do not fit the declared column.
        /// </summary>
        private string fDivision;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[Division]
        // Property with just a getter and setter to invoke the SetProperyValue method
        [Size(50)]
        public string  Division
        {
            get { return fDivision; }
            set { SetPropertyValue(nameof(Division), ref fDivision, value); }
        }
		
        #endregion

    }
}
