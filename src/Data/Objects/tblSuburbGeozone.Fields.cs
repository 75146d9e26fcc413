/*
 * Supplies criteria handles for tblSuburbGeozone's properties. Fields creates one unprefixed
 * instance on first read and reuses it, and the string constructor lets another class root these
 * handles under its own reference name.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
namespace Expand.Data.Objects {
    public partial class tblSuburbGeozone {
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

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            #endregion

            #region Properties...
            public OperandProperty Branch 						// string
            {
                // The names are written as string literals rather than constants or nameof, so
                // each literal must be edited by hand if its property is renamed.
                get { return new OperandProperty(GetNestedName("Branch")); }
            }

            public OperandProperty Division 						// string
            {
                get { return new OperandProperty(GetNestedName("Division")); }
            }

            public OperandProperty ID 						// int
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            public OperandProperty State 						// string
            {
                get { return new OperandProperty(GetNestedName("State")); }
            }
            #endregion
        }
    }
}
