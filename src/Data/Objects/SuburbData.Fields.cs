/*
 * Supplies criteria handles for SuburbData. Fields builds one unprefixed instance on first read
 * and reuses it. The Geozone handle hands off to ElteraGeozone's field set, so a query can chain
 * from a suburb into its zone's properties.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
namespace Expand.Data.Objects {
    public partial class SuburbData {
        private static FieldsClass _fields;

        public static FieldsClass Fields
        {
            get
            {
                if (ReferenceEquals(_fields, null))
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        public class FieldsClass : BaseObject.FieldsClass {
            #region Constants...
            /// <summary>
            /// Constants name properties, not columns, and must match the property declarations in
            /// the other SuburbData parts.
            /// </summary>
            public const string GeozoneFieldName = "Geozone";
            public const string IDFieldName = "ID";
            public const string PostCodeFieldName = "PostCode";
            public const string StateFieldName = "State";
            public const string SuburbFieldName = "Suburb";
            #endregion

            #region Constructors...
            public FieldsClass()
            {
            }

            /// <summary>
            /// The name passed here becomes the prefix when SuburbData is reached through another
            /// class's reference.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            #endregion

            #region Properties...
            /// <summary>
            /// Returns the ElteraGeozone field set rooted at Geozone, so criteria can filter
            /// suburbs by zone properties.
            /// </summary>
            public ElteraGeozone.FieldsClass Geozone //ElteraGeozone
            {
                // For example, Fields.Geozone.Inactive yields a handle whose path is Geozone then
                // Inactive, letting a query filter suburbs by their zone's flag.
                get { return new ElteraGeozone.FieldsClass(GetNestedName(GeozoneFieldName)); }
            }

            public OperandProperty ID 						// int
            {
                // IDFieldName names the property ID, not the SuburbID column it maps to; criteria
                // use the property name.
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }

            public OperandProperty PostCode 						// string
            {
                get { return new OperandProperty(GetNestedName(PostCodeFieldName)); }
            }

            public OperandProperty State 						// string
            {
                get { return new OperandProperty(GetNestedName(StateFieldName)); }
            }

            public OperandProperty Suburb 						// string
            {
                get { return new OperandProperty(GetNestedName(SuburbFieldName)); }
            }
            #endregion
        }

    }
}
