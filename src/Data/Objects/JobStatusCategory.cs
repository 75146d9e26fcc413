/*
 * Maps status categories to tblJobStatusCategory, each with a title, an order, an inactive flag
 * and the JobStatus rows assigned to it. The Statuses getter returns that association collection
 * sorted by each status's Order. OnGetPropertyError warns while the title is blank. Setters take
 * their names from the shared Fields instance, so XPO change notifications use the same names as
 * criteria built from FieldsClass.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.ComponentModel;
using Expand.Attributes.Data;
using Expand.Extensions;
using DevExpress.Xpo.DB;

namespace Expand.Data.Objects
{
    [Persistent("tblJobStatusCategory")]
    [ActiveFlagField(nameof(Inactive))]
    [DefaultProperty(nameof(Title))]
    public class JobStatusCategory : BaseObject
    {
        private bool fInactive;
        private string fTitle;
        public JobStatusCategory(UnitOfWork Session) : base(Session) { }



        public override string ToString()
        {
            return Title;
        }

        private int fID;

        /// <summary>
        /// The database generates the key, which is stored in a column named ID.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set
            { SetPropertyValue<int>(Fields.ID.PropertyName, ref fID, value); }
        }

        /// <summary>
        /// This is the collection end of the association whose reference end is JobStatus.Category,
        /// and XPO matches the two ends to fill it.
        /// </summary>
        [Association()]
        public XPCollection<JobStatus> Statuses
        {
            get
            {
                var statuses = GetCollection<JobStatus>(nameof(Statuses));
                // The sort is added only when none is set, so repeated reads do not stack
                // duplicate sort properties and a sort set elsewhere is kept.
                if (statuses != null && statuses.Sorting.Count == 0)
                {
                    // Sorts ascending by Order, so statuses with orders 3, 1 and 2 come back as 1,
                    // 2, 3.
                    statuses.Sorting.Add(new SortProperty(JobStatus.Fields.Order, SortingDirection.Ascending));

                }
                return statuses;
            }
        }

        /// <summary>
        /// Limited to 100 characters in the column.
        /// </summary>
        [Size(100)]
        public string Title
        {
            get
            { return fTitle; }
            set
            { SetPropertyValue<string>(Fields.Title.PropertyName, ref fTitle, value); }
        }

        private int fOrder;
        public int Order
        {
            get { return fOrder; }
            set { SetPropertyValue<int>(Fields.Order.PropertyName, ref fOrder, value); }
        }

        public bool Inactive
        {
            get { return fInactive; }
            set { SetPropertyValue<bool>(Fields.Inactive.PropertyName, ref fInactive, value); }
        }

        /// <summary>
        /// Applies the same rule as JobStatus: only the Title property is checked, and a null or
        /// empty value gets a warning with its message.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            if (Fields.Title.Is(propertyName))
                if (string.IsNullOrEmpty(Title))
                {
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                    info.ErrorText = "Title must be entered";
                }

        }


        /// <summary>
        /// The instance is created lazily on first use and then reused, while each operand getter
        /// builds a new OperandProperty on every call.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return _Fields;
            }
        }

        private static FieldsClass fFields;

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

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            public const string StatusesFieldName = "Statuses";

            /// <summary>
            /// Gives the collection as an operand by name, for criteria that refer to the Statuses
            /// collection.
            /// </summary>
            public OperandProperty Statuses
            {
                get { return new OperandProperty(GetNestedName(StatusesFieldName)); }
            }

            public const string TitleFieldName = "Title";

            /// <summary>
            /// TitleFieldName is the single source of the name for both this operand and any
            /// attribute that needs it as a constant.
            /// </summary>
            public OperandProperty Title
            {
                get { return new OperandProperty(GetNestedName(TitleFieldName)); }
            }

            public OperandProperty Order
            {
                get
                {
                    return new OperandProperty(GetNestedName("Order"));
                }
            }

            public OperandProperty Inactive
            {
                get { return new OperandProperty(GetNestedName("Inactive")); }
            }

        }
        private static FieldsClass _Fields;

    }

}
