/*
 * Stores a supplier band in tblSupplierBand: a titled, dated period that belongs to one Supplier
 * and owns a set of SupplierBandRate rows. The Supplier reference and the Rates collection are
 * each one end of an XPO association. Setting a rate's SupplierBand therefore places that rate in
 * this band's Rates, and the "SupplierBands" association links the band to its supplier's side in
 * the same way. The static Fields tree gives typed operand paths for criteria, and its Supplier
 * member nests into Supplier.FieldsClass.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblSupplierBand")]
    public class SupplierBand : BaseObject
    {
        private static FieldsClass fFields;

        /// <summary>
        /// The start date is not nullable, so a band whose start was never set reads
        /// DateTime.MinValue; EffectiveTill is nullable and can hold no end date.
        /// </summary>
        private DateTime fEffectiveFrom;

        private DateTime? fEffectiveTill;

        private int fID;

        private Supplier fSupplier;

        private string fTitle; public SupplierBand(UnitOfWork session) : 
                base(session)
        {
        }

        /// <summary>
        /// The database generates the ID on first save.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get
            {
                return this.fID;
            }
            set
            {
                SetPropertyValue<int>("ID", ref this.fID, value);
            }
        }

        public DateTime EffectiveFrom
        {
            get
            {
                return this.fEffectiveFrom;
            }
            set
            {
                SetPropertyValue<DateTime>("EffectiveFrom", ref this.fEffectiveFrom, value);
            }
        }

        public DateTime? EffectiveTill
        {
            get
            {
                return this.fEffectiveTill;
            }
            set
            {
                SetPropertyValue<DateTime?>("EffectiveTill", ref this.fEffectiveTill, value);
            }
        }

        /// <summary>
        /// The name must match the association on SupplierBandRate.SupplierBand; GetCollection
        /// returns the rates whose SupplierBand is this band.
        /// </summary>
        [Association("SupplierBandRates")]
        public XPCollection<SupplierBandRate> Rates
        {
            get
            {
                return GetCollection<SupplierBandRate>("Rates");
            }
        }

        /// <summary>
        /// Pairs with a member of Supplier that carries the same "SupplierBands" name; changing
        /// this reference moves the band from one supplier's side to the other's.
        /// </summary>
        [Association("SupplierBands")]
        public Supplier Supplier
        {
            get
            {
                return this.fSupplier;
            }
            set
            {
                SetPropertyValue<Supplier>("Supplier", ref this.fSupplier, value);
            }
        }

        [Size(50)]
        public string Title
        {
            get
            {
                return this.fTitle;
            }
            set
            {
                SetPropertyValue<string>("Title", ref this.fTitle, value);
            }
        }


        public new static FieldsClass Fields
        {
            get
            {
                // Created once on first use and reused on every later call.
                if ((fFields == null))
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        public new class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// These constants must match the property names above, because GetNestedName turns
            /// them into the paths that criteria use.
            /// </summary>
            public const string IDFieldName = "ID";

            public const string EffectiveFromFieldName = "EffectiveFrom";

            public const string EffectiveTillFieldName = "EffectiveTill";

            public const string RatesFieldName = "Rates";

            public const string SupplierFieldName = "Supplier";

            public const string TitleFieldName = "Title";

            public FieldsClass()
            {
            }

            /// <summary>
            /// Other FieldsClass trees use this form to nest these names under their own reference
            /// property.
            /// </summary>
            public FieldsClass(string propertyName) :
                    base(propertyName)
            {
            }

            public DevExpress.Data.Filtering.OperandProperty ID
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(IDFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty EffectiveFrom
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(EffectiveFromFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty EffectiveTill
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(EffectiveTillFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Rates
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(RatesFieldName));
                }
            }

            /// <summary>
            /// Returns Supplier's own tree prefixed with "Supplier", so a Supplier property X is
            /// reached as the path "Supplier.X".
            /// </summary>
            public Supplier.FieldsClass Supplier
            {
                get
                {
                    return new Supplier.FieldsClass(this.GetNestedName(SupplierFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Title
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TitleFieldName));
                }
            }
        }
    }
}
