using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Linq;
using Expand.Attributes.Data;

using Expand.Data;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Maps the class to the tblPurchaseOrder table; properties without a Persistent attribute use
    /// their own names as column names.
    /// </summary>
    [Persistent("tblPurchaseOrder")]
    public class PurchaseOrder : BaseObject
    {

        /// <summary>
        /// Backing field for PaymentType; the class assigns it only in AfterConstruction, and
        /// callers may change it afterwards.
        /// </summary>
        PurchaseOrderPaymentType fPaymentType;
        public PurchaseOrderPaymentType PaymentType
        {
            get { return fPaymentType; }
            set { SetPropertyValue(nameof(PaymentType), ref fPaymentType, value); }
        }
        /// <summary>
        /// The same association name must appear on the Material side for XPO to pair the two ends;
        /// the collection is loaded through GetCollection on first access.
        /// </summary>
        [Association("PurchaseOrder-Materials")]
        public XPCollection<Material> Materials
        {
            get => GetCollection<Material>(nameof(Materials));
        }
        /// <summary>
        /// The unit of work passed here becomes the session that owns this object and its loaded
        /// references.
        /// </summary>
        public PurchaseOrder(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// XPO calls AfterConstruction for newly created objects but not for ones loaded from the
        /// database, so these defaults never overwrite stored values.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            // Without a session there is nothing to look up defaults from, so Status and
            // PaymentType stay null on that path.
            if(ISession != null)
            {
                Status = ISession.GetDefault<PurchaseOrderStatus>();
                PaymentType = ISession.GetDefault<PurchaseOrderPaymentType>();
            }
        }

        int fID;
        /// <summary>
        /// Key(true) makes XPO generate the key when the object is saved; until then ID holds the
        /// int default 0, which is what RefID falls back to for an unsaved order.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }


        string fEtaComment;
        public string EtaComment
        {
            get { return fEtaComment; }
            set { SetPropertyValue(nameof(EtaComment), ref fEtaComment, value); }
        }



        #region Order Placed By
        /// <summary>
        /// Backing field for BillTo; the Persistent attribute on the property stores the dealer
        /// reference in the BillingID column.
        /// </summary>
        Dealer fBillTo;
        /// <summary>
        /// Store that placed the purchase order
        /// </summary>
        [Persistent("BillingID")]
        public Dealer BillTo
        {
            get
            {
                return fBillTo;

            }
            set
            {
                // The value is stored first because the copy block below reads BillTo through the
                // getter, which returns this field.
                SetPropertyValue(nameof(BillTo), ref fBillTo, value);
                // The copy runs on every assignment that passes both checks, even if the same
                // dealer is assigned again. Assigning null leaves the previously copied BillTo*
                // values as they were. The copy is skipped while IsReady() returns false.
                if (IsReady() && BillTo != null)
                {
                    // Billing details come from the dealer's Postal* address and Purchasing*
                    // contact fields, unlike ShipTo, which uses the physical address and store
                    // contact.
                    BillToAddress1 = BillTo.PostalAddress1;
                    BillToAddress2 = BillTo.PostalAddress2;
                    BillToSuburb = BillTo.PostalSuburb;
                    BillToState = BillTo.PostalState;
                    BillToPostCode = BillTo.PostalPostCode;
                    BillToABN = BillTo.ABN;
                    BillToCompany = BillTo.TradingName;
                    BillToContact = BillTo.PurchasingContact;
                    BillToEMail = BillTo.PurchasingEmail;
                    BillToFax = BillTo.PurchasingFax;
                    BillToPhone = BillTo.PurchasingPhone;
                }
            }
        }

        string fBillToABN;
        [Size(50)]
        public string BillToABN
        {
            get { return fBillToABN; }
            set { SetPropertyValue(nameof(BillToABN), ref fBillToABN, value); }
        }

        string fBillToAddress1;
        [Size(200)]
        public string BillToAddress1
        {
            get { return fBillToAddress1; }
            set { SetPropertyValue(nameof(BillToAddress1), ref fBillToAddress1, value); }
        }

        string fBillToAddress2;
        [Size(200)]
        public string BillToAddress2
        {
            get { return fBillToAddress2; }
            set { SetPropertyValue(nameof(BillToAddress2), ref fBillToAddress2, value); }
        }

        /// <summary>
        /// The alias lets queries filter and sort on this combined line, while the getter below
        /// produces the same layout for loaded objects.
        /// </summary>
        [PersistentAlias("Concat(BillToSuburb, ', ', BillToState,' ',BillToPostCode)")]
        public string BillToAddress3
        {
            // Null parts concatenate as empty strings, so Suburb null, State "VIC", PostCode
            // "3000" gives ", VIC 3000".
            get { return BillToSuburb + ", " + BillToState + " " + BillToPostCode; }
        }

        string fBillToCompany;
        public string BillToCompany
        {
            get { return fBillToCompany; }
            set { SetPropertyValue(nameof(BillToCompany), ref fBillToCompany, value); }
        }

        string fBillToContact;
        [Size(50)]
        public string BillToContact
        {
            get { return fBillToContact; }
            set { SetPropertyValue(nameof(BillToContact), ref fBillToContact, value); }
        }

        string fBillToEMail;
        [Size(50)]
        public string BillToEMail
        {
            get { return fBillToEMail; }
            set { SetPropertyValue(nameof(BillToEMail), ref fBillToEMail, value); }
        }

        string fBillToFax;
        [Size(50)]
        public string BillToFax
        {
            get { return fBillToFax; }
            set { SetPropertyValue(nameof(BillToFax), ref fBillToFax, value); }
        }

        string fBillToPhone;
        [Size(50)]
        public string BillToPhone
        {
            get { return fBillToPhone; }
            set { SetPropertyValue(nameof(BillToPhone), ref fBillToPhone, value); }
        }

        string fBillToPostCode;
        [Size(50)]
        public string BillToPostCode
        {
            get { return fBillToPostCode; }
            set { SetPropertyValue(nameof(BillToPostCode), ref fBillToPostCode, value); }
        }

        string fBillToState;
        [Size(50)]
        public string BillToState
        {
            get { return fBillToState; }
            set { SetPropertyValue(nameof(BillToState), ref fBillToState, value); }
        }

        string fBillToSuburb;
        public string BillToSuburb
        {
            get { return fBillToSuburb; }
            set { SetPropertyValue(nameof(BillToSuburb), ref fBillToSuburb, value); }
        }

        /// <summary>
        /// No backing field: the alias serves queries and the getter builds the value in memory
        /// from the current ShipTo* fields.
        /// </summary>
        [PersistentAlias("Concat([ShipToAddress1], ' ', [ShipToAddress2], ', ', [ShipToSuburb], ' ', [ShipToState], ' ', [ShipToPostCode])")]
        public string ShipToFullAddress
        {
            get
            {
                // Null or empty Address1 and Address2 become "" and are joined with no separator.
                // For example, "1 Main St", null, "Town", "NSW", "2000" gives "1 Main St, Town NSW
                // 2000".
                return $"{(string.IsNullOrEmpty(ShipToAddress1) ? "" : ShipToAddress1)}{(string.IsNullOrEmpty(ShipToAddress2) ? "" : ShipToAddress2)}, {ShipToSuburb} {ShipToState} {ShipToPostCode}";
            }
        }
        #endregion

        #region Deliverd To
        /// <summary>
        /// Backing field for ShipTo, stored in the SiteID column by the Persistent attribute on the
        /// property.
        /// </summary>
        Dealer fSiteID;
        [Persistent("SiteID")]
        public Dealer ShipTo
        {
            get
            {
                return fSiteID;

            }
            set
            {
                // Stored before the copy block for the same reason as in BillTo: the checks below
                // read the new value through the getter.
                SetPropertyValue(nameof(ShipTo), ref fSiteID, value);

                // Same guard as BillTo. A null dealer or a false IsReady() leaves the existing
                // ShipTo* values untouched.
                if (IsReady() && ShipTo != null)
                {
                    ShipToAddress1 = ShipTo.Address1;
                    ShipToAddress2 = ShipTo.Address2;
                    ShipToSuburb = ShipTo.Suburb;
                    ShipToState = ShipTo.State;
                    ShipToPostCode = ShipTo.PostCode;
                    ShipToCompany = ShipTo.TradingName;
                    ShipToContact = ShipTo.StoreContact;
                    ShipToPhone = ShipTo.StorePhone;
                }
            }
        }

        string fShipToAddress1;
        [Size(200)]
        public string ShipToAddress1
        {
            get { return fShipToAddress1; }
            set { SetPropertyValue(nameof(ShipToAddress1), ref fShipToAddress1, value); }
        }

        string fShipToAddress2;
        [Size(200)]
        public string ShipToAddress2
        {
            get { return fShipToAddress2; }
            set { SetPropertyValue(nameof(ShipToAddress2), ref fShipToAddress2, value); }
        }

        /// <summary>
        /// Same pattern as BillToAddress3, built from the delivery fields; the getter turns nulls
        /// into empty text.
        /// </summary>
        [PersistentAlias("Concat(ShipToSuburb,', ',ShipToState,' ',ShipToPostCode)")]
        public string ShipToAddress3
        {
            get { return ShipToSuburb + ", " + ShipToState + " " + ShipToPostCode; }
        }
        string fShipToCompany;
        public string ShipToCompany
        {
            get { return fShipToCompany; }
            set { SetPropertyValue(nameof(ShipToCompany), ref fShipToCompany, value); }
        }

        string fShipToContact;
        [Size(200)]
        public string ShipToContact
        {
            get { return fShipToContact; }
            set { SetPropertyValue(nameof(ShipToContact), ref fShipToContact, value); }
        }

        string fShipToPhone;
        [Size(50)]
        public string ShipToPhone
        {
            get { return fShipToPhone; }
            set { SetPropertyValue(nameof(ShipToPhone), ref fShipToPhone, value); }
        }

        string fShipToPostCode;
        [Size(50)]
        public string ShipToPostCode
        {
            get { return fShipToPostCode; }
            set { SetPropertyValue(nameof(ShipToPostCode), ref fShipToPostCode, value); }
        }

        string fShipToState;
        [Size(50)]
        public string ShipToState
        {
            get { return fShipToState; }
            set { SetPropertyValue(nameof(ShipToState), ref fShipToState, value); }
        }

        string fShipToSuburb;
        public string ShipToSuburb
        {
            get { return fShipToSuburb; }
            set { SetPropertyValue(nameof(ShipToSuburb), ref fShipToSuburb, value); }
        }
        #endregion

        bool fConfirmed;
        public bool Confirmed
        {
            get { return fConfirmed; }
            set { SetPropertyValue(nameof(Confirmed), ref fConfirmed, value); }
        }



        /// <summary>
        /// The alias lets a query compute the total in the database from the related Materials rows
        /// without loading them.
        /// </summary>
        [PersistentAlias("Materials[].Sum(TotalCostPrice)")]
        public decimal TotalAmount
        {
            get
            {
                // In memory this enumerates the Materials collection, loading it if needed, and
                // sums each item's TotalCostPrice. An order with no materials totals 0.
                return Materials.Sum(item => item.TotalCostPrice);
            }
        }


        DateTime fRefDate;
        /// <summary>
        /// Values pass through this converter between the property and the stored column, so the
        /// stored form may differ from the DateTime the code sees.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime RefDate
        { 
            get { return fRefDate; }
            set { SetPropertyValue(nameof(RefDate), ref fRefDate, value); }
        }



        string fRefID;
        /// <summary>
        /// Optional human readable ID for the Purchase Order
        /// </summary>
        [Size(200)]
        public string RefID
        {
            get
            {
                // An unset or empty reference falls back to the numeric key, so ID 42 with no
                // stored RefID reads as "42". The stored field itself stays empty.
                if (string.IsNullOrEmpty(fRefID))
                {
                    return ID.ToString();
                }
                return fRefID;

            }
            set
            {
                SetPropertyValue(nameof(RefID), ref fRefID, value);
            }
        }

        string fRefMemo;
        /// <summary>
        /// Memo line on the purchase order
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string RefMemo
        {
            get { return fRefMemo; }
            set { SetPropertyValue(nameof(RefMemo), ref fRefMemo, value); }
        }

        PurchaseOrderStatus fStatus;
        /// <summary>
        /// Stored in the RefStatus column with an index, so criteria on Status can use the index.
        /// </summary>
        [PersistentAttribute("RefStatus"), IndexedAttribute()]
        public PurchaseOrderStatus Status
        {
            get
            {
                return fStatus;


            }
            set
            {
                SetPropertyValue(nameof(Status), ref fStatus, value);
            }
        }
        string fSentHow;
        [Size(50)]
        public string SentHow
        {
            get { return fSentHow; }
            set { SetPropertyValue(nameof(SentHow), ref fSentHow, value); }
        }

        DateTime fSentOn;
        public DateTime SentOn
        {
            get { return fSentOn; }
            set { SetPropertyValue(nameof(SentOn), ref fSentOn, value); }
        }

        Job fJob;
        /// <summary>
        /// The Job reference is stored in the ServiceID column.
        /// </summary>
        [PersistentAttribute("ServiceID")]
        public Job Job
        {
            get => fJob;
            set => SetPropertyValue(nameof(Job), ref fJob, value);
        }
        /// <summary>
        /// Where the components are beeing picked up
        /// </summary>
        Supplier fSupplier;

        /// <summary>
        /// The Supplier reference is stored in the SupplierID column.
        /// </summary>
        [PersistentAttribute("SupplierID")]
        public Supplier Supplier
        {
            get => fSupplier;
            set => SetPropertyValue(nameof(Supplier), ref fSupplier, value);
        }


        /// <summary>
        /// Returns RefID, so an order without its own reference displays as its numeric ID.
        /// </summary>
        public override string ToString()
        {
            return RefID;
        }

        /// <summary>
        /// Shared across all purchase orders; created on first access to Fields and reused
        /// afterwards.
        /// </summary>
        static FieldsClass fFields;
        public static new FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        /// <summary>
        /// Each property returns a new operand or nested FieldsClass built from a name passed
        /// through GetNestedName, so criteria can be written against typed members instead of raw
        /// strings.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// The *FieldName constants hold the bare property names for use where a plain string
            /// is needed.
            /// </summary>
            public const string MaterialsFieldName = nameof(Materials);
            public const string EtaCommentFieldName= nameof(EtaComment);

            public const string BillToABNFieldName = nameof(BillToABN);
            public const string BillToAddress1FieldName = nameof(BillToAddress1);
            public const string BillToAddress2FieldName = nameof(BillToAddress2);
            public const string BillToAddress3FieldName = nameof(BillToAddress3);
            public const string BillToCompanyFieldName = nameof(BillToCompany);
            public const string BillToContactFieldName = nameof(BillToContact);
            public const string BillToEMailFieldName = nameof(BillToEMail);
            public const string BillToFaxFieldName = nameof(BillToFax);
            public const string BillToPhoneFieldName = nameof(BillToPhone);
            public const string BillToPostCodeFieldName = nameof(BillToPostCode);
            public const string BillToStateFieldName = nameof(BillToState);
            public const string BillToSuburbFieldName = nameof(BillToSuburb);



            public const string ShipToFullAddressFieldName = nameof(ShipToFullAddress);

            public const string ShipToAddress1FieldName = nameof(ShipToAddress1);
            public const string ShipToAddress2FieldName = nameof(ShipToAddress2);
            public const string ShipToAddress3FieldName = nameof(ShipToAddress3);
            public const string ShipToCompanyFieldName = nameof(ShipToCompany);
            public const string ShipToContactFieldName = nameof(ShipToContact);
            public const string ShipToPhoneFieldName = nameof(ShipToPhone);
            public const string ShipToPostCodeFieldName = nameof(ShipToPostCode);
            public const string ShipToStateFieldName = nameof(ShipToState);
            public const string ShipToSuburbFieldName = nameof(ShipToSuburb);



            public const string RefIDFieldName = nameof(RefID);
            public const string RefMemoFieldName = nameof(RefMemo);
            public const string SentHowFieldName = nameof(SentHow);
            public FieldsClass() { }
            /// <summary>
            /// This constructor takes a property name so that another class's FieldsClass can embed
            /// this one under that property, the way BillTo below embeds Dealer.FieldsClass.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }


            /// <summary>
            /// Operand over the Materials collection, the same collection TotalAmount's alias
            /// aggregates.
            /// </summary>
            public OperandProperty Materials
            {
                get => new OperandProperty(GetNestedName(MaterialsFieldName));
            }

            /// <summary>
            /// Reference properties return the related type's FieldsClass rather than a plain
            /// operand, so paths such as Fields.PaymentType.Title can be chained.
            /// </summary>
            public PurchaseOrderPaymentType.FieldsClass PaymentType
            {
                get => new PurchaseOrderPaymentType.FieldsClass(GetNestedName(nameof(PaymentType)));
            }


            public OperandProperty ID
            {
                get => new OperandProperty(GetNestedName(nameof(ID)));
            }

            public OperandProperty EtaComment
            {
                get => new OperandProperty(GetNestedName(EtaCommentFieldName));
            }


            public Dealer.FieldsClass BillTo
            {
                get => new Dealer.FieldsClass(GetNestedName(nameof(BillTo)));
            }

            public OperandProperty BillToABN
            {
                get => new OperandProperty(GetNestedName(BillToABNFieldName));
            }

            public OperandProperty BillToAddress1
            {
                get => new OperandProperty(GetNestedName(BillToAddress1FieldName));
            }

            public OperandProperty BillToAddress2
            {
                get => new OperandProperty(GetNestedName(BillToAddress2FieldName));
            }

            public OperandProperty BillToAddress3
            {
                get => new OperandProperty(GetNestedName(BillToAddress3FieldName));
            }

            public OperandProperty BillToCompany
            {
                get => new OperandProperty(GetNestedName(BillToCompanyFieldName));
            }

            public OperandProperty BillToContact
            {
                get => new OperandProperty(GetNestedName(BillToContactFieldName));
            }

            public OperandProperty BillToEMail
            {
                get => new OperandProperty(GetNestedName(BillToEMailFieldName));
            }

            public OperandProperty BillToFax
            {
                get => new OperandProperty(GetNestedName(BillToFaxFieldName));
            }

            public OperandProperty BillToPhone
            {
                get => new OperandProperty(GetNestedName(BillToPhoneFieldName));
            }

            public OperandProperty BillToPostCode
            {
                get => new OperandProperty(GetNestedName(BillToPostCodeFieldName));
            }

            public OperandProperty BillToState
            {
                get => new OperandProperty(GetNestedName(BillToStateFieldName));
            }

            public OperandProperty BillToSuburb
            {
                get => new OperandProperty(GetNestedName(BillToSuburbFieldName));
            }


            /// <summary>
            /// Operand for the alias-backed ShipToFullAddress; it can be used in criteria even
            /// though the property has no stored column of its own.
            /// </summary>
            public OperandProperty ShipToFullAddress
            {
                get => new OperandProperty(GetNestedName(ShipToFullAddressFieldName));
            }


            public Dealer.FieldsClass ShipTo
            {
                get => new Dealer.FieldsClass(GetNestedName(nameof(ShipTo)));
            }
            public OperandProperty ShipToAddress1
            {
                get => new OperandProperty(GetNestedName(ShipToAddress1FieldName));
            }
            public OperandProperty ShipToAddress2
            {
                get => new OperandProperty(GetNestedName(ShipToAddress2FieldName));
            }
            public OperandProperty ShipToAddress3
            {
                get => new OperandProperty(GetNestedName(ShipToAddress3FieldName));
            }
            public OperandProperty ShipToCompany
            {
                get => new OperandProperty(GetNestedName(ShipToCompanyFieldName));
            }
            public OperandProperty ShipToContact
            {
                get => new OperandProperty(GetNestedName(ShipToContactFieldName));
            }
            public OperandProperty ShipToPhone
            {
                get => new OperandProperty(GetNestedName(ShipToPhoneFieldName));
            }
            public OperandProperty ShipToPostCode
            {
                get => new OperandProperty(GetNestedName(ShipToPostCodeFieldName));
            }
            public OperandProperty ShipToState
            {
                get => new OperandProperty(GetNestedName(ShipToStateFieldName));
            }
            public OperandProperty ShipToSuburb
            {
                get => new OperandProperty(GetNestedName(ShipToSuburbFieldName));
            }

            public OperandProperty Confirmed
            {
                get => new OperandProperty(GetNestedName(nameof(Confirmed)));
            }

            public OperandProperty fTotalAmount
            {
                get => new OperandProperty(GetNestedName(nameof(fTotalAmount)));
            }

            /// <summary>
            /// Operand for the alias-backed TotalAmount, which the query evaluates as the sum over
            /// Materials.
            /// </summary>
            public OperandProperty TotalAmount
            {
                get => new OperandProperty(GetNestedName(nameof(TotalAmount)));
            }

            public OperandProperty RefDate
            {
                get => new OperandProperty(GetNestedName(nameof(RefDate)));
            }

            /// <summary>
            /// Operand on RefID's stored value; in queries the ID fallback from the in-memory
            /// getter does not apply.
            /// </summary>
            public OperandProperty RefID
            {
                get => new OperandProperty(GetNestedName(RefIDFieldName));
            }

            public OperandProperty RefMemo
            {
                get => new OperandProperty(GetNestedName(RefMemoFieldName));
            }

            public PurchaseOrderStatus.FieldsClass Status
            {
                get => new PurchaseOrderStatus.FieldsClass(GetNestedName(nameof(Status)));
            }

            public OperandProperty SentHow
            {
                get => new OperandProperty(GetNestedName(SentHowFieldName));
            }

            public OperandProperty SentOn
            {
                get => new OperandProperty(GetNestedName(nameof(SentOn)));
            }
            public Job.FieldsClass Job
            {
                get => new Job.FieldsClass(GetNestedName(nameof(Job)));
            }
            public Supplier.FieldsClass Supplier
            {
                get => new Supplier.FieldsClass(GetNestedName(nameof(Supplier)));
            }

        }




    }

}
