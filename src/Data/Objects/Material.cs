/*
 * Persists a material line (an XPO object stored in TransactionBase's table) with ordered,
 * back-ordered, arrived and from-stock quantities. Allocated, unallocated and awaiting amounts are
 * derived from these, in memory and through PersistentAlias for queries. Each line can link to a
 * sale, job, mobile contract, phone contract, purchase order, stock item, part and vendor. Setting
 * most links or prices makes the owning sale, contract or job recalculate its totals. Part and
 * vendor setters overwrite unit prices, so the order of assignment matters. Nullable Id properties
 * resolve objects by key through the session. The nested FieldsClass builds typed criteria paths
 * for all of these members.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Extensions;
using System.ComponentModel;
using System.Linq.Expressions;
using Expand;
using DevExpress.Xpo.Metadata;

namespace Expand.Data.Objects
{
    /// <summary>
    /// ParentTable mapping puts Material rows and columns into the table of its TransactionBase
    /// ancestor rather than into a table of their own.
    /// </summary>
    [MapInheritance(MapInheritanceType.ParentTable)]
    [LegacyType("M", "CostCode_Type")]
    [LegacyType("C", "CostCode_Type")]
    [Persistent]
    public class Material : TransactionBase
    {
        /// <summary>
        /// Builds criteria operands for Material members. Each name goes through GetNestedName with
        /// the path this instance was built with, so the same class serves both at the root and
        /// when nested under another object's path.
        /// </summary>
        public new class FieldsClass : TransactionBase.FieldsClass
        {
            /// <summary>
            /// The parameterless form is the root used by the static Fields. The string form takes
            /// a path prefix, in the same way this class passes GetNestedName("PurchaseOrder") into
            /// PurchaseOrder.FieldsClass.
            /// </summary>
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) :
                    base(propertyName)
            {
            }

            public OperandProperty QuantityOrdered
            {
                get
                {
                    return new OperandProperty(GetNestedName("QuantityOrdered"));
                }
            }
            public OperandProperty QuantityBackOrdered
            {
                get
                {
                    return new OperandProperty(GetNestedName("QuantityBackOrdered"));
                }
            }
            public OperandProperty QuantityArrived
            {
                get
                {
                    return new OperandProperty(GetNestedName("QuantityArrived"));
                }
            }
            public OperandProperty QuantityStock
            {
                get
                {
                    return new OperandProperty(GetNestedName("QuantityStock"));
                }
            }
            public OperandProperty QuantityAllocated
            {
                get
                {
                    return new OperandProperty(GetNestedName("QuantityAllocated"));
                }
            }
            public OperandProperty QuantityUnallocated
            {
                get
                {
                    return new OperandProperty(GetNestedName("QuantityUnallocated"));
                }
            }
            public OperandProperty QuantityAwaiting
            {
                get
                {
                    return new OperandProperty(GetNestedName("QuantityAwaiting"));
                }
            }
            public OperandProperty PartCost
            {
                get
                {
                    return new OperandProperty(GetNestedName("PartCost"));
                }
            }
            /// <summary>
            /// Constants give the plain field name wherever a string is needed, and the matching
            /// operand below is built from the same constant so the two cannot drift apart.
            /// </summary>
            public const string PartCodeFieldName = "PartCode";
            public OperandProperty PartCode
            {
                get
                {
                    return new OperandProperty(GetNestedName(PartCodeFieldName));
                }
            }
            public const string LinkedToFieldName = "LinkedTo";
            public OperandProperty LinkedTo
            {
                get
                {
                    return new OperandProperty(GetNestedName(LinkedToFieldName));
                }
            }
            /// <summary>
            /// Reference members return the related type's FieldsClass instead of an operand, so
            /// criteria can walk into that object's own members along the nested path.
            /// </summary>
            public PurchaseOrder.FieldsClass PurchaseOrder
            {
                get
                {
                    return new PurchaseOrder.FieldsClass(GetNestedName("PurchaseOrder"));
                }
            }
            public const string PurchaseOrderEtaCommentFieldName = "PurchaseOrderEtaComment";
            public OperandProperty PurchaseOrderEtaComment
            {
                get
                {
                    return new OperandProperty(GetNestedName(PurchaseOrderEtaCommentFieldName));
                }
            }
            public OperandProperty PurchaseOrderId
            {
                get
                {
                    return new OperandProperty(GetNestedName("PurchaseOrderId"));
                }
            }
            public StockItem.FieldsClass StockItem
            {
                get
                {
                    return new StockItem.FieldsClass(GetNestedName("StockItem"));
                }
            }
            public MobileContract.FieldsClass MobileContract
            {
                get
                {
                    return new MobileContract.FieldsClass(GetNestedName("MobileContract"));
                }
            }
            public OperandProperty MobileContractId
            {
                get
                {
                    return new OperandProperty(GetNestedName("MobileContractId"));
                }
            }
            public MobileContract.FieldsClass MobileContractPhone
            {
                get
                {
                    return new MobileContract.FieldsClass(GetNestedName("MobileContractPhone"));
                }
            }
            public OperandProperty MobileContractPhoneId
            {
                get
                {
                    return new OperandProperty(GetNestedName("MobileContractPhoneId"));
                }
            }
            public Job.FieldsClass Job
            {
                get
                {
                    return new Job.FieldsClass(GetNestedName("Job"));
                }
            }
            public OperandProperty JobId
            {
                get
                {
                    return new OperandProperty(GetNestedName("JobId"));
                }
            }
            public Sale.FieldsClass Sale
            {
                get
                {
                    return new Sale.FieldsClass(GetNestedName("Sale"));
                }
            }
            public OperandProperty SaleId
            {
                get
                {
                    return new OperandProperty(GetNestedName("SaleId"));
                }
            }
            public Part.FieldsClass Part
            {
                get
                {
                    return new Part.FieldsClass(GetNestedName("Part"));
                }
            }
            public const string VendorLegacyStringFieldName = "VendorLegacyString";
            public OperandProperty VendorLegacyString
            {
                get
                {
                    return new OperandProperty(GetNestedName(VendorLegacyStringFieldName));
                }
            }
            public Entity.FieldsClass Vendor
            {
                get
                {
                    return new Entity.FieldsClass(GetNestedName("Vendor"));
                }
            }
        }

        private static FieldsClass fFields;
        /// <summary>
        /// Created on first read and shared by every Material. 'new' hides TransactionBase.Fields,
        /// so Material code reaches the extra members as well as the inherited ones.
        /// </summary>
        public static new FieldsClass Fields
        {
            get
            {
                if (ReferenceEquals(fFields, null))
                {
                    fFields = new FieldsClass();
                }
                return fFields;
            }
        }

        private decimal fQuantityOrdered;
        public decimal QuantityOrdered
        {
            get
            {
                return fQuantityOrdered;
            }
            set
            {
                SetPropertyValue(Fields.QuantityOrdered, ref fQuantityOrdered, value);
                // QuantityAllocated has no setter and is summed from ordered and stock, so a
                // change notice is raised for it here by hand.
                OnChanged(Fields.QuantityAllocated);
            }
        }

        private decimal fQuantityBackOrdered;
        public decimal QuantityBackOrdered
        {
            get
            {
                return fQuantityBackOrdered;
            }
            set
            {
                SetPropertyValue(Fields.QuantityBackOrdered, ref fQuantityBackOrdered, value);
            }
        }

        private decimal fQuantityArrived;
        public decimal QuantityArrived
        {
            get
            {
                return fQuantityArrived;
            }
            set
            {
                SetPropertyValue(Fields.QuantityArrived, ref fQuantityArrived, value);
            }
        }

        private decimal fQuantityStock;
        public decimal QuantityStock
        {
            get
            {
                return fQuantityStock;
            }
            set
            {
                SetPropertyValue(Fields.QuantityStock, ref fQuantityStock, value);
                // Same reason as in QuantityOrdered: stock feeds the allocated sum.
                OnChanged(Fields.QuantityAllocated);
            }
        }

        /// <summary>
        /// The alias lets queries and filters compute the sum in the database, and IsNull turns a
        /// null result into 0. In memory, ordered 3 plus stock 2 gives 5.
        /// </summary>
        [PersistentAlias("IsNull(QuantityOrdered + QuantityStock,ToDecimal(0))")]
        public decimal QuantityAllocated
        {
            get
            {
                return QuantityOrdered + QuantityStock;
            }
        }

        /// <summary>
        /// Quantity comes from TransactionBase. With Quantity 10, ordered 3 and stock 2, allocated
        /// is 5 and unallocated is 5. A negative result means more was allocated than requested.
        /// </summary>
        [PersistentAlias("IsNull(Quantity - QuantityAllocated,ToDecimal(0))")]
        public decimal QuantityUnallocated
        {
            get
            {
                return Quantity - QuantityAllocated;
            }
        }

        /// <summary>
        /// Ordered 5 and arrived 2 leave 3 awaiting.
        /// </summary>
        [PersistentAlias("IsNull(QuantityOrdered - QuantityArrived,ToDecimal(0))")]
        public decimal QuantityAwaiting
        {
            get
            {
                return QuantityOrdered - QuantityArrived;
            }
        }

        /// <summary>
        /// Falls back to zero with no part, matching the IsNull in the alias.
        /// </summary>
        [PersistentAlias("IsNull(Part.UnitCostPrice,ToDecimal(0))")]
        public decimal PartCost
        {
            get
            {
                if (Part != null)
                {
                    return Part.UnitCostPrice;
                }
                else
                {
                    return decimal.Zero;
                }
            }
        }

        /// <summary>
        /// Returns an empty string when no part is set. ToString and the "Part isn't entered" check
        /// in OnGetPropertyError both rely on this.
        /// </summary>
        [PersistentAlias("Part.Code")]
        public string PartCode
        {
            get
            {
                if (Part != null)
                {
                    return Part.Code;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Takes the first link present in a fixed order (sale, job, mobile contract, phone
        /// contract) and otherwise gives "Stock". SaleId 12 with JobId 4 gives "S12". Both contract
        /// links use the prefix C. The alias repeats the same order, so filtering on LinkedTo
        /// matches what the getter shows.
        /// </summary>
        [PersistentAlias("Iif(Not IsNull(SaleId),Concat('S',ToStr(SaleId)),Iif(Not IsNull(JobId),Concat('J',ToStr(JobId)),Iif(Not IsNull(MobileContractId),Concat('C', ToStr(MobileContractId)),Iif(Not IsNull(MobileContractPhoneId),Concat('C',ToStr(MobileContractPhoneId)),'Stock'))))")]
        public string LinkedTo
        {
            get
            {
                if (SaleId.HasValue)
                {
                    return "S" + SaleId.Value.ToString();
                }
                if (JobId.HasValue)
                {
                    return "J" + JobId.Value.ToString();
                }
                if (MobileContractId.HasValue)
                {
                    return "C" + MobileContractId.Value.ToString();
                }
                if (MobileContractPhoneId.HasValue)
                {
                    return "C" + MobileContractPhoneId.Value.ToString();
                }
                return "Stock";
            }
        }

        /// <summary>
        /// Stored in column POID and loaded on first access because of Delayed. The association
        /// pairs it with the purchase order's materials collection.
        /// </summary>
        [Persistent("POID"), DelayedAttribute()]
        [Association("PurchaseOrder-Materials")]
        public PurchaseOrder PurchaseOrder
        {
            get
            {
                return GetDelayedPropertyValue<PurchaseOrder>(Fields.PurchaseOrder);
            }
            set
            {
                SetDelayedPropertyValue(Fields.PurchaseOrder, value);
            }
        }

        [PersistentAlias("PurchaseOrder.EtaComment")]
        public string PurchaseOrderEtaComment
        {
            get
            {
                if (PurchaseOrder != null)
                {
                    return PurchaseOrder.EtaComment;
                }
                else
                {
                    return "";
                }
            }
        }

        [PersistentAlias("PurchaseOrder.ID")]
        public int? PurchaseOrderId
        {
            get
            {
                // Reads the key through GetRawId rather than through the PurchaseOrder property.
                return GetRawId<int?>(Fields.PurchaseOrder);
            }
            set
            {
                // When IsReady() is false the assignment is dropped, and the reference is left as
                // it was. Otherwise a key is loaded through Session.GetObjectByKey and a null
                // clears the link.
                if (IsReady() == true)
                {
                    if (value.HasValue)
                    {
                        PurchaseOrder = Session.GetObjectByKey<PurchaseOrder>(value.Value);
                    }
                    else
                    {
                        PurchaseOrder = null;
                    }
                }
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        private StockItem _stockItem;
        public StockItem StockItem
        {
            get { return _stockItem; }
            set
            {
                // The previous item is kept so that its back-reference can be cleared after the
                // new value is stored.
                StockItem oldLinkedOrder = _stockItem;

                SetPropertyValue<StockItem>(Fields.StockItem.PropertyName, ref _stockItem, value);

                // Both checks skip the write when the other side already points correctly. This
                // keeps StockItem.Material and this property in step without writing a value that
                // is already in place.
                if (IsReady() && oldLinkedOrder != null && oldLinkedOrder.Material == this)
                {
                    oldLinkedOrder.Material = null;
                }
                if (IsReady() && StockItem != null && StockItem.Material != this)
                {
                    StockItem.Material = this;
                }
            }
        }

        /// <summary>
        /// After the base notification, and only when IsReady() is true, this pushes recalculation
        /// to the owner. A change to either total price or Quantity updates just one owner, chosen
        /// in the order Sale, then MobileContract, then Job. Replacing the Sale or Job link updates
        /// the newly assigned owner.
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
            if (IsReady() == true)
            {
                if (propertyName == Fields.TotalSellPrice.PropertyName ||
                    propertyName == Fields.TotalCostPrice.PropertyName ||
                    propertyName == Fields.Quantity.PropertyName)
                {
                    if (Sale != null)
                    {
                        Sale.UpdateMaterialPrice();
                    }
                    else if (MobileContract != null)
                    {
                        MobileContract.UpdateAccessoryPrices();
                    }
                    else if (Job != null)
                    {
                        Job.UpdateMaterialsTotalAmounts(true);
                    }
                }
                else if (propertyName == Fields.Sale.PropertyName)
                {
                    if (Sale != null)
                    {
                        Sale.UpdateMaterialPrice();
                    }
                }
                else if (propertyName == Fields.Job.PropertyName)
                {
                    if (Job != null)
                    {
                        Job.UpdateMaterialsTotalAmounts(true);
                    }
                }
            }
        }

        /// <summary>
        /// Stored in column ContractID and loaded lazily. SetTransactionType("") runs on every
        /// assignment, even before IsReady(), unlike the Job and Sale setters.
        /// </summary>
        [Persistent("ContractID"), DelayedAttribute()]
        [Association("MobileContract-Materials")]
        public MobileContract MobileContract
        {
            get
            {
                return GetDelayedPropertyValue<MobileContract>(Fields.MobileContract);
            }
            set
            {
                SetDelayedPropertyValue(Fields.MobileContract, value);
                SetTransactionType("");
            }
        }

        [PersistentAlias("MobileContract.ID")]
        public int? MobileContractId
        {
            get
            {
                return GetRawId<int?>(Fields.MobileContract);
            }
            set
            {
                if (IsReady() == true)
                {
                    if (value.HasValue)
                    {
                        MobileContract = Session.GetObjectByKey<MobileContract>(value.Value);
                    }
                    else
                    {
                        MobileContract = null;
                    }
                }
            }
        }

        /// <summary>
        /// It has no Persistent or Association attribute, so XPO maps it under its property name
        /// and no collection on MobileContract pairs with it.
        /// </summary>
        [DelayedAttribute()]
        public MobileContract MobileContractPhone
        {
            get
            {
                return GetDelayedPropertyValue<MobileContract>(Fields.MobileContractPhone);
            }
            set
            {
                SetDelayedPropertyValue(Fields.MobileContractPhone, value);
            }
        }

        [PersistentAlias("MobileContractPhone.ID")]
        public int? MobileContractPhoneId
        {
            get
            {
                return GetRawId<int?>(Fields.MobileContractPhone);
            }
            set
            {
                // Follows the same IsReady() gate and key lookup as PurchaseOrderId.
                if (IsReady() == true)
                {
                    if (value.HasValue)
                    {
                        MobileContractPhone = Session.GetObjectByKey<MobileContract>(value.Value);
                    }
                    else
                    {
                        MobileContractPhone = null;
                    }
                }
            }
        }

        /// <summary>
        /// Stored in column ServiceID. The setter sets the transaction type and recalculates the
        /// job with argument false only when IsReady() holds and a job is assigned. Clearing the
        /// link does neither.
        /// </summary>
        [Persistent("ServiceID"), DelayedAttribute()]
        [Association("Job-Materials")]
        public Job Job
        {
            get
            {
                return GetDelayedPropertyValue<Job>(Fields.Job);
            }
            set
            {
                SetDelayedPropertyValue(Fields.Job, value);

                if (IsReady() & Job != null)
                {
                    SetTransactionType("");
                    Job.UpdateMaterialsTotalAmounts(false);
                }
            }
        }

        [PersistentAlias("Job.ID")]
        public int? JobId
        {
            get
            {
                return GetRawId<int?>(Fields.Job);
            }
            set
            {
                // Assigns through the Job property, so the job recalculation in its setter runs as
                // well.
                if (IsReady() == true)
                {
                    if (value.HasValue)
                    {
                        Job = Session.GetObjectByKey<Job>(value.Value);
                    }
                    else
                    {
                        Job = null;
                    }
                }
            }
        }

        /// <summary>
        /// Tells the owner before the row goes. A sale recalculates material price, a contract
        /// recalculates accessory prices, and a phone contract drops its PhoneMaterial. Only the
        /// first of these that is set is handled.
        /// </summary>
        protected override void OnDeleting()
        {
            base.OnDeleting();
            if (Sale != null)
            {
                Sale.UpdateMaterialPrice();
            }
            else if (MobileContract != null)
            {
                MobileContract.UpdateAccessoryPrices();
            }
            else if (MobileContractPhone != null)
            {
                MobileContractPhone.PhoneMaterial = null;
            }
        }

        /// <summary>
        /// Stored in column SaleID. The setter's guard tests IsLoading rather than IsReady().
        /// </summary>
        [Persistent("SaleID"), DelayedAttribute()]
        [Association("Sale-Materials")]
        public Sale Sale
        {
            get
            {
                return GetDelayedPropertyValue<Sale>(Fields.Sale);
            }
            set
            {
                SetDelayedPropertyValue(Fields.Sale, value);
                if (IsLoading == false & Sale != null)
                {
                    SetTransactionType("");
                    // For a commission sale the sell price is zeroed before UpdateMaterialPrice
                    // runs, so the recalculated sale total leaves this line's sell price out.
                    if (Sale.Category != null && Sale.Category.IsCommissionSale == true)
                    {
                        UnitSellPrice = decimal.Zero;
                    }
                    Sale.UpdateMaterialPrice();
                }
            }
        }

        [PersistentAlias("Sale.ID")]
        public int? SaleId
        {
            get
            {
                return GetRawId<int?>(Fields.Sale);
            }
            set
            {
                if (IsReady() == true)
                {
                    if (value.HasValue)
                    {
                        // Goes through the Sale property, so the commission-sale zeroing and the
                        // price update in its setter apply.
                        Sale = Session.GetObjectByKey<Sale>(value.Value);
                    }
                    else
                    {
                        Sale = null;
                    }
                }
            }
        }

        /// <summary>
        /// The session given here becomes the Session used by the Id setters for key lookups.
        /// </summary>
        public Material(UnitOfWork Session) : base(Session) { }

        private Part fPart;
        public Part Part
        {
            get
            {
                return fPart;
            }
            set
            {
                SetPropertyValue(Fields.Part, ref fPart, value);
                // With IsReady() true, clearing the part also clears the phone contract's
                // StockItem and zeroes both unit prices. Setting a part copies its taxable flag
                // and description. Prices come from the part only when no Vendor is set; with a
                // vendor they become zero.
                if (IsReady() == true)
                {
                    if (Part == null)
                    {
                        if (MobileContractPhone != null)
                        {
                            MobileContractPhone.StockItem = null;
                        }
                        UnitCostPrice = decimal.Zero;
                        UnitSellPrice = decimal.Zero;
                    }
                    else
                    {
                        IsTaxable = Part.IsTaxable;
                        Description = Part.Description;
                        if (Vendor == null)
                        {
                            UnitCostPrice = Part.UnitCostPrice;
                            UnitSellPrice = Part.UnitSellPrice;
                        }
                        else
                        {
                            UnitCostPrice = decimal.Zero;
                            UnitSellPrice = decimal.Zero;
                        }
                    }
                    // PartCode and PartCost are read through Part and have no setters, so their
                    // change notices are raised here.
                    OnChanged(Fields.PartCode);
                    OnChanged(Fields.PartCost);
                }
            }
        }

        /// <summary>
        /// Stored in column VendorID with a size of 200 and hidden from property browsing.
        /// </summary>
        private string fVendorLegacyString;
        [Size(200)]
        [Persistent("VendorID"), Browsable(false)]
        public string VendorLegacyString
        {
            get
            {
                return fVendorLegacyString;
            }
            set
            {
                SetPropertyValue(Fields.VendorLegacyString, ref fVendorLegacyString, value);
                // When not loading, a non-empty string together with a part copies the part's
                // prices. Anything else zeroes them. This is the opposite rule to the Vendor
                // setter, where a null vendor restores part prices.
                if (IsLoading == false)
                {
                    if (!string.IsNullOrEmpty(VendorLegacyString) && Part != null)
                    {
                        UnitSellPrice = Part.UnitSellPrice;
                        UnitCostPrice = Part.UnitCostPrice;
                    }
                    else
                    {
                        UnitSellPrice = decimal.Zero;
                        UnitCostPrice = decimal.Zero;
                    }
                }
            }
        }

        private Vendor fVendor;
        public Vendor Vendor
        {
            get
            {
                return fVendor;
            }
            set
            {
                SetPropertyValue(Fields.Vendor.PropertyName, ref fVendor, value);
                // Clearing the vendor while a part is set restores the part's sell and cost
                // prices. Assigning a vendor, or having no part, sets both to zero. This matches
                // the rule in the Part setter.
                if (IsReady() == true)
                {
                    if (Vendor == null && Part != null)
                    {
                        UnitSellPrice = Part.UnitSellPrice;
                        UnitCostPrice = Part.UnitCostPrice;
                    }
                    else
                    {
                        UnitSellPrice = decimal.Zero;
                        UnitCostPrice = decimal.Zero;
                    }
                }
            }
        }

        public override string ToString()
        {
            // Shows an empty string when no part is set.
            return PartCode;
        }

        #region Standard OnGetPropertyError method
        /// <summary>
        /// Fills in error details for one property at a time, which DevExpress editors show as
        /// critical errors or warnings. Only one of the first four branches runs, but the combined
        /// check at the end can overwrite its message.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            if (Fields.PartCode.Is(propertyName))
            {
                if (string.IsNullOrEmpty(PartCode))
                {
                    info.ErrorText = "Part isn't entered";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
            else if (Fields.Quantity.Is(propertyName))
            {
                // A zero quantity is critical. A sign mismatch is only a warning: Quantity -5 with
                // allocated 2 warns, and so does Quantity 4 with allocated -1.
                if (Quantity == decimal.Zero)
                {
                    info.ErrorText = "Quantity is zero, must be lower or greater than zero";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
                else if ((Quantity >= decimal.Zero && QuantityAllocated < decimal.Zero) || (Quantity < decimal.Zero && QuantityAllocated > decimal.Zero))
                {
                    {
                        info.ErrorText = "Quantity mismatch, you have over ordered/backordered/allocated quantities please check these values";
                        info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                    }
                }
            }
            else if (Fields.QuantityAllocated.Is(propertyName))
            {
                // With Quantity 10 and allocated 12 this is critical. With Quantity -5, allocated
                // -7 is critical, because for negative values "over" means further below zero.
                if ((Quantity >= decimal.Zero && QuantityAllocated > Quantity) || (Quantity < decimal.Zero && QuantityAllocated < Quantity))
                {
                    info.ErrorText = "Quantity mismatch, you have over ordered/backordered/allocated quantities please check these values";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
            else if (Fields.QuantityOrdered.Is(propertyName))
            {
                // Ordered 5 with arrived 3 and back-ordered 3 gives 6 > 5, which is critical.
                if ((QuantityArrived + QuantityBackOrdered) > QuantityOrdered)
                {
                    info.ErrorText = "Quantity mismatch, you cannot have more arriving/backordered than originally ordered";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
            // The non-short-circuit | binds tighter than &&, so the sum test applies to all three
            // fields and its error replaces any earlier message. For negative quantities the sum
            // must not fall below Quantity.
            if (Fields.QuantityOrdered.Is(propertyName) |
                Fields.QuantityStock.Is(propertyName) |
                Fields.Quantity.Is(propertyName) && ((Quantity >= decimal.Zero && (QuantityOrdered + QuantityStock) > Quantity) || (Quantity < decimal.Zero && (QuantityOrdered + QuantityStock) < Quantity)))
            {
                // With Quantity 10, ordered 6 and stock 5, the sum 11 exceeds 10. This sets the
                // error for QuantityOrdered, QuantityStock and Quantity alike.
                info.ErrorText = "Quantity mismath, you cannot have more ordered/from stock then originally requested";
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            }
        }
        #endregion
    }
}
