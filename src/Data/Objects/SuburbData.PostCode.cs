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
        /// Backs PostCode, up to 10 characters. The index is not unique, so many suburbs may share
        /// one postcode.
        /// </summary>
        private string fPostCode;
        #endregion

        #region Constructors...
        #endregion

        #region Methods...
        #endregion

        #region Properties...

        // Table.Column[PostCode] (Indexed)
        // Property with just a getter and setter to invoke the SetProperyValue method
        
        // PostCode
        [Indexed]
        [Size(10)]
        public String PostCode
        {
            get { return fPostCode; }
            set { SetPropertyValue(nameof(PostCode), ref fPostCode, value); }
        }
		

        #endregion

    }
}
