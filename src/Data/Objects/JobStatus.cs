/*
 * Maps job statuses to tblJobStatus. Each status holds a title, an order, default and inactive
 * flags, an optional JobStatusCategory and role visibility records. The category is exposed three
 * ways: the typed Category property, the ICategorizedObject member and the hidden ICategory
 * property, all reading the one fCategory field. DisplayName and CategoryTitle are computed in
 * memory from the category and title, and their PersistentAlias expressions restate them so the
 * database can filter and sort on them. OnGetPropertyError reports a warning to the editor error
 * provider while the title is blank.
 */
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    [Persistent("tblJobStatus")]
    [ActiveFlagField(nameof(Inactive), ActiveFlagFieldAttribute.ValueWhenTrueEnum.Inactive)]
    [SortField(nameof(Order))]
    [DefaultField(nameof(IsDefault))]

    public class JobStatus : BaseObject, ICategorizedObject
    {
        public JobStatus(UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        public override string ToString()
        {
            return this.DisplayName;
        }
        /// <summary>
        /// This backing field is shared by Category, the ICategorizedObject member and ICategory,
        /// so all three return the same object.
        /// </summary>
        private JobStatusCategory fCategory;


        /// <summary>
        /// Persisted in the Hidden column, while code and criteria use the name Inactive.
        /// </summary>
        [Persistent("Hidden")]
        public bool Inactive
        {
            get { return fInactive; }
            set
            { SetPropertyValue<bool>(Fields.Inactive, ref fInactive, value); }
        }
        [Association()]
        public XPCollection<UserRoleObjectAccess> UserRoleVisibility { get { return GetCollection<UserRoleObjectAccess>("UserRoleVisibility"); } }


        private static FieldsClass fFields;

        private static FieldsClass _Fields;

        private int fID;


        private bool fInactive;


        private bool fIsDefault;


        private string fTitle;

        public bool IsDefault
        {
            get
            { return fIsDefault; }
            set
            { SetPropertyValue<bool>(Fields.IsDefault, ref fIsDefault, value); }
        }


        /// <summary>
        /// Lets code that handles categorized objects generically read the category as a BaseObject
        /// without knowing its concrete type.
        /// </summary>
        BaseObject ICategorizedObject.Category => Category;

        /// <summary>
        /// Paired with the Statuses collection on JobStatusCategory, so assigning a category also
        /// places this status in that category's collection, which is ordered by Order.
        /// </summary>
        [Association()]
        public JobStatusCategory Category
        {
            get { return fCategory; }
            set { SetPropertyValue<JobStatusCategory>(nameof(Category), ref fCategory, value); }
        }

        private int fOrder;
        public int Order
        {
            get { return fOrder; }
            // Uses the Order operand's property name, the same operand that
            // JobStatusCategory.Statuses sorts by.
            set { SetPropertyValue<int>(Fields.Order.PropertyName, ref fOrder, value); }
        }


        /// <summary>
        /// The alias gives an empty string when there is no category or its title is null, so
        /// database criteria compare against '' rather than null.
        /// </summary>
        [PersistentAlias("IsNull(Category.Title,'')")]
        [LookupColumn(nameof(Category), Order = 5)]
        public string CategoryTitle
        {
            get { return Category != null ? Category.Title : ""; }
        }


        /// <summary>
        /// The alias adds the category prefix only when CategoryTitle is not empty. For category
        /// "Open" and title "New" it yields "Open-New", and with no category it yields just "New".
        /// </summary>
        [PersistentAlias("Concat(Iif(CategoryTitle <> '',Concat(CategoryTitle,'-'),''),Title)")]
        [LookupColumn("Display", ColumnSortOrder.None)]
        [LookupDisplay()]
        public string DisplayName
        {
            get
            {
                // In memory, category "Open" with title "New" builds "Open-" and then "Open-New",
                // and with no category the result is just "New".
                var s = "";
                if (Category != null)
                    s += $"{CategoryTitle}-";
                s += this.Title;
                return s;
            }
        }

        [Size(255)]
        [LookupColumn(nameof(Title), ColumnSortOrder.None), Persistent("StatusDescription")]
        public string Title
        {
            get
            {
                return fTitle;
            }
            set
            {
                // nameof(Fields.Title) evaluates to the literal "Title", which matches this
                // property's name.
                SetPropertyValue(nameof(Fields.Title), ref fTitle, value);
            }
        }

        /// <summary>
        /// The database generates the key, which is stored in the StatusID column.
        /// </summary>
        [Key(autoGenerate: true), Persistent("StatusID")]
        public int ID
        {
            get
            {
                return fID;
            }
            set
            {
                SetPropertyValue<int>(nameof(this.ID), ref fID, value);
            }
        }
        /// <summary>
        /// Only Title is checked. A null or empty title sets a warning with its message, and any
        /// other property leaves info unchanged.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            if (Fields.Title.Is(propertyName))
                if (string.IsNullOrEmpty(Title))
                {
                    info.ErrorText = $"Title must be entered";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;

                }

        }
        /// <summary>
        /// The instance is created on first access and reused by all later calls.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                {
                    fFields = new FieldsClass();
                }
                return fFields;
            }
        }

        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }



            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public const string UserRoleVisibilityFieldName = "UserRoleVisibility";

            public OperandProperty UserRoleVisibility
            {
                get { return new OperandProperty(GetNestedName(UserRoleVisibilityFieldName)); }
            }
            public OperandProperty Inactive
            {
                get { return new OperandProperty(GetNestedName("Inactive")); }
            }

            public OperandProperty IsDefault
            {
                get { return new OperandProperty(GetNestedName("IsDefault")); }
            }

            public JobStatusCategory.FieldsClass Category
            {
                get
                {
                    return new JobStatusCategory.FieldsClass(GetNestedName("Category"));
                }
            }

            public OperandProperty Order
            {
                get { return new OperandProperty(GetNestedName("Order")); }
            }

            public const string CategoryTitleFieldName = "CategoryTitle";

            public OperandProperty CategoryTitle
            {
                get { return new OperandProperty(GetNestedName(CategoryTitleFieldName)); }
            }

            public const string DisplayNameFieldName = "DisplayName";

            public OperandProperty DisplayName
            {
                get { return new OperandProperty(GetNestedName(DisplayNameFieldName)); }
            }

            public const string TitleFieldName = "Title";

            public OperandProperty Title
            {
                get { return new OperandProperty(GetNestedName(TitleFieldName)); }
            }

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            /// <summary>
            /// Nests a base field set under ICategory, so criteria can address the category through
            /// the non-generic property.
            /// </summary>
            public BaseObject.FieldsClass ICategory
            {
                get { return new BaseObject.FieldsClass(GetNestedName("ICategory")); }
            }

        }

        /// <summary>
        /// Browsable(false) hides this property from property grids and editors, while it still
        /// returns the category as a BaseObject.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public BaseObject ICategory
        {
            get { return fCategory; }
        }

    }
}
