/*
 * Stores a decimal tax rate for BaseObject descendants and exposes it to criteria through
 * Fields.TaxRate. Because the class is NonPersistent, TaxRate is persisted in each descendant's
 * table rather than in a table of its own.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    [NonPersistent]
    public abstract class BaseTaxableObject : BaseObject, ITaxableObject
    {
        public BaseTaxableObject(UnitOfWork session) : base(session) { }

        private decimal fTaxRate;
        private static FieldsClass fFields;

        /// <summary>
        /// No range check is made, so any decimal, including zero or a negative value, is stored as
        /// given. SetPropertyValue raises the usual XPO change notification.
        /// </summary>
        public decimal TaxRate
        {
            get => fTaxRate;
            set => SetPropertyValue<decimal>(nameof(TaxRate), ref fTaxRate, value);
        }

        /// <summary>
        /// Built on first access and reused; it hides BaseObject.Fields so TaxRate is reachable.
        /// </summary>
        public static new FieldsClass Fields => fFields ?? (fFields = new FieldsClass());

        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string TaxRateFieldName = nameof(TaxRate);

            public OperandProperty TaxRate => new OperandProperty(GetNestedName(TaxRateFieldName));
        }
    }
}
