/*
 * Persists agreement status entries in table tblAgreementStatus as XPO objects, with Inactive
 * serving as the active-flag field. Each property writes through SetPropertyValue for change
 * tracking. Title is stored in column Name and returned by ToString. Fields lazily provides one
 * shared FieldsClass for building criteria paths.
 */
#region

using Expand.Attributes.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblAgreementStatus"), ActiveFlagField("Inactive")]
    public class AgreementStatus : BaseObject {
        public AgreementStatus(UnitOfWork session) : base(session) { }
        private bool _inactive;
        private string fDescription;
        private int fID;
        private string fTitle;

        /// <summary>
        /// Marks the status inactive. ActiveFlagField on the class names this property.
        /// </summary>
        public bool Inactive {
            get {
                return _inactive;
            }
            set {
                SetPropertyValue<bool>("Inactive", ref _inactive, value);
            }
        }

        [SizeAttribute(255)]
        public string Description {
            get {
                return fDescription;
            }
            set {
                SetPropertyValue<string>("Description", ref fDescription, value);
            }
        }

        /// <summary>
        /// KeyAttribute(true) hands ID generation to XPO.
        /// </summary>
        [KeyAttribute(true)]
        public int ID {
            get {
                return fID;
            }
            set {
                SetPropertyValue<int>("ID", ref fID, value);
            }
        }

        /// <summary>
        /// Holds at most 50 characters in column Name, narrower than Description's 255.
        /// </summary>
        [SizeAttribute(50), PersistentAttribute("Name")]
        public string Title {
            get {
                return fTitle;
            }
            set {
                SetPropertyValue<string>("Title", ref fTitle, value);
            }
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        /// <summary>
        /// Returns null for a status with no Title.
        /// </summary>
        public override string ToString() {
            return Title;
        }

        #region Fields
        private static FieldsClass _fields;
        /// <summary>
        /// Built once on first access, then reused.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
        /// <summary>
        /// Each getter builds a new OperandProperty from a literal name, nested under the parent
        /// path when the class was constructed with one.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass {
            public FieldsClass() {
            }

            public FieldsClass(string propertyName) : base(propertyName) {
            }

            public OperandProperty Inactive {
                get {
                    return new OperandProperty(GetNestedName("Inactive"));
                }
            }

            public OperandProperty Description {
                get {
                    return new OperandProperty(GetNestedName("Description"));
                }
            }

            public OperandProperty ID {
                get {
                    return new OperandProperty(GetNestedName("ID"));
                }
            }

            public OperandProperty Title {
                get {
                    return new OperandProperty(GetNestedName("Title"));
                }
            }
        }
        #endregion
    }
}
