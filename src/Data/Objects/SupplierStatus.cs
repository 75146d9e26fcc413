namespace Expand.Data.Objects
{
    using System;
    using System.ComponentModel;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;
    using global::Expand.Attributes.Data;

    /// <summary>
    ///     Supplier Status Persistent Object.
    /// </summary>
    [Persistent("tblSupplierStatus"), ActiveFlagField("Inactive"), SortField("Order")]
    public class SupplierStatus : BaseObject
    {
        /// <summary>
        /// Created once on first read and then shared, so every caller gets the same helper; the
        /// null check is not locked, so two threads reading at once may each build one, which does
        /// no harm since it holds no state.
        /// </summary>
        private static FieldsClass _Fields;

        /// <summary>
        ///     Description of the Supplier Status.
        /// </summary>
        private string _description;

        /// <summary>
        ///     Unique Identifier.
        /// </summary>
        private int _iD;

        /// <summary>
        ///     Order of the Status.
        /// </summary>
        private int _order;

        /// <summary>
        ///     State of the Supplier Status.
        /// </summary>
        private SupplierStatusState _state;

        private string _title;
        private bool _inactive;

        /// <summary>
        /// XPO builds instances through this constructor, so it must stay public and take the
        /// session.
        /// </summary>
        public SupplierStatus(UnitOfWork session)
            : base(session)
        {
        }

        /// <summary>
        ///     Fields Helper Class.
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

        /// <summary>
        ///     Description of the Supplier Status.
        /// </summary>
        [Size(250)]
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                SetPropertyValue(FieldsClass.DescriptionFieldName, ref _description, value);
            }
        }

        /// <summary>
        ///     Unique Identifier.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get
            {
                return _iD;
            }

            set
            {
                SetPropertyValue(FieldsClass.IDFieldName, ref _iD, value);
            }
        }

        /// <summary>
        ///     Order of the Status.
        /// </summary>
        public int Order
        {
            get
            {
                return _order;
            }

            set
            {
                SetPropertyValue(FieldsClass.OrderFieldName, ref _order, value);
            }
        }

        /// <summary>
        /// Lets XPO filter and sort on IsInactive in the database. A status with no State counts as
        /// active, matching the getter's null fallback; change the two together.
        /// </summary>
        [PersistentAlias(@"IIf(IsNull(State.IsInactive),false,State.IsInactive)")]
        public bool IsInactive
        {
            get
            {
                // The getter uses the same rule as the alias: a missing State gives false, never a
                // null reference error.
                return State?.IsInactive ?? false;
            }
        }

        /// <summary>
        /// This flag retires the status itself (it is the field named by ActiveFlagField), which is
        /// separate from IsInactive, which comes from the assigned State.
        /// </summary>
        public bool Inactive
        {
            get
            {
                return _inactive;
            }

            set
            {
                // Uses nameof because FieldsClass has no constant for this field; renaming the
                // property also renames the change-notification name.
                SetPropertyValue(nameof(Inactive), ref _inactive, value);
            }
        }

        /// <summary>
        ///     State of the Supplier Status.
        /// </summary>
        public SupplierStatusState State
        {
            get
            {
                return _state;
            }

            set
            {
                SetPropertyValue(FieldsClass.StateFieldName, ref _state, value);
            }
        }

        /// <summary>
        /// Title is what lookups show and sort by, so keep it short enough for the 50-character
        /// column.
        /// </summary>
        [LookupColumn("Status", DevExpress.Data.ColumnSortOrder.Ascending)]
        [LookupDisplay]
        [Size(50)]
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                SetPropertyValue(FieldsClass.TitleFieldName, ref _title, value);
            }
        }

        /// <summary>
        ///     Fields Helper Class.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            ///     Description Field.
            /// </summary>
            public const string DescriptionFieldName = "Description";

            /// <summary>
            ///     ID Field.
            /// </summary>
            public const string IDFieldName = "ID";

            /// <summary>
            ///     Order Field.
            /// </summary>
            public const string OrderFieldName = "Order";

            /// <summary>
            ///     State Field.
            /// </summary>
            public const string StateFieldName = "State";

            /// <summary>
            ///     Title Field.
            /// </summary>
            public const string TitleFieldName = "Title";

            /// <summary>
            ///     Initializes a new instance of the <see cref="FieldsClass" /> class.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            ///     Initializes a new instance of the <see cref="FieldsClass" /> class.
            /// </summary>
            /// <param name="propertyName">Property Name.</param>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            /// <summary>
            ///     Description of the Supplier Status.
            /// </summary>
            public OperandProperty Description
            {
                get
                {
                    // GetNestedName adds the parent path when this helper was built for a
                    // reference, so the same property works both from the root and through a
                    // relation.
                    return new OperandProperty(GetNestedName(DescriptionFieldName));
                }
            }

            /// <summary>
            ///     Unique Identifier.
            /// </summary>
            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }

            /// <summary>
            ///     Order of the Status.
            /// </summary>
            public OperandProperty Order
            {
                get
                {
                    return new OperandProperty(GetNestedName(OrderFieldName));
                }
            }

            /// <summary>
            ///     State of the Supplier Status.
            /// </summary>
            public SupplierStatusState.FieldsClass State
            {
                get
                {
                    // Returns the State's own FieldsClass with a prefixed name, so criteria can
                    // reach its members, for example Fields.State.IsInactive becomes
                    // "State.IsInactive".
                    return new SupplierStatusState.FieldsClass(GetNestedName(StateFieldName));
                }
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }
        }
    }
}
