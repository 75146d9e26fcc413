/*
 * Subtype of PaymentType for mobile contracts, stored in the parent's table and adding an indexed
 * Category enum. Four read-only flags test Category in memory and, through PersistentAlias
 * expressions, in database criteria, so both must agree on the numeric enum values. The new static
 * Fields and FieldsClass add operands for Category and the four flags, with const names for places
 * that need a compile-time string.
 */
namespace Expand.Data.Objects
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    /// <summary>
    /// ParentTable puts this subtype's columns in PaymentType's table, so Category is a column
    /// there.
    /// </summary>
    [MapInheritance(MapInheritanceType.ParentTable)]
    public class MobileContractPaymentType : PaymentType
    {
        public MobileContractPaymentType(UnitOfWork Session) : base(Session) { }

        private MobileContractPaymentTypeCategoryEnum fCategory;
        /// <summary>
        /// Indexed asks XPO for a database index on the Category column.
        /// </summary>
        [Indexed]
        public MobileContractPaymentTypeCategoryEnum Category
        {
            get
            {
                return fCategory;
            }
            set
            {
                SetPropertyValue<MobileContractPaymentTypeCategoryEnum>(nameof(Category), ref fCategory, value);
            }
        }
        /// <summary>
        /// The alias compares the stored integer with 0, which is Usage's position in the enum.
        /// Criteria such as IsUsage = true become Category=0 in the query, while the getter
        /// compares the enum in memory.
        /// </summary>
        [PersistentAlias("(Category=0)")]
        public bool IsUsage
        {
            get
            {
                return (Category == MobileContractPaymentTypeCategoryEnum.Usage);
            }
        }
        [PersistentAlias("(Category=1)")]
        public bool IsBonus
        {
            get
            {
                return (Category == MobileContractPaymentTypeCategoryEnum.Bonus);
            }
        }
        [PersistentAlias("(Category=2)")]
        public bool IsPlan
        {
            get
            {
                return (Category == MobileContractPaymentTypeCategoryEnum.Plan);
            }
        }
        [PersistentAlias("(Category=3)")]
        public bool IsReimbursement
        {
            get
            {
                return (Category == MobileContractPaymentTypeCategoryEnum.Reimbursement);
            }
        }

        private static FieldsClass _Fields;
        /// <summary>
        /// Declared with new, so reads through this type get this subtype's FieldsClass and its
        /// extra operands.
        /// </summary>
        public static new FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }

        /// <summary>
        /// Members take the default values 0 to 3 in this order. Those numbers are what Category
        /// stores and what the PersistentAlias expressions test, so inserting or reordering members
        /// would shift them. For example, Reimbursement is 3, so IsReimbursement matches
        /// Category=3.
        /// </summary>
        public enum MobileContractPaymentTypeCategoryEnum
        {
            Usage,
            Bonus,
            Plan,
            Reimbursement
        }

        public new class FieldsClass : PaymentType.FieldsClass
        {
            /// <summary>
            /// nameof keeps this constant equal to the property name if the property is renamed.
            /// </summary>
            public const string CategoryFieldName = nameof(Category);
            public FieldsClass() { }

            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty Category
            {
                get
                {
                    return new OperandProperty(GetNestedName(CategoryFieldName));
                }
            }
            public const string IsUsageFieldName = nameof(IsUsage);
            public OperandProperty IsUsage
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsUsageFieldName));
                }
            }
            public const string IsBonusFieldName = nameof(IsBonus);
            public OperandProperty IsBonus
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsBonusFieldName));
                }
            }
            public const string IsPlanFieldName = nameof(IsPlan);
            public OperandProperty IsPlan
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsPlanFieldName));
                }
            }
            public const string IsReimbursementFieldName = nameof(IsReimbursement);
            public OperandProperty IsReimbursement
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsReimbursementFieldName));
                }
            }
        }
    }
}
