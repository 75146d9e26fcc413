/*
 * Stores one rate row of a SupplierBand in tblSupplierBandRate and exposes it through
 * IVendorServiceProductInfo. Besides its text columns and an optional sale category ID, each rate
 * carries a decimal multiplier that new rows start at 1. The SupplierBand reference pairs with
 * SupplierBand.Rates through the "SupplierBandRates" association, so one band owns many rates.
 * Every property writes through SetPropertyValue so the session sees each change. The static
 * Fields tree gives typed criteria paths and nests into SupplierBand.FieldsClass for the parent
 * band.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblSupplierBandRate")]
    public class SupplierBandRate : BaseObject, IVendorServiceProductInfo
    {

        /// <summary>
        /// The shared operand tree, which the Fields getter creates on first use.
        /// </summary>
        private static FieldsClass fFields;
        
        private string fCommissionRateGroup;
        
        private string fData1;
        
        private string fData2;
        
        private string fData3;
        
        private string fData4;
        
        private string fData5;
        
        private string fGroup;
        
        private int fID;
        
        /// <summary>
        /// A decimal holds a factor such as 1.15 exactly, with no binary rounding.
        /// </summary>
        private decimal fMultiplier;
        
        private SupplierBand fSupplierBand;
        
        private string fTitle;
        private string fComment;
        /// <summary>
        /// Nullable, so a rate need not name a sale category; it holds only the ID, not a reference
        /// object.
        /// </summary>
        private int? fSaleCategoryId;

        public SupplierBandRate(DevExpress.Xpo.UnitOfWork session) : 
                base(session)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not when it loads stored
        /// rows, so only new rates get Multiplier 1; loaded rows keep their stored value, including
        /// 0.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
            // Without this line a new rate would start at the decimal default of 0.
            Multiplier = 1m;
        }

        /// <summary>
        /// Generated by the database on first save; a new rate reads 0 until it is committed.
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

        /// <summary>
        /// Title allows 100 characters, twice the 50 that SupplierBand allows for its title.
        /// </summary>
        [Size(100)]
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

        /// <summary>
        /// Comment is the widest text column here, at 255 characters.
        /// </summary>
        [Size(255)]
        public string Comment
        {
            get
            {
                return this.fComment;
            }
            set
            {
                SetPropertyValue<string>("Comment", ref this.fComment, value);
            }
        }

        /// <summary>
        /// CommissionRateGroup is capped at 50 characters, unlike the 100 that Group and the data
        /// strings allow.
        /// </summary>
        [Size(50)]
        public string CommissionRateGroup
        {
            get
            {
                return this.fCommissionRateGroup;
            }
            set
            {
                SetPropertyValue<string>("CommissionRateGroup", ref this.fCommissionRateGroup, value);
            }
        }

        /// <summary>
        /// Data1 to Data5 are five untyped 100-character strings with no checks here; what each one
        /// holds is set by the code that fills them.
        /// </summary>
        [Size(100)]
        public string Data1
        {
            get
            {
                return this.fData1;
            }
            set
            {
                SetPropertyValue<string>("Data1", ref this.fData1, value);
            }
        }

        [Size(100)]
        public string Data2
        {
            get
            {
                return this.fData2;
            }
            set
            {
                SetPropertyValue<string>("Data2", ref this.fData2, value);
            }
        }

        [Size(100)]
        public string Data3
        {
            get
            {
                return this.fData3;
            }
            set
            {
                SetPropertyValue<string>("Data3", ref this.fData3, value);
            }
        }

        [Size(100)]
        public string Data4
        {
            get
            {
                return this.fData4;
            }
            set
            {
                SetPropertyValue<string>("Data4", ref this.fData4, value);
            }
        }

        [Size(100)]
        public string Data5
        {
            get
            {
                return this.fData5;
            }
            set
            {
                SetPropertyValue<string>("Data5", ref this.fData5, value);
            }
        }

        [Size(100)]
        public string Group
        {
            get
            {
                return this.fGroup;
            }
            set
            {
                SetPropertyValue<string>("Group", ref this.fGroup, value);
            }
        }

        /// <summary>
        /// No range check: a zero or negative factor is stored as given.
        /// </summary>
        public decimal Multiplier
        {
            get
            {
                return this.fMultiplier;
            }
            set
            {
                SetPropertyValue<decimal>("Multiplier", ref this.fMultiplier, value);
            }
        }

        /// <summary>
        /// Must name the same association as SupplierBand.Rates; setting this adds the rate to the
        /// new band's Rates and removes it from the old band's Rates when those collections are
        /// loaded.
        /// </summary>
        [Association("SupplierBandRates")]
        public SupplierBand SupplierBand
        {
            get
            {
                return this.fSupplierBand;
            }
            set
            {
                SetPropertyValue<SupplierBand>("SupplierBand", ref this.fSupplierBand, value);
            }
        }

        public new static FieldsClass Fields
        {
            get
            {
                // Created once and reused, so every caller shares the same instance.
                if ((fFields == null))
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        /// <summary>
        /// Each property returns a new OperandProperty whose path is the constant below, prefixed
        /// when this tree is nested, so criteria can be built without string literals.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";

            public const string TitleFieldName = "Title";

            public const string CommentFieldName = "Comment";

            public const string CommissionRateGroupFieldName = "CommissionRateGroup";

            public const string Data1FieldName = "Data1";

            public const string Data2FieldName = "Data2";

            public const string Data3FieldName = "Data3";

            public const string Data4FieldName = "Data4";

            public const string Data5FieldName = "Data5";

            public const string GroupFieldName = "Group";

            public const string MultiplierFieldName = "Multiplier";

            public const string SupplierBandFieldName = "SupplierBand";

            /// <summary>
            /// SaleCategoryIdFieldName pairs with the SaleCategoryId property declared after this
            /// class, so a rename of that property must be carried into this constant.
            /// </summary>
            public const string SaleCategoryIdFieldName = "SaleCategoryId";

            public FieldsClass()
            {
            }

            /// <summary>
            /// With a prefix such as "Rate", every path below becomes "Rate.Title" and so on; the
            /// parameterless form gives the bare names.
            /// </summary>
            public FieldsClass(string propertyName) :
                    base(propertyName)
            {
            }

            /// <summary>
            /// Comparing an operand with a value, as in Fields.ID == 5, builds a binary criterion
            /// on that column, the same pattern the host uses with User.Fields.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty ID
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(IDFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Title
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TitleFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Comment
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(CommentFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty CommissionRateGroup
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(CommissionRateGroupFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data1
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data1FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data2
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data2FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data3
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data3FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data4
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data4FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data5
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data5FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Group
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(GroupFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Multiplier
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(MultiplierFieldName));
                }
            }

            /// <summary>
            /// Returns SupplierBand's own tree with the prefix "SupplierBand", so
            /// Fields.SupplierBand.Title is the path "SupplierBand.Title", and its Supplier member
            /// nests one level further as "SupplierBand.Supplier".
            /// </summary>
            public SupplierBand.FieldsClass SupplierBand
            {
                get
                {
                    return new SupplierBand.FieldsClass(this.GetNestedName(SupplierBandFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty SaleCategoryId
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(SaleCategoryIdFieldName));
                }
            }
        }

        /// <summary>
        /// The name is passed through nameof, so renaming the property keeps the change notice in
        /// step, unlike the string literals used above.
        /// </summary>
        public int? SaleCategoryId
        {
            get
            {
                return fSaleCategoryId;
            }
            set
            {
                SetPropertyValue(nameof(SaleCategoryId), ref fSaleCategoryId, value);
            }
        }
    }
}
