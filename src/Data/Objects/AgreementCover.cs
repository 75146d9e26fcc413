/*
 * Persists agreement cover records as XPO objects in table tblAgreementCover, with Inactive as the
 * active-flag field named in ActiveFlagField. The properties write through SetPropertyValue so XPO
 * tracks each change. Title is both the text of ToString and the value stored in column Name.
 * Fields lazily creates one shared FieldsClass whose properties build OperandProperty paths by
 * literal name for criteria.
 */
#region

using Expand.Attributes.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblAgreementCover"), ActiveFlagField("Inactive")]
    public class AgreementCover : BaseObject {
        public AgreementCover(UnitOfWork session) : base(session) { }
        private bool _inactive;
        private string fDescription;
        private int fID;
        private string fTitle;

        public bool Inactive {
            get {
                return _inactive;
            }
            set {
                SetPropertyValue<bool>("Inactive", ref _inactive, value);
            }
        }

        /// <summary>
        /// Description is limited to 50 characters here, unlike the 255 used by AgreementCategory,
        /// AgreementCoverage and AgreementStatus.
        /// </summary>
        [SizeAttribute(50)]
        public string Description {
            get {
                return fDescription;
            }
            set {
                SetPropertyValue<string>("Description", ref fDescription, value);
            }
        }

        [KeyAttribute(true)]
        public int ID {
            get {
                return fID;
            }
            set {
                SetPropertyValue<int>("ID", ref fID, value);
            }
        }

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
        /// Yields null for a cover whose Title is unset.
        /// </summary>
        public override string ToString() {
            return Title;
        }

        public override AttachmentType GetAttachmentType() {
            return AttachmentType.NotSupported;
        }

        #region Fields
        private static FieldsClass _fields;
        /// <summary>
        /// Built on first access and reused for every later call.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
        /// <summary>
        /// Each getter returns a fresh OperandProperty. GetNestedName prefixes the name when the
        /// class is created under a parent property.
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
