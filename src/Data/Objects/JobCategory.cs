/*
 * Maps job categories to the tblJobCategory table as an XPO persistent object. Each category holds
 * a title, a billing type, a sort order, default and inactive flags, and a collection of role
 * visibility records. Every setter goes through SetPropertyValue with a name taken from the shared
 * Fields instance, so XPO records the change and marks the object modified. The nested FieldsClass
 * hands out OperandProperty objects for building criteria and sorts by property name. The static
 * helpers give the default and sort properties to callers that query categories without knowing
 * this class's members.
 */
using DevExpress.Xpo;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblJobCategory")]
    [ActiveFlagField(nameof(Inactive))]
    [DefaultField(nameof(IsDefault))]
    public class JobCategory : BaseObject
    {
        private int fBillType;
        private bool fIsDefault;
        private bool fInactive;
        private string fTitle;
        private int fID;
        private int fSortOrder;

        /// <summary>
        /// The collection comes from the session through the association, and XPO pairs this end
        /// with a matching association on the other class.
        /// </summary>
        [Association()]
        public XPCollection<UserRoleObjectAccess> UserRoleVisibility { get { return GetCollection<UserRoleObjectAccess>("UserRoleVisibility"); } }


        public int BillType
        {
            get { return fBillType; }
            set { SetPropertyValue<int>(Fields.BillType, ref fBillType, value); }
        }

        /// <summary>
        /// Returns the IsDefault operand so that generic code can filter for the default category,
        /// as in IsDefault = true, without hard-coding the property name.
        /// </summary>
        public static OperandProperty GetDefaultProperty()
        {
            return Fields.IsDefault;
        }

        public bool IsDefault
        {
            get { return fIsDefault; }
            set { SetPropertyValue<bool>(Fields.IsDefault, ref fIsDefault, value); }
        }

        public bool Inactive
        {
            get { return fInactive; }
            set { SetPropertyValue<bool>(Fields.Inactive, ref fInactive, value); }
        }



        [Size(255)]
        [LookupColumn(FieldsClass.TitleFieldName, ColumnSortOrder.None)]
        [LookupDisplay()]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue<string>(Fields.Title, ref fTitle, value); }
        }


        /// <summary>
        /// The database generates the key, which is stored in the PriorityID column while code and
        /// criteria refer to it as ID.
        /// </summary>
        [Key(autoGenerate: true), Persistent("PriorityID")]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>(Fields.ID, ref fID, value); }
        }

        public int SortOrder
        {
            get { return fSortOrder; }
            set { SetPropertyValue<int>(Fields.SortOrder, ref fSortOrder, value); }
        }

        /// <summary>
        /// XPO needs this session constructor to create and load instances, and a new category
        /// belongs to the given unit of work.
        /// </summary>
        public JobCategory(UnitOfWork Session) : base(Session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override string ToString()
        {
            // Returns null while no title is set, so display code gets no text for a new category.
            return this.Title;
        }

        /// <summary>
        /// Returns the name string of the SortOrder operand rather than the operand itself, for
        /// callers that sort by name.
        /// </summary>
        public static string GetSortField()
        {
            return Fields.SortOrder.PropertyName;
        }



        /// <summary>
        /// The instance is built on first access and then reused, while each operand getter below
        /// still creates a new OperandProperty on every call.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                {
                    _fields = new FieldsClass();
                }
                return _fields;
            }
        }


        /// <summary>
        /// The parameterless constructor serves as the root instance behind Fields, and the string
        /// constructor lets another class reach these properties through a reference, the way
        /// JobItem's field set reaches Job.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }



            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public  OperandProperty BillType
            {
                get { return new OperandProperty(GetNestedName("BillType")); }
            }

            public  OperandProperty IsDefault
            {
                get { return new OperandProperty(GetNestedName("IsDefault")); }
            }

            public  OperandProperty Inactive
            {
                get { return new OperandProperty(GetNestedName("Inactive")); }
            }

            /// <summary>
            /// This is a constant so that attribute arguments, such as the LookupColumn on Title,
            /// use the same name as the Title operand.
            /// </summary>
            public const string TitleFieldName = "Title";

            public const string RolesFieldName = "Roles";

            public  OperandProperty Title
            {
                get { return new OperandProperty(GetNestedName(TitleFieldName)); }
            }

            public  OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            public OperandProperty SortOrder
            {
                get { return new OperandProperty(GetNestedName("SortOrder")); }
            }
            public OperandProperty Roles
            {
                get { return new OperandProperty(GetNestedName(RolesFieldName)); }
            }
        }
        private static FieldsClass _fields;
        private static FieldsClass fFields;



    }

}
