/*
 * Persists a payment in tblAgreementPayment, with a comment, a date and an amount. Setting the
 * amount also stores a tax-inclusive copy. The tax-inclusive value is kept in a private persisted
 * field and exposed read-only through an alias, so it can be queried but is only changed through
 * Amount. MobileContractPayment extends this class in the same table.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

using System.ComponentModel;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblAgreementPayment")]
    public class Payment : BaseObject
    {
        public Payment(UnitOfWork Session)
            : base(Session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            
        }

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Size -1 is the unlimited size, so the comment is stored as a large text column.
        /// </summary>
        [Size(-1)]
        public string Comment
        {
            get { return fComment; }
            set { SetPropertyValue<string>("Comment", ref fComment, value); }
        }

        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }

        /// <summary>
        /// Amount is stored in the Payment column.
        /// </summary>
        [PersistentAttribute("Payment")]
        public decimal Amount
        {
            get { return fAmount; }
            set
            {
                bool amountChanged = SetPropertyValue<decimal>("Amount", ref fAmount, value);
                // The tax-inclusive amount is recomputed only when the amount changes outside a load,
                // using the GST module's rate at that moment. For example, 100 at a rate of 0.10
                // gives 110.
                if (amountChanged && !IsLoading)
                    SetPropertyValue<decimal>("AmountIncGST", ref _amountIncGST, value * (decimal.One + Expand.Extensions.GSTModule.CurrentGSTRate()));
                // AmountIncGST is announced as changed on every user set with a non-zero tax
                // amount, even when Amount itself is unchanged. Loads and saves are skipped.
                if (!IsLoading && !IsSaving && _amountIncGST != decimal.Zero)
                    OnChanged("AmountIncGST");
            }
        }

        /// <summary>
        /// This persisted field is the only store of the tax-inclusive amount. It is read back from
        /// the database on load and is not recomputed then.
        /// </summary>
        [PersistentAttribute("AmountIncGST")]
        decimal _amountIncGST;

        /// <summary>
        /// The alias maps the read-only property onto the persisted field, so criteria and sorting
        /// on AmountIncGST work at the database level.
        /// </summary>
        [PersistentAlias("_amountIncGST")]
        public decimal AmountIncGST
        {
            get { return _amountIncGST; }
        }

        public DateTime PaymentDate
        {
            get { return fPaymentDate; }
            set { SetPropertyValue<DateTime>("PaymentDate", ref fPaymentDate, value); }
        }

        string fComment;
        int fID;
        decimal fAmount;
        DateTime fPaymentDate;

        #region Property Fields Persistent accessors...

        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string CommentFieldName = "Comment";
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public OperandProperty Comment
            {
                get { return new OperandProperty(GetNestedName(CommentFieldName)); }
            }
            public const string IDFieldName = "ID";
            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }

            public const string AmountFieldName = "Amount";
            public OperandProperty Amount
            {
                get { return new OperandProperty(GetNestedName(AmountFieldName)); }
            }

            public const string PaymentDateFieldName = "PaymentDate";
            public OperandProperty PaymentDate
            {
                get { return new OperandProperty(GetNestedName(PaymentDateFieldName)); }
            }
            public PaymentType.FieldsClass Category
            {
                get { return new PaymentType.FieldsClass(GetNestedName("Category")); }
            }
        }

        static FieldsClass fields;

        public new static FieldsClass Fields
        {
            get
            {
                if (fields == null)
                    fields = new FieldsClass();
                return fields;
            }
        }

        #endregion
    }
}
