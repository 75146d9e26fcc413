/*
 * Supplies criteria handles for ElteraGeozone's persistent properties. Fields builds one
 * unprefixed instance on first read and reuses it. SuburbData's field set builds prefixed
 * instances through its Geozone reference to reach these properties.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
using System.Drawing;
namespace Expand.Data.Objects {
    public partial class ElteraGeozone {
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
            #region Constructors...
            public FieldsClass()
            {
            }

            /// <summary>
            /// Called with a path prefix, for example Geozone from SuburbData, so every handle
            /// below is built under that prefix.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            #endregion

            #region Properties...
            /// <summary>
            /// Inside this class, nameof resolves to this FieldsClass's own handle property. Its
            /// name matches the persistent property only because both are spelled alike, so
            /// renaming either one alone breaks the path.
            /// </summary>
            public OperandProperty ID 						// int
            {
                get { return new OperandProperty(GetNestedName(nameof(ID))); }
            }

            public OperandProperty Display 						// string
            {
                get { return new OperandProperty(GetNestedName(nameof(Display))); }
            }

            public OperandProperty Division 						// string
            {
                get { return new OperandProperty(GetNestedName(nameof(Division))); }
            }

            public OperandProperty Region 						// string
            {
                get { return new OperandProperty(GetNestedName(nameof(Region))); }
            }

            public OperandProperty Locality 						// string
            {
                get { return new OperandProperty(GetNestedName(nameof(Locality))); }
            }

            public OperandProperty Inactive 						// bool
            {
                get { return new OperandProperty(GetNestedName(nameof(Inactive))); }
            }
            #endregion
        }

    }
}
