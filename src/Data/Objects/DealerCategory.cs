/*
 * Maps the table tblDealerCategory as an XPO object with a database-generated integer key, a
 * title, three flags and a many-to-many link to users. Each setter writes through SetPropertyValue
 * using a string property name. The title is the default property, is returned by ToString, and
 * carries lookup attributes. The static Fields instance and the nested FieldsClass give constant
 * names and criteria operands for these properties.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
using System.ComponentModel;
using DevExpress.Data;

namespace Expand.Data.Objects {
    /// <summary>
    /// DefaultProperty points designers and bound controls at Title; ActiveFlagField names the
    /// Inactive property.
    /// </summary>
    [DevExpress.Xpo.PersistentAttribute("tblDealerCategory"), DefaultProperty("Title")]
    [ActiveFlagField("Inactive")]
    public class DealerCategory : BaseObject {

        private bool fIsP2P;
        private bool fIsManagement;
        private bool fIsInternal;
        private int fID = 0;
        private string _title;
        private bool _inactive;

        /// <summary>
        /// Key(true) makes XPO generate the key value, so a new category keeps 0 until it is saved.
        /// </summary>
        [Key(true)]
        public int ID {
            get {
                return fID;
            }
            set {
                // The string literal must match the property name exactly, because
                // SetPropertyValue raises its change notification under this name.
                SetPropertyValue("ID", ref fID, value);
            }
        }

        /// <summary>
        /// LookupColumn and LookupDisplay are attributes of this project, applied to Title with an
        /// ascending sort order.
        /// </summary>
        [LookupColumn("Category", ColumnSortOrder.Ascending)]
        [LookupDisplay]
        public string Title {
            get { return _title; }
            set { SetPropertyValue("Title", ref _title, value); }
        }

        /// <summary>
        /// Many-to-many link to User; UseAssociationNameAsIntermediateTableName makes XPO name the
        /// link table tblUserAssociatedDealerCategory.
        /// </summary>
        [Association("tblUserAssociatedDealerCategory", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> Associates {
            // GetCollection returns the collection XPO manages for this association, which loads
            // the linked users from the link table.
            get { return GetCollection<User>("Associates"); }
        }
        public bool IsP2P {
            get {
                return  fIsP2P;
            }
            set {
                SetPropertyValue("IsP2P", ref fIsP2P, value);
            }
        }
        public bool IsManagement {
            get {
                return  fIsManagement;
            }
            set {
                SetPropertyValue("IsManagement", ref fIsManagement, value);
            }
        }
        public bool Inactive {
            get {
                return _inactive;
            }
            set {
                SetPropertyValue("Inactive", ref _inactive, value);
            }
        }

        /// <summary>
        /// Returns Title unchanged, so an unsaved category with no title shows as null.
        /// </summary>
        public override string  ToString() {
 	         return Title;
        }
        public DealerCategory(DevExpress.Xpo.UnitOfWork Session) : base(Session) {}
        /// <summary>
        /// Only calls the base, so new categories get no defaults here and every flag starts false.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        #region declarations
        static FieldsClass _fields;
        /// <summary>
        /// Shadows BaseObject.Fields and is created on first read, then reused.
        /// </summary>
        public new static FieldsClass Fields {
            get {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
        /// <summary>
        /// The constants are literals rather than nameof, so renaming a property needs a matching
        /// change here and in that property's setter.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass {
            public const string IDFieldName = "ID";
            public const string TitleFieldName = "Title";
            public const string AssociatesFieldName = "Associates";
            public const string IsP2PFieldName = "IsP2P";
            public const string IsManagementFieldName = "IsManagement";
            public const string InactiveFieldName = "Inactive";

            public FieldsClass() { }

            public FieldsClass(string propertyName) : base(propertyName) { }
            public OperandProperty ID {
                get {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }
            public OperandProperty Title {
                get {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }
            /// <summary>
            /// Associates is a collection, so its operand suits collection criteria such as
            /// aggregates rather than plain comparisons.
            /// </summary>
            public OperandProperty Associates {
                get {
                    return new OperandProperty(GetNestedName(AssociatesFieldName));
                }
            }
            public OperandProperty IsP2P {
                get {
                    return new OperandProperty(GetNestedName(IsP2PFieldName));
                }
            }
            public OperandProperty IsManagement {
                get {
                    return new OperandProperty(GetNestedName(IsManagementFieldName));
                }
            }
            /// <summary>
            /// Used with the Inactive constant when building criteria that filter out inactive
            /// categories.
            /// </summary>
            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(GetNestedName(InactiveFieldName));
                }
            }

        }
        #endregion
    }
}
