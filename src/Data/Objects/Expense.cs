/*
 * Expense is a transaction row stored in its parent's table. It adds an expense date, a cost code,
 * a contract reference, links to a Job and a Sale, and a parent/children tree of expenses.
 * Assigning a Job or Sale outside loading re-derives the type code, which becomes K when a Sale is
 * set and J when it is not. When the sell or cost totals change, the linked Job is told to update
 * its expense totals. Fields offers typed operands for building criteria over these properties.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Expand.Data.Objects
{
    [MapInheritance(MapInheritanceType.ParentTable)]
    [Persistent]
	
    public class Expense : TransactionBase
    {
        public Expense(UnitOfWork session) : base(session){}

        DateTime fDateOfExpense;

        /// <summary>
        /// Stored in the Transaction_Date column, with values passed through DateTimeZoneConverter
        /// on the way to and from the database.
        /// </summary>
        [Persistent("Transaction_Date")]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime DateOfExpense
        {
            get { return fDateOfExpense; }
            set { SetPropertyValue("DateOfExpense", ref fDateOfExpense, value); }
        }

        /// <summary>
        /// Base handling runs first. After that, only changes reported under the TotalSellPrice or
        /// TotalCostPrice names, with a Job set, reach the Job. TransactionBase raises those names
        /// from its Quantity and unit price setters, so editing either one refreshes the Job.
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
            // In C#, "|" binds tighter than "&&", so the Job null check guards both comparisons.
            if ((propertyName ?? "") == (Fields.TotalSellPrice.PropertyName ?? "") | (propertyName ?? "") == (Fields.TotalCostPrice.PropertyName ?? "") && Job != null)
            {
                Job.UpdateExpensesTotalAmounts(true);
            }
        }

        Job fJob;
        [Association("Job-Expenses")]
        [Persistent("ServiceID")]
        public Job Job
        {
            get
            {
                return fJob;
            }
            // Re-deriving the code here lets a stored code follow the current Sale link. The code
            // is not re-derived while the object is loading.
            set
            {
                // Any code set earlier through TransactionType is replaced here, because
                // SetTransactionType() with no argument ignores the current value.
                SetPropertyValue("Job", ref fJob, value);
                if (!IsLoading)
                    SetTransactionType();
            }
        }

        /// <summary>
        /// Hides the base read-only property to add a setter. A null or empty value re-derives the
        /// code, and any other string is stored as given. For example, setting "" on an expense
        /// with no Sale stores "J".
        /// </summary>
        public new string TransactionType
        {
            get { return base.TransactionType; }
            set { SetTransactionType(value); }
        }


        /// <summary>
        /// Parent and Children share the "Expense-Children" association, so together they form a
        /// tree of expenses within one table.
        /// </summary>
        Expense _parent;
        [Association("Expense-Children")]
        public Expense Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                SetPropertyValue(nameof(Parent), ref _parent, value);
            }
        }

        [Association("Expense-Children")]
        public XPCollection<Expense> Children
        {
            get
            {
                return GetCollection<Expense>(nameof(Children));
            }
        }
        
        string _code;

        /// <summary>
        /// Stored in CostCode_ID, up to 200 characters. ToString returns this value, so an expense
        /// without a code prints as null.
        /// </summary>
        [Persistent("CostCode_ID"),Size(200)]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                SetPropertyValue(nameof(Code), ref _code, value);
            }
        }

        string _reference;

        [Persistent("Contract INV#")]
        public string Reference
        {
            get
            {
                return _reference;
            }
            set
            {
                SetPropertyValue(nameof(Reference), ref _reference, value);
            }
        }
        Sale fSale;
        [Association("Sale-Expenses")]
        [Persistent("SaleID")]
        public Sale Sale
        {
            get
            {
                return fSale;
            }
            set
            {
                // For example, linking a Sale turns a J expense into K, and clearing the Sale
                // turns it back into J.
                SetPropertyValue(nameof(Sale), ref fSale, value);
                if (!IsLoading)
                    SetTransactionType();
            }
        }

        /// <summary>
        /// Base construction sets the type code first (J, since Sale is still null). Quantity then
        /// defaults to 1, so totals start equal to the unit prices.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Quantity = 1;
        }

        public override string ToString()
        {
            return Code;
        }

        /// <summary>
        /// Created on first access and shared by every caller afterwards.
        /// </summary>
        static FieldsClass _fields;
        public static new FieldsClass Fields
        {
            get
            {
                if(_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        /// <summary>
        /// Reference members return the referenced class's FieldsClass built with the nested name,
        /// so paths such as Fields.Job or Fields.Sale chain into that class's operands.
        /// </summary>
        public new class FieldsClass : TransactionBase.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            public OperandProperty DateOfExpense
            {
                get { return new OperandProperty(GetNestedName("DateOfExpense")); }
            }

            public Job.FieldsClass Job
            {
                get { return new Job.FieldsClass(GetNestedName("Job")); }
            }

            public Expense.FieldsClass Parent
            {
                get { return new Expense.FieldsClass(GetNestedName(nameof(Parent))); }
            }

            public OperandProperty Children
            {
                get
                {
                    return new OperandProperty(GetNestedName(nameof(Children)));
                }
            }

            public OperandProperty Code
            {
                get
                {
                    return new OperandProperty(GetNestedName(nameof(Code)));
                }
            }

            public OperandProperty Reference
            {
                get
                {
                    return new OperandProperty(GetNestedName(nameof(Reference)));
                }
            }

            public Sale.FieldsClass Sale
            {
                get { return new Sale.FieldsClass(GetNestedName(nameof(Sale))); }
            }
        }
    }

}
