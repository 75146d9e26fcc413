/*
 * Defines a sale-status lookup record: a titled status inside an optional SaleStatusCategory. It
 * carries a set of workflow flags, a display order, default and inactive markers, notification
 * links and per-role visibility. CategoryTitle, DisplayName and IsClosed are derived rather than
 * stored, and each pairs an in-memory getter with a PersistentAlias so the same value can be used
 * in database criteria. OnGetPropertyError supplies warning text for a missing Category or an
 * empty Title. The shared Fields instance provides typed operands both for criteria and for
 * several setter names.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.ComponentModel;
using System.Drawing;
using Expand.Attributes.Data;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Stored in tblSaleStatus. The attributes name Inactive as the active flag, IsDefault as the
    /// default marker and Order as the sort field.
    /// </summary>
    [Persistent("tblSaleStatus")]
    [DefaultProperty("Name")]
    [ActiveFlagField("Inactive")]
    [DefaultField("IsDefault")]
    [SortField("Order")]
    public class SaleStatus : BaseObject, ICategorizedObject
    {
        public SaleStatus(UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Reports warnings, not errors, and checks only two properties. When Category is asked
        /// about, it warns if Category is missing; otherwise, when Title is asked about, it warns
        /// if Title is null or empty. For any other property, or when the value is present, info is
        /// left untouched.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, ErrorInfo info)
        {
            if (Fields.Category.Is(propertyName))
            {
                if (Category == null)
                {
                    info.ErrorText = "Category must be set to create a new Status";
                    info.ErrorType = ErrorType.Warning;
                }
            }
            else
            {
                if (Fields.Title.Is(propertyName))
                {
                    if (string.IsNullOrEmpty(Title))
                    {
                        info.ErrorText = "Status must have a Title";
                        info.ErrorType = ErrorType.Warning;
                    }
                }
            }
        }
        int fID;

        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(Fields.ID, ref fID, value); }
        }
        /// <summary>
        /// This explicit ICategorizedObject implementation exposes the typed Category as a plain
        /// BaseObject, so generic category-handling code can read it without knowing about
        /// SaleStatusCategory.
        /// </summary>
        BaseObject ICategorizedObject.Category => Category;
        SaleStatusCategory fCategory;
        /// <summary>
        /// An unnamed association, which XPO pairs with SaleStatusCategory.Statuses, the collection
        /// of SaleStatus on that type.
        /// </summary>
        [Association]
        public SaleStatusCategory Category
        {
            get { return fCategory; }
            set { SetPropertyValue(Fields.Category.PropertyName, ref fCategory, value); }
        }

        /// <summary>
        /// Returns an empty string rather than null when no category is set. The alias gives '' in
        /// the same case through IsNull.
        /// </summary>
        [LookupColumn("Category", Order = 5)]
        [PersistentAlias("IsNull(Category.Title,'')")]
        public string CategoryTitle
        {
            get
            {
                if (Category != null)
                    return Category.Title;
                return string.Empty;
            }
        }
        string fDescription;
        [Size(255)]

        public string Description
        {
            get { return fDescription; }
            set { SetPropertyValue(Fields.Description, ref fDescription, value); }
        }
        /// <summary>
        /// Built from the category title, a hyphen, then Title. For example, category "Open" with
        /// title "Quoted" gives "Open-Quoted", and no category gives just "Quoted". This is the
        /// lookup display text and also what ToString returns.
        /// </summary>
        [LookupDisplay]
        [LookupColumn("Display")]
        [PersistentAlias("Concat(Iif(CategoryTitle <> '',Concat(CategoryTitle,'-'),''),Title)")]
        public string DisplayName
        {
            get
            {
                string ret = string.Empty;
                if (Category != null)
                    ret += CategoryTitle + "-";
                ret += Title;
                return ret;
            }
        }

        /// <summary>
        /// Hidden from property grids by Browsable(false). It returns the same object as the
        /// explicit ICategorizedObject.Category, but as a public property.
        /// </summary>
        [Browsable(false)]
        public BaseObject ICategory { get { return fCategory; } }
        bool _inactive;
        public bool Inactive
        {
            get => _inactive;
            set => SetPropertyValue(Fields.Inactive, ref _inactive, value);
        }
        /// <summary>
        /// IsCancelled, together with IsDry, IsFinalised and IsLost below, feeds IsClosed, so
        /// changing any of these flags changes whether a status counts as closed.
        /// </summary>
        bool fIsCancelled;
        public bool IsCancelled
        {
            get => fIsCancelled;
            set => SetPropertyValue(Fields.IsCancelled, ref fIsCancelled, value);
        }
        /// <summary>
        /// True when any of IsLost, IsDry, IsFinalised or IsCancelled is set; for example, a status
        /// with only IsDry set is closed. The alias lists the same four flags, so queries on
        /// IsClosed agree with the getter.
        /// </summary>
        [PersistentAlias("IsFinalised or IsDry or IsLost or IsCancelled")]
        public bool IsClosed
        {
            get
            {
                return IsLost || IsDry || IsFinalised || IsCancelled;
            }
        }
        bool _isDealerFullyPaid;
        public bool IsDealerFullyPaid
        {
            get => _isDealerFullyPaid;
            set => SetPropertyValue(Fields.IsDealerFullyPaid, ref _isDealerFullyPaid, value);
        }
        bool _isDealerPartiallyPaid;
        public bool IsDealerPartiallyPaid
        {
            get => _isDealerPartiallyPaid;
            set => SetPropertyValue(Fields.IsDealerPartiallyPaid, ref _isDealerPartiallyPaid, value);
        }
        bool _isDefault;
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                SetPropertyValue(Fields.IsDefault, ref _isDefault, value);
            }
        }
        bool fIsDry;
        public bool IsDry
        {
            get => fIsDry;
            set => SetPropertyValue(Fields.IsDry, ref fIsDry, value);
        }
        /// <summary>
        /// This setter and those of the next several flags pass literal names, which must stay
        /// equal to the property names.
        /// </summary>
        bool fIsFinalised;
        public bool IsFinalised
        {
            get { return fIsFinalised; }
            set { SetPropertyValue("IsFinalised", ref fIsFinalised, value); }
        }
        bool fIsQuoteActive;
        public bool IsQuoteActive
        {
            get => fIsQuoteActive;
            set => SetPropertyValue("IsQuoteActive", ref fIsQuoteActive, value);
        }
        bool _isLead;
        public bool IsLead
        {
            get => _isLead;
            set => SetPropertyValue(Fields.IsLead, ref _isLead, value);
        }
        bool fIsSaleReady;
        public bool IsSaleReady
        {
            get => fIsSaleReady;
            set => SetPropertyValue("IsSaleReady", ref fIsSaleReady, value);
        }
        bool fIsOrdered;
        public bool IsOrdered
        {
            get => fIsOrdered;
            set => SetPropertyValue("IsOrdered", ref fIsOrdered, value);
        }
        bool fIsOrderComplete;
        public bool IsOrderComplete
        {
            get => fIsOrderComplete;
            set => SetPropertyValue("IsOrderComplete", ref fIsOrderComplete, value);
        }
        bool _isLost;
        public bool IsLost
        {
            get => _isLost;
            set => SetPropertyValue(Fields.IsLost, ref _isLost, value);
        }
        /// <summary>
        /// The property is IsOrderReady but its column is IsReadyToOrder. Criteria use the property
        /// name, while SQL sees the column name.
        /// </summary>
        bool fOrderReady;
        [Persistent("IsReadyToOrder")]
        public bool IsOrderReady
        {
            get => fOrderReady;
            set => SetPropertyValue("IsOrderReady", ref fOrderReady, value);
        }
        bool _isSold;
        public bool IsSold
        {
            get => _isSold;
            set => SetPropertyValue(Fields.IsSold, ref _isSold, value);
        }
        /// <summary>
        /// A named association, tblSaleStatusNotificationLinks; the same name must appear on the
        /// SaleStatusNotification side for XPO to pair them. GetCollection returns the linked
        /// notifications through the session.
        /// </summary>
        [Association("tblSaleStatusNotificationLinks")]
        public XPCollection<SaleStatusNotification> Notifications
        {
            get { return GetCollection<SaleStatusNotification>(nameof(Notifications)); }
        }
        /// <summary>
        /// This is the sort key named in the SortField attribute, and SaleStatusCategory.Statuses
        /// also sorts its statuses ascending on it.
        /// </summary>
        int fOrder;
        public int Order
        {
            get { return fOrder; }
            set { SetPropertyValue(Fields.Order.PropertyName, ref fOrder, value); }
        }
        bool fRequiresApprovedState;
        public bool RequiresApprovedState
        {
            get => fRequiresApprovedState;
            set => SetPropertyValue(Fields.RequiresApprovedState.PropertyName, ref fRequiresApprovedState, value);
        }
        bool fRequiresCompletedState;
        public bool RequiresCompletedState
        {
            get => fRequiresCompletedState;
            set => SetPropertyValue(Fields.RequiresCompletedState.PropertyName, ref fRequiresCompletedState, value);
        }
        /// <summary>
        /// Stored in the Name column with a limit of 50 characters, and shown as the Status lookup
        /// column sorted ascending.
        /// </summary>
        string fTitle;

        [LookupDisplay]
        [Persistent("Name")]
        [Size(50)]
        [LookupColumn("Status", DevExpress.Data.ColumnSortOrder.Ascending)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue(Fields.Title, ref fTitle, value); }
        }

        /// <summary>
        /// An unnamed association holding the UserRoleObjectAccess records tied to this status.
        /// </summary>
        [Association]
        public XPCollection<UserRoleObjectAccess> UserRoleVisibility
        {
            get { return GetCollection<UserRoleObjectAccess>(nameof(UserRoleVisibility)); }
        }


        /// <summary>
        /// Returns DisplayName, so a status in a category prints with its category prefix.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Created on the first read of Fields and shared after that. Several setters above read
        /// it, so the first property assignment may be what creates it.
        /// </summary>
        private static FieldsClass fFields;
        public static new FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
        public class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// Each constant equals its property's name. Both the operands below and the setters
            /// that go through Fields depend on that match.
            /// </summary>
            public const string IDFieldName = "ID";
            public const string CategoryFieldName = "Category";
            public const string CategoryTitleFieldName = "CategoryTitle";
            public const string DescriptionFieldName = "Description";
            public const string DisplayNameFieldName = "DisplayName";
            public const string ICategoryFieldName = "ICategory";
            public const string InactiveFieldName = "Inactive";
            public const string IsCancelledFieldName = "IsCancelled";
            public const string IsClosedFieldName = "IsClosed";
            public const string IsDealerFullyPaidFieldName = "IsDealerFullyPaid";
            public const string IsDealerPartiallyPaidFieldName = "IsDealerPartiallyPaid";
            public const string IsDefaultFieldName = "IsDefault";
            public const string IsDryFieldName = "IsDry";
            public const string IsLeadFieldName = "IsLead";
            public const string IsSaleReadyFieldName = "IsSaleReady";
            public const string IsLostFieldName = "IsLost";
            public const string IsOrderReadyFieldName = "IsOrderReady";
            public const string IsSoldFieldName = "IsSold";
            public const string NotificationsFieldName = "Notifications";
            public const string OrderFieldName = "Order";
            public const string RequiresApprovedStateFieldName = "RequiresApprovedState";
            public const string RequiresCompletedStateFieldName = "RequiresCompletedState";
            public const string TitleFieldName = "Title";
            public const string UserRoleVisibilityFieldName = "UserRoleVisibility";

            public FieldsClass() : base() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty ID { get => new OperandProperty(GetNestedName(IDFieldName)); }
            /// <summary>
            /// Category and ICategory return nested FieldsClass objects built from this property's
            /// name, so criteria can reach the category's own properties, such as Title.
            /// </summary>
            public Expand.Data.Objects.SaleStatusCategory.FieldsClass Category { get { return new Expand.Data.Objects.SaleStatusCategory.FieldsClass(GetNestedName(CategoryFieldName)); } }
            public OperandProperty CategoryTitle { get => new OperandProperty(GetNestedName(CategoryTitleFieldName)); }
            public OperandProperty Description { get => new OperandProperty(GetNestedName(DescriptionFieldName)); }
            public OperandProperty DisplayName { get => new OperandProperty(GetNestedName(DisplayNameFieldName)); }
            public Expand.Data.Objects.BaseObject.FieldsClass ICategory { get { return new Expand.Data.Objects.BaseObject.FieldsClass(GetNestedName(ICategoryFieldName)); } }
            public OperandProperty Inactive { get => new OperandProperty(GetNestedName(InactiveFieldName)); }
            public OperandProperty IsCancelled { get => new OperandProperty(GetNestedName(IsCancelledFieldName)); }
            public OperandProperty IsClosed { get => new OperandProperty(GetNestedName(IsClosedFieldName)); }
            public OperandProperty IsDealerFullyPaid { get => new OperandProperty(GetNestedName(IsDealerFullyPaidFieldName)); }
            public OperandProperty IsDealerPartiallyPaid { get => new OperandProperty(GetNestedName(IsDealerPartiallyPaidFieldName)); }
            public OperandProperty IsDefault { get => new OperandProperty(GetNestedName(IsDefaultFieldName)); }
            public OperandProperty IsDry { get => new OperandProperty(GetNestedName(IsDryFieldName)); }
            public OperandProperty IsLead { get => new OperandProperty(GetNestedName(IsLeadFieldName)); }
            public OperandProperty IsSaleReady { get => new OperandProperty(GetNestedName(IsSaleReadyFieldName)); }
            public OperandProperty IsLost { get => new OperandProperty(GetNestedName(IsLostFieldName)); }
            public OperandProperty IsOrderReady { get => new OperandProperty(GetNestedName(IsOrderReadyFieldName)); }
            public OperandProperty IsSold { get => new OperandProperty(GetNestedName(IsSoldFieldName)); }
            /// <summary>
            /// Notifications and UserRoleVisibility are collections, yet they are exposed here as
            /// plain operands of their names.
            /// </summary>
            public OperandProperty Notifications { get => new OperandProperty(GetNestedName(NotificationsFieldName)); }
            public OperandProperty Order { get => new OperandProperty(GetNestedName(OrderFieldName)); }
            public OperandProperty RequiresApprovedState { get => new OperandProperty(GetNestedName(RequiresApprovedStateFieldName)); }
            public OperandProperty RequiresCompletedState { get => new OperandProperty(GetNestedName(RequiresCompletedStateFieldName)); }
            public OperandProperty Title { get => new OperandProperty(GetNestedName(TitleFieldName)); }
            public OperandProperty UserRoleVisibility { get => new OperandProperty(GetNestedName(UserRoleVisibilityFieldName)); }
        }
    }
}
