using System;
using DevExpress.Xpo;
using System.ComponentModel;
using DevExpress.Data.Filtering;

namespace Expand.Data.Objects
{
    [Persistent("tblTransactions")]
    [LegacyTypeAttribute("J", "CostCode_Type"),
    LegacyTypeAttribute("K", "CostCode_Type")]
    public abstract class TransactionBase : BaseObject, ITaxableObject
    {
        int fID;
        /// <summary>
        /// Key(true) lets the key value be generated when the row is saved.
        /// </summary>
        [Key(true), Persistent("SeqNum")]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>(nameof(ID), ref fID, value); }
        }
        /// <summary>
        /// This private field is the stored CostCode_Type column. TransactionType is a read-only
        /// alias over it, so writes go through SetTransactionType.
        /// </summary>
        [Persistent("CostCode_Type")]
        [Size(200)]
        string _transactionType;

        /// <summary>
        /// With an empty Value, the code comes from the runtime type: Material gives M, Action
        /// gives A, and Expense gives K with a Sale or J without one. A non-empty Value is stored
        /// unchanged.
        /// </summary>
        protected virtual void SetTransactionType(string Value = "")
        {
            if (string.IsNullOrEmpty(Value))
            {
                if (this is Material)
                {
                    Value = "M";
                }
                else if (this is Action)
                {
                    Value = "A";
                }
                else if (this is Expense)
                {                   
                    if (((Expense)this).Sale != null)
                    {
                        Value = "K";
                    }
                    else
                    {
                        Value = "J";
                    }
                }
            }
            // For a subclass outside these three checks, an empty or null Value is stored as it
            // is.
            SetPropertyValue<string>(nameof(TransactionType), ref _transactionType, Value);
        }

        [PersistentAlias("_transactionType")]
        public string TransactionType
        {
            get { return _transactionType; }
        }

        /// <summary>
        /// A code is filled in only when none is set, so an explicit code survives saving.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            if (string.IsNullOrEmpty(TransactionType))
            {
                SetTransactionType();
            }
        }

        string fComment;
        [Size(SizeAttribute.Unlimited)]
        public string Comment
        {
            get { return fComment; }
            set { SetPropertyValue<string>(nameof(Comment), ref fComment, value); }
        }
        /// <summary>
        /// This field backs the persisted Markup column. It holds a snapshot written by SetMarkup,
        /// while the public Markup property stays computed.
        /// </summary>
        [Persistent("Markup")]
        decimal _markuplegacy;
        /// <summary>
        /// Copies the current computed Markup into the stored field under the Markup name. For
        /// example, sell 150 and cost 100 store 0.5.
        /// </summary>
        protected virtual void SetMarkup()
        {
            SetPropertyValue<decimal>(nameof(Markup), ref _markuplegacy,Convert.ToDecimal(Markup));
        }
        /// <summary>
        /// The alias and the getter must stay in step. Both return 0 unless both prices are above
        /// zero, which avoids division by zero. For example, sell 150 and cost 100 give 150/100 - 1
        /// = 0.5.
        /// </summary>
        [PersistentAlias("iif(UnitSellPrice>0 AND UnitCostPrice>0,(UnitSellPrice / UnitCostPrice) - 1,ToDecimal(0))")]
        public decimal Markup
        {
            get
            {
                if (UnitSellPrice > 0 && UnitCostPrice > 0)
                    return (UnitSellPrice / UnitCostPrice) - 1;
                else
                    return 0;
            }
            // Goes through the UnitSellPrice setter, which then refreshes the stored markup. For
            // example, a markup of 0.25 at cost 80 sets sell to 100. With cost 0, sell becomes 0
            // whatever the markup.
            set
            {
                UnitSellPrice = UnitCostPrice * (1 + value);
            }
        }
        decimal fQuantity;
        public decimal Quantity
        {
            get
            {
                return fQuantity;
            }
            // All four totals depend on Quantity, so change notices are raised for the cost and
            // sell total names. Expense reacts to those two names.
            set
            {
                SetPropertyValue<decimal>("Quantity", ref fQuantity, value);
                IsReady();
                OnChanged(Fields.TotalCostPrice);
                OnChanged(Fields.TotalSellPrice);
            }
        }

        string fTransaction;
        [Size(SizeAttribute.Unlimited), Persistent("Transaction_Desc")]
        public string Description
        {
            get { return fTransaction; }
            set { SetPropertyValue("Description", ref fTransaction, value); }
        }

        decimal fTransaction_Factor;
        [Obsolete("This will be removed once BMS2005 goes, users can achieve same results by increasing UnitSell")]
        public decimal Transaction_Factor
        {
            get { return fTransaction_Factor; }
            set { SetPropertyValue("Transaction_Factor", ref fTransaction_Factor, value); }
        }

        decimal fUnitSellPrice;
        [Persistent("Unit_Charge")]
        public decimal UnitSellPrice
        {
            get { return fUnitSellPrice; }
            // Notices and the markup refresh are skipped while loading or saving, so a loaded
            // Markup column is kept as read.
            set {
                SetPropertyValue("UnitSellPrice", ref fUnitSellPrice, value);
                if (!IsLoading & !IsSaving)
                {
                    OnChanged("TotalSellPrice");
                    SetMarkup();
                }

            }
        }

        /// <summary>
        /// This is the tax-inclusive price, so sell 100 at TaxRate 0.1 gives 110. TaxRate is a
        /// fraction, not a percentage. The alias and the getter both check IsTaxable, so keep the
        /// two in step.
        /// </summary>
        [PersistentAlias("Iif(IsTaxable,UnitSellPrice*(1 + TaxRate),UnitSellPrice)")]
        public decimal UnitSellPriceInc
        {
            get {
                if (!IsTaxable) return UnitSellPrice;
                return UnitSellPrice * (1 + TaxRate);
            } 
        }
        decimal fUnitCostPrice;
        [Persistent("Unit_Cost")]
        public decimal UnitCostPrice
        {
            get { return fUnitCostPrice; }
            // Mirrors UnitSellPrice: outside load and save, it raises TotalCostPrice and refreshes
            // the stored markup.
            set {
                SetPropertyValue("UnitCostPrice", ref fUnitCostPrice, value);
                if (!IsLoading & !IsSaving)
                {
                    OnChanged("TotalCostPrice");
                    SetMarkup();
                }
            }
        }
        /// <summary>
        /// For example, cost 50 at TaxRate 0.1 gives 55 when taxable, and 50 otherwise.
        /// </summary>
        [PersistentAlias("Iif(IsTaxable,UnitCostPrice*(1 + TaxRate),UnitCostPrice)")]
        public decimal UnitCostPriceInc
        {
            get {
                if (!IsTaxable) return UnitCostPrice;
                return UnitCostPrice * (1 + TaxRate);
            }
        }
        
        /// <summary>
        /// Each total's alias repeats its getter's formula, so filters and sorts in queries match
        /// the in-memory values. For example, sell 12, cost 8 and quantity 3 give a sell total of
        /// 36, a cost total of 24 and a gross profit of 12.
        /// </summary>
        [PersistentAlias("UnitSellPrice * Quantity")]
        public decimal TotalSellPrice { get { return UnitSellPrice * Quantity; } }
        [PersistentAlias("UnitSellPriceInc*Quantity")]
        public decimal TotalSellPriceInc { get { return UnitSellPriceInc * Quantity; } }
        [PersistentAlias("UnitCostPrice * Quantity")]
        public decimal TotalCostPrice { get { return UnitCostPrice * Quantity; } }
        [PersistentAlias("UnitCostPriceInc*Quantity")]
        public decimal TotalCostPriceInc { get { return UnitCostPriceInc * Quantity; } }
        [PersistentAlias("(UnitSellPrice - UnitCostPrice) * Quantity")]
        public decimal TotalGrossProfit { get { return (UnitSellPrice - UnitCostPrice) * Quantity; } }
        bool fIsLocked;
        /// <summary>
        /// Stored in the Confirmed column.
        /// </summary>
        [Persistent("Confirmed")]
        public bool IsLocked
        {
            get { return fIsLocked; }
            set { SetPropertyValue("IsLocked", ref fIsLocked, value); }
        }

        public TransactionBase(UnitOfWork session)
            : base(session)
        {
        }
        /// <summary>
        /// Gives every new object a type code at creation, before any Sale or Job link exists.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            SetTransactionType();
        }

        bool fIsTaxable;
        public bool IsTaxable
        {
            get { return fIsTaxable; }
            set { SetPropertyValue(nameof(IsTaxable), ref fIsTaxable, value); }
        }

        decimal fTaxRate;
        public decimal TaxRate
        {
            get { return fTaxRate; }
            set { SetPropertyValue(nameof(TaxRate), ref fTaxRate, value); }
        }

        /// <summary>
        /// Subclasses can override this. Expense, for example, returns its Code instead.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Created on first access and shared by every caller afterwards.
        /// </summary>
        static FieldsClass _fields;
        public static new FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        /// <summary>
        /// The constants hold property names for code that needs plain strings. Each operand wraps
        /// its name through GetNestedName, so an instance built with a property path produces
        /// operands under that path.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            public const string IDFieldName = "ID";
            public const string _transactionTypeFieldName = "_transactionType";
            public const string TransactionTypeFieldName = "TransactionType";
            public const string CommentFieldName = "Comment";
            public const string _markuplegacyFieldName = "_markuplegacy";
            public const string MarkupFieldName = "Markup";
            public const string QuantityFieldName = "Quantity";
            public const string DescriptionFieldName = "Description";
            public const string Transaction_FactorFieldName = "Transaction_Factor";
            public const string UnitSellPriceFieldName = "UnitSellPrice";
            public const string UnitSellPriceIncFieldName = "UnitSellPriceInc";
            public const string UnitCostPriceFieldName = "UnitCostPrice";
            public const string UnitCostPriceIncFieldName = "UnitCostPriceInc";
            public const string TotalSellPriceFieldName = "TotalSellPrice";
            public const string TotalSellPriceIncFieldName = "TotalSellPriceInc";
            public const string TotalCostPriceFieldName = "TotalCostPrice";
            public const string TotalCostPriceIncFieldName = "TotalCostPriceInc";
            public const string TotalGrossProfitFieldName = "TotalGrossProfit";
            public const string IsLockedFieldName = "IsLocked";
            public const string IsTaxableFieldName = "IsTaxable";
            public const string TaxRateFieldName = "TaxRate";

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }
            /// <summary>
            /// The _transactionType and _markuplegacy operands address the private stored fields
            /// directly, rather than going through the computed public properties.
            /// </summary>
            public OperandProperty _transactionType
            {
                get { return new OperandProperty(GetNestedName(_transactionTypeFieldName)); }
            }
            public OperandProperty TransactionType
            {
                get { return new OperandProperty(GetNestedName(TransactionTypeFieldName)); }
            }
            public OperandProperty Comment
            {
                get { return new OperandProperty(GetNestedName(CommentFieldName)); }
            }
            public OperandProperty _markuplegacy
            {
                get { return new OperandProperty(GetNestedName(_markuplegacyFieldName)); }
            }
            public OperandProperty Markup
            {
                get { return new OperandProperty(GetNestedName(MarkupFieldName)); }
            }
            public OperandProperty Quantity
            {
                get { return new OperandProperty(GetNestedName(QuantityFieldName)); }
            }
            public OperandProperty Description
            {
                get { return new OperandProperty(GetNestedName(DescriptionFieldName)); }
            }
            public OperandProperty Transaction_Factor
            {
                get { return new OperandProperty(GetNestedName(Transaction_FactorFieldName)); }
            }
            public OperandProperty UnitSellPrice
            {
                get { return new OperandProperty(GetNestedName(UnitSellPriceFieldName)); }
            }
            public OperandProperty UnitSellPriceInc
            {
                get { return new OperandProperty(GetNestedName(UnitSellPriceIncFieldName)); }
            }
            public OperandProperty UnitCostPrice
            {
                get { return new OperandProperty(GetNestedName(UnitCostPriceFieldName)); }
            }
            public OperandProperty UnitCostPriceInc
            {
                get { return new OperandProperty(GetNestedName(UnitCostPriceIncFieldName)); }
            }
            public OperandProperty TotalSellPrice
            {
                get { return new OperandProperty(GetNestedName(TotalSellPriceFieldName)); }
            }
            public OperandProperty TotalSellPriceInc
            {
                get { return new OperandProperty(GetNestedName(TotalSellPriceIncFieldName)); }
            }
            public OperandProperty TotalCostPrice
            {
                get { return new OperandProperty(GetNestedName(TotalCostPriceFieldName)); }
            }
            public OperandProperty TotalCostPriceInc
            {
                get { return new OperandProperty(GetNestedName(TotalCostPriceIncFieldName)); }
            }
            public OperandProperty TotalGrossProfit
            {
                get { return new OperandProperty(GetNestedName(TotalGrossProfitFieldName)); }
            }
            public OperandProperty IsLocked
            {
                get { return new OperandProperty(GetNestedName(IsLockedFieldName)); }
            }
            public OperandProperty IsTaxable
            {
                get { return new OperandProperty(GetNestedName(IsTaxableFieldName)); }
            }
            public OperandProperty TaxRate
            {
                get { return new OperandProperty(GetNestedName(TaxRateFieldName)); }
            }
        }
    }
}
