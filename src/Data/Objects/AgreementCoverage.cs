/*
 * Persists agreement coverage entries in table tblAgreementCoverage as XPO objects, treating
 * Inactive as the active-flag field. Title is the lookup display and ToString value and is stored
 * in column Name, while Description is shown as a second lookup column. Values are written through
 * SetPropertyValue for change tracking, and the lazily built Fields instance supplies
 * OperandProperty paths for criteria.
 */
#region

using Expand.Attributes.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblAgreementCoverage"), ActiveFlagField("Inactive")]
    public class AgreementCoverage : BaseObject {
        public AgreementCoverage(UnitOfWork session) : base(session) { }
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
        /// Lookup lists show Description second (Order 2) at width 250, after Title at Order 1 and
        /// width 100.
        /// </summary>
        [LookupColumn("Description", Order = 2, Width = 250), SizeAttribute(255)]
        public string Description {
            get {
                return fDescription;
            }
            set {
                SetPropertyValue<string>("Description", ref fDescription, value);
            }
        }

        /// <summary>
        /// KeyAttribute(true) leaves the ID to XPO's key generation.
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
        /// Stored in column Name. Title is listed first in lookups and carries the LookupDisplay
        /// marker, matching what ToString returns.
        /// </summary>
        [LookupDisplay, LookupColumn("Title", Order = 1, Width = 100), SizeAttribute(50), PersistentAttribute("Name")]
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

        public override string ToString() {
            return Title;
        }

        public override AttachmentType GetAttachmentType() {
            return AttachmentType.NotSupported;
        }

        #region Fields
        private static FieldsClass _fields;
        /// <summary>
        /// One FieldsClass is created on first use and shared afterwards.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
        /// <summary>
        /// Operands are built from literal names, so those names must match the property names
        /// above for criteria to resolve.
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
