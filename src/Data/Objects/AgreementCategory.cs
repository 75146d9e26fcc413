/*
 * Persists agreement categories as XPO objects in table tblAgreementType, with Inactive named as
 * the active-flag field through ActiveFlagField. Each mapped property stores its value through
 * SetPropertyValue, so changes reach XPO's change tracking. Title is stored in column Name, is
 * what ToString returns, and carries the lookup attributes. The static Fields accessor hands out
 * one shared FieldsClass, whose properties build OperandProperty paths for criteria over these and
 * further field names.
 */
namespace Expand.Data.Objects {
    using System;
    using System.ComponentModel;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using DevExpress.Data.Filtering;
    using Expand.Attributes.Data;

    [PersistentAttribute("tblAgreementType"), ActiveFlagField("Inactive")]
    public class AgreementCategory : BaseObject {
        public AgreementCategory(UnitOfWork session) : base(session) { }
        private static AgreementCategory.FieldsClass _fields;
        private bool _inactive;
        private bool _isCallPlan;
        private bool _isConnection;
        private bool _isFinance;
        private bool _isService;
        private string fDescription;
        private int fID;
        private string fPrefix;
        private string fTitle;
        private static AgreementCategory.FieldsClass fFields;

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
        /// Creates the FieldsClass on first access and returns that same instance afterwards. It is
        /// built with the parameterless constructor, so its paths start at this class rather than
        /// under another object's property.
        /// </summary>
        public static AgreementCategory.FieldsClass Fields {
            get {
                if ((AgreementCategory._fields == null)) {
                    AgreementCategory._fields = new AgreementCategory.FieldsClass();
                }
                return AgreementCategory._fields;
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

        public bool Inactive {
            get {
                return _inactive;
            }
            set {
                SetPropertyValue<bool>("Inactive", ref _inactive, value);
            }
        }

        /// <summary>
        /// The database column is named Name. The lookup attributes list this value under the
        /// heading "Payment Type", sorted ascending.
        /// </summary>
        [LookupColumn("Payment Type", DevExpress.Data.ColumnSortOrder.Ascending), LookupDisplay, SizeAttribute(50), PersistentAttribute("Name")]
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
        /// Returning NotSupported declares that this type takes no attachments.
        /// </summary>
        public override AttachmentType GetAttachmentType() {
            return AttachmentType.NotSupported;
        }

        /// <summary>
        /// Returns null when Title has not been set.
        /// </summary>
        public override string ToString() {
            return Title;
        }

        #region Nested type: FieldsClass
        /// <summary>
        /// Each property returns a new OperandProperty whose name comes from GetNestedName, so when
        /// the class is built with a property name, the path is nested under it. The constants let
        /// other code refer to the same names as strings.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass {
            public const string DescriptionFieldName = "Description";

            public const string PrefixFieldName = "Prefix";

            public const string TitleFieldName = "Title";

            public FieldsClass() {
            }

            public FieldsClass(string propertyName) : base(propertyName) {
            }

            public OperandProperty Description {
                get {
                    return new OperandProperty(GetNestedName(DescriptionFieldName));
                }
            }

            public OperandProperty ID {
                get {
                    return new OperandProperty(GetNestedName("ID"));
                }
            }

            public OperandProperty Inactive {
                get {
                    return new OperandProperty(GetNestedName("Inactive"));
                }
            }

            public OperandProperty IsCallPlan {
                get {
                    return new OperandProperty(GetNestedName("IsCallPlan"));
                }
            }

            public OperandProperty IsConnection {
                get {
                    return new OperandProperty(GetNestedName("IsConnection"));
                }
            }

            public OperandProperty IsFinance {
                get {
                    return new OperandProperty(GetNestedName("IsFinance"));
                }
            }

            public OperandProperty IsService {
                get {
                    return new OperandProperty(GetNestedName("IsService"));
                }
            }

            public OperandProperty Prefix {
                get {
                    return new OperandProperty(GetNestedName(PrefixFieldName));
                }
            }

            public OperandProperty Title {
                get {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }
        }
        #endregion
    }
}
