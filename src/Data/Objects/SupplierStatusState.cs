/*
 * Persists supplier status states in tblSupplierStatusState, each with a lookup title, a
 * description and two separate flags. Inactive retires the state itself and is the property named
 * in ActiveFlagField. IsInactive marks every supplier status that points at this state as an
 * inactive status, and SupplierStatus.IsInactive reads it through its State reference, treating a
 * null State as false. Setters use the FieldsClass name constants. The nested FieldsClass, also
 * built with a prefix by SupplierStatus.FieldsClass.State, yields OperandProperty operands for
 * criteria.
 */
namespace Expand.Data.Objects
{
    using System;
    using System.ComponentModel;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;
    using Expand.Attributes.Data;

    /// <summary>
    ///     Supplier Status State Persistent Object.
    /// </summary>
    [Persistent("tblSupplierStatusState"), global::Expand.Attributes.Data.ActiveFlagField("Inactive"), DefaultProperty("Title")]
    public class SupplierStatusState : BaseObject
    {
        /// <summary>
        /// Created on the first read of Fields and shared by all instances.
        /// </summary>
        private static FieldsClass _Fields;

        /// <summary>
        ///     Description of the State.
        /// </summary>
        private string _description;

        /// <summary>
        ///     Unique Identifier.
        /// </summary>
        private int _iD;

        /// <summary>
        /// Backs Inactive, the flag that retires this state itself.
        /// </summary>
        private bool _inactive;
        /// <summary>
        /// Backs IsInactive, the flag that passes inactivity on to the statuses using this state.
        /// </summary>
        private bool _isInactive;
        /// <summary>
        /// Backs Title, which both DefaultProperty and LookupDisplay point at.
        /// </summary>
        private string _title;

        public SupplierStatusState(UnitOfWork session)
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
        ///     Description of the State.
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
                // Setters pass the FieldsClass constants, so each constant must match its property
                // name exactly or change notifications go out under the wrong name.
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
        /// The two flags are independent booleans: Inactive false with IsInactive true is a live,
        /// usable state that makes its statuses read as inactive.
        /// </summary>
        [global::Expand.Attributes.Data.ToolTipInfo("Inactive Flag",
                                                    "Flagging this field will make this state no longer used in BMS, not to be confused with IsInactive which will mean this state will set the Supplier Status as something that marks a Supplier as Inactive")]
        public bool Inactive
        {
            get
            {
                return _inactive;
            }

            set
            {
                SetPropertyValue(FieldsClass.InactiveFieldName, ref _inactive, value);
            }
        }

        /// <summary>
        ///     Is Inactive Field.
        /// </summary>
        [global::Expand.Attributes.Data.ToolTipInfo("Is Inactive Flag",
                                                    "Flagging this field will make any status assigned this stage an Inactive state for the Supplier, not to be confused with 'Inactive' which is making this State inactive and not to be used")]
        public bool IsInactive
        {
            get
            {
                return _isInactive;
            }

            set
            {
                // SupplierStatus.IsInactive is a persistent alias over State.IsInactive, so
                // changing this value changes how every status using this state is evaluated and
                // filtered without touching those status rows.
                SetPropertyValue(FieldsClass.IsInactiveFieldName, ref _isInactive, value);
            }
        }

        /// <summary>
        ///     Title of the State.
        /// </summary>
        [Size(50)]
        [LookupColumn("Status", DevExpress.Data.ColumnSortOrder.Ascending)]
        [LookupDisplay]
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
            /// Matches the name given to ActiveFlagField on this class.
            /// </summary>
            public const string InactiveFieldName = "Inactive";

            /// <summary>
            ///     Is Inactive Field.
            /// </summary>
            public const string IsInactiveFieldName = "IsInactive";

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
            ///     Description of the State.
            /// </summary>
            public OperandProperty Description
            {
                get
                {
                    // When this FieldsClass was built with a prefix, as
                    // SupplierStatus.FieldsClass.State does with "State", GetNestedName includes
                    // that prefix, so the operand reaches the property through the reference.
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

            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(GetNestedName(InactiveFieldName));
                }
            }

            /// <summary>
            ///     Is Inactive Field.
            /// </summary>
            public OperandProperty IsInactive
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsInactiveFieldName));
                }
            }

            /// <summary>
            /// Operand for Title, the only property in this class marked for lookup display.
            /// </summary>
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
