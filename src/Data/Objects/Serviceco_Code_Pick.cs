/*
 * Defines two persisted XPO business objects and a small value type stored inside one of them as
 * JSON. VendorServiceProductDescriptor keeps its dated payment percentages as JSON text in
 * PaymentPercentsData. On first read, PaymentPercents turns that text into a BindingList and
 * writes it back to the text after every list change, so the text is what gets saved.
 * PaymentWholePercentAsOf reads that list to find the rate in force at a given moment.
 * VendorServiceProductStock records one stocked product with its payment, order and cost details,
 * working tax amounts out from the inherited TaxRate. Each class's nested FieldsClass supplies
 * property operands for building query criteria.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Expand.Attributes.Data;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using DevExpress.Data.Filtering;

namespace Expand.Data.Objects
{
	/// <summary>
	/// Persisted to tblVendorServiceProductDescriptor, with IsObsolete registered as the
	/// active-flag field using ValueWhenTrueEnum.Inactive; it owns a collection of
	/// VendorServiceProduct rows and a dated list of payment percentages.
	/// </summary>
	[Persistent("tblVendorServiceProductDescriptor"), ActiveFlagField("IsObsolete", ActiveFlagFieldAttribute.ValueWhenTrueEnum.Inactive)]
	public class VendorServiceProductDescriptor : BaseObject
	{
		/// <summary>
		/// Each pair gives a property-name constant and an OperandProperty built from it through
		/// GetNestedName, so criteria can name these properties without string literals; the string
		/// constructor passes a property name on to the base class for nested use.
		/// </summary>
		public class FieldsClass : BaseObject.FieldsClass
		{
			public const string UiConfigFieldName = "UiConfig";
			public OperandProperty UiConfig { get { return new OperandProperty(GetNestedName(UiConfigFieldName)); } }
			public const string IDFieldName = "ID";
			public OperandProperty ID { get { return new OperandProperty(GetNestedName(IDFieldName)); } }
			public const string Data1TitleFieldName = "Data1Title";
			public OperandProperty Data1Title { get { return new OperandProperty(GetNestedName(Data1TitleFieldName)); } }
			public const string Data2TitleFieldName = "Data2Title";
			public OperandProperty Data2Title { get { return new OperandProperty(GetNestedName(Data2TitleFieldName)); } }
			public const string DescriptionFieldName = "Description";
			public OperandProperty Description { get { return new OperandProperty(GetNestedName(DescriptionFieldName)); } }
			public const string Data3TitleFieldName = "Data3Title";
			public OperandProperty Data3Title { get { return new OperandProperty(GetNestedName(Data3TitleFieldName)); } }
			public const string Data4TitleFieldName = "Data4Title";
			public OperandProperty Data4Title { get { return new OperandProperty(GetNestedName(Data4TitleFieldName)); } }
			public const string Data5TitleFieldName = "Data5Title";
			public OperandProperty Data5Title { get { return new OperandProperty(GetNestedName(Data5TitleFieldName)); } }
			public const string EndDateFieldName = "EndDate";
			public OperandProperty EndDate { get { return new OperandProperty(GetNestedName(EndDateFieldName)); } }
			public const string IsObsoleteFieldName = "IsObsolete";
			public OperandProperty IsObsolete { get { return new OperandProperty(GetNestedName(IsObsoleteFieldName)); } }
			public const string LookupCodeFieldName = "LookupCode";
			public OperandProperty LookupCode { get { return new OperandProperty(GetNestedName(LookupCodeFieldName)); } }
			public const string PaymentWholePercentFieldName = "PaymentWholePercent";
			public OperandProperty PaymentWholePercent { get { return new OperandProperty(GetNestedName(PaymentWholePercentFieldName)); } }
			public const string ProductCodeFieldName = "ProductCode";
			public OperandProperty ProductCode { get { return new OperandProperty(GetNestedName(ProductCodeFieldName)); } }
			public const string StartDateFieldName = "StartDate";
			public OperandProperty StartDate { get { return new OperandProperty(GetNestedName(StartDateFieldName)); } }
			public const string ServiceTypeFieldName = "ServiceType";
			public OperandProperty ServiceType { get { return new OperandProperty(GetNestedName(ServiceTypeFieldName)); } }
			public const string ProductsFieldName = "Products";
			public OperandProperty Products { get { return new OperandProperty(GetNestedName(ProductsFieldName)); } }
			public FieldsClass() { }
			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}
		}
		/// <summary>
		/// Each member is a distinct power of two, so several can be combined in one stored value,
		/// e.g. Quantity | OrderReference = 1 + 8 = 9; the Description texts are display labels and
		/// need not match the member names (OrderDetails shows "Order Submitted").
		/// </summary>
		[Flags]
		public enum UiConfigEnum
		{
			[Description("Quantity")]
			Quantity = 1 << 0,
			[Description("Service Number")]
			ServiceNumber = 1 << 1,
			[Description("Order Submitted")]
			OrderDetails = 1 << 2,
			[Description("Order Reference")]
			OrderReference = 1 << 3,
			[Description("Simple Product Selector")]
			SimpleProductSelector = 1 << 4,
			[Description("Filter Product Selector")]
			FilteredProductSelector = 1 << 5
		}
		/// <summary>
		/// Backing text for PaymentPercentsData: the JSON form of the PaymentPercents list, and the
		/// only persisted copy of the dated rates.
		/// </summary>
		private string fPaymentPercentsData;
		private UiConfigEnum fUiConfig;
		public UiConfigEnum UiConfig { get => fUiConfig; set => SetPropertyValue("UiConfig", ref fUiConfig, value); }

		protected override void OnSaving()
		{
			base.OnSaving();
		}
		public VendorServiceProductDescriptor(UnitOfWork session) : base(session) { }

		int fID;
		/// <summary>
		/// Key(true) makes ID the primary key with values generated on insert, so callers should
		/// not assign it for new objects.
		/// </summary>
		[DevExpress.Xpo.Key(true)]
		public int ID { get => fID; set => SetPropertyValue("ID", ref fID, value); }
		string fData1Title;
		[Size(100)]
		public string Data1Title { get => fData1Title; set => SetPropertyValue("Data1Title", ref fData1Title, value); }
		string fData2Title;
		[Size(100)]
		public string Data2Title { get => fData2Title; set => SetPropertyValue("Data2Title", ref fData2Title, value); }
		string fDescription;
		[Size(100)]
		public string Description { get => fDescription; set => SetPropertyValue("Description", ref fDescription, value); }
		string fData3Title;
		[Size(100)]
		public string Data3Title { get => fData3Title; set => SetPropertyValue("Data3Title", ref fData3Title, value); }
		string fData4Title;
		[Size(100)]
		public string Data4Title { get => fData4Title; set => SetPropertyValue("Data4Title", ref fData4Title, value); }
		string fData5Title;
		[Size(100)]
		public string Data5Title { get => fData5Title; set => SetPropertyValue("Data5Title", ref fData5Title, value); }
		DateTime? fEndDate;
		public DateTime? EndDate { get => fEndDate; set => SetPropertyValue("EndDate", ref fEndDate, value); }
		bool fIsObsolete;
		public bool IsObsolete { get => fIsObsolete; set => SetPropertyValue("IsObsolete", ref fIsObsolete, value); }
		string fLookupCode;
		[Size(100)]
		public string LookupCode { get => fLookupCode; set => SetPropertyValue("LookupCode", ref fLookupCode, value); }
		int fPaymentWholePercent;
		/// <summary>
		/// Stored in the PaymentWholePercent column but exposed under a different property name;
		/// PaymentPercents reads it only to seed a first dated entry when the JSON list is empty.
		/// </summary>
		[Persistent("PaymentWholePercent")]
		public int PaymentWholePercentLegacy { get => fPaymentWholePercent; set => SetPropertyValue("PaymentWholePercentLegacy", ref fPaymentWholePercent, value); }

		/// <summary>
		/// Size(-1) requests an unlimited-length column so the JSON list is never cut to a fixed
		/// width.
		/// </summary>
		[Size(-1)]
		public string PaymentPercentsData { get => fPaymentPercentsData; set => SetPropertyValue("PaymentPercentsData", ref fPaymentPercentsData, value); }

		BindingList<VendorServiceProductDescriptorPaymentPercent> fPaymentPercents;
		/// <summary>
		/// Not persisted itself: the list is built from PaymentPercentsData on the first read of
		/// each object, and later reads return that same cached instance.
		/// </summary>
		[NonPersistent]
		public BindingList<VendorServiceProductDescriptorPaymentPercent> PaymentPercents
		{
			get
			{
				if (fPaymentPercents == null)
				{
					// Any deserialization failure, such as malformed JSON, is swallowed and gives
					// an empty list; a JSON literal null also deserializes to null and falls
					// through to a new empty list.
					try
					{
						if (!String.IsNullOrEmpty(PaymentPercentsData))
						{
							fPaymentPercents = JsonConvert.DeserializeObject<BindingList<VendorServiceProductDescriptorPaymentPercent>>(PaymentPercentsData);
						}

						if (fPaymentPercents == null)
							fPaymentPercents = new BindingList<VendorServiceProductDescriptorPaymentPercent>();
					}
					catch (Exception)
					{
						fPaymentPercents = new BindingList<VendorServiceProductDescriptorPaymentPercent>();
					}

					// The handler is attached only when the list is first created, so repeated
					// reads never subscribe it twice; from then on, adding, removing or replacing
					// entries rewrites the JSON.
					fPaymentPercents.ListChanged += PaymentPercents_Changed;
				}

				// When no dated rates exist but the persisted PaymentWholePercent column is above
				// zero, that single value is turned into one entry starting at StartDate. Adding
				// it raises ListChanged, so PaymentPercentsData is written on the first read.
				// If StartDate is null, the entry starts at DateTime.MinValue instead.
				if (fPaymentPercents.Count == 0 && PaymentWholePercentLegacy > 0)
					fPaymentPercents.Add(new VendorServiceProductDescriptorPaymentPercent(StartDate ?? DateTime.MinValue, PaymentWholePercentLegacy, LookupCode));

				return fPaymentPercents;
			}
		}

		/// <summary>
		/// Serializes the whole list and assigns it through the PaymentPercentsData setter, which
		/// records the change so the new text is saved with the object; edits to fields of an entry
		/// already in the list do not raise ListChanged, because the entry type does not notify
		/// property changes.
		/// </summary>
		void PaymentPercents_Changed(object sender, ListChangedEventArgs e)
		{
			if (fPaymentPercents != null)
			{
				PaymentPercentsData = JsonConvert.SerializeObject(fPaymentPercents);
			}
		}
		/// <summary>
		/// Picks the entry with the latest startDate strictly before currentDate; an entry starting
		/// exactly at currentDate is not yet in force. With entries starting on day 10 at 80 and on
		/// day 20 at 60, a query on day 15 returns 80, day 25 returns 60, and day 10 itself or
		/// earlier returns the default. Reading PaymentPercents here may first add the legacy seed
		/// entry.
		/// </summary>
		public int PaymentWholePercentAsOf(DateTime currentDate)
		{
			VendorServiceProductDescriptorPaymentPercent latestPercent =
				PaymentPercents.Where(p => p.startDate < currentDate)
				.OrderByDescending(p => p.startDate)
				.DefaultIfEmpty(null)
				.FirstOrDefault();

			// No entry started before currentDate (or the list is empty), so the full 100 percent
			// is used.
			if (latestPercent == null)
			{
				return 100;
			}
			return latestPercent.WholePercent;
		}
		/// <summary>
		/// Evaluates the rate at DateTime.Now, which is local machine time, so entries need to be
		/// compared in that same sense.
		/// </summary>
		public int PaymentWholePercent()
		{
			return PaymentWholePercentAsOf(DateTime.Now);
		}
		string fProductCode;
		/// <summary>
		/// Indexed adds a database index on ProductCode, up to 200 characters long.
		/// </summary>
		[Size(200), Indexed]
		public string ProductCode { get => fProductCode; set => SetPropertyValue("ProductCode", ref fProductCode, value); }
		DateTime? fStartDate;
		public DateTime? StartDate { get => fStartDate; set => SetPropertyValue("StartDate", ref fStartDate, value); }

		VendorServiceTypeEnum fServiceType;
		public VendorServiceTypeEnum ServiceType { get => fServiceType; set => SetPropertyValue("ServiceType", ref fServiceType, value); }
		/// <summary>
		/// Aggregated makes the Products owned by this descriptor, so they are deleted along with
		/// it; the association name must match the one used on the VendorServiceProduct side.
		/// </summary>
		[DevExpress.Xpo.Association("VendorServiceProductDescriptor"), Aggregated]
		public XPCollection<VendorServiceProduct> Products { get { return GetCollection<VendorServiceProduct>("Products"); } }

		static FieldsClass fFields;
		/// <summary>
		/// Created lazily on first access and then shared by all callers; new hides the base
		/// class's static Fields, so code typed against BaseObject will not see these members.
		/// </summary>
		public new static FieldsClass Fields
		{
			get
			{
				if (fFields == null)
					fFields = new FieldsClass();
				return fFields;
			}
		}
	}

	/// <summary>
	/// One dated rate stored in PaymentPercentsData. With no parameterless constructor, Json.NET
	/// builds each entry through this constructor, matching its parameter names to the JSON
	/// property names without regard to case, so renaming a parameter or property stops stored JSON
	/// from loading correctly.
	/// </summary>
	public class VendorServiceProductDescriptorPaymentPercent
	{
		int fWholePercent;
		string fLookupCode;
		DateTime fStartDate;
		public VendorServiceProductDescriptorPaymentPercent(DateTime startDate, int wholePercent, string lookupCode)
		{
			this.startDate = startDate;
			this.WholePercent = wholePercent;
			this.LookupCode = lookupCode;
		}
		public DateTime startDate { get => fStartDate; set => fStartDate = value; }
		public int WholePercent { get => fWholePercent; set => fWholePercent = value; }
		public string LookupCode { get => fLookupCode; set => fLookupCode = value; }
	}

	[Persistent("tblVendorServiceProductStock")]
	public class VendorServiceProductStock : BaseTaxableObject
	{
		/// <summary>
		/// Product and AssignedDealer return the related class's FieldsClass, built with this
		/// navigation property's name, so criteria can reach fields of the linked product or
		/// dealer.
		/// </summary>
		public class FieldsClass : BaseObject.FieldsClass
		{
			public const string IDFieldName = "ID";
			public OperandProperty ID { get { return new OperandProperty(GetNestedName(IDFieldName)); } }
			public const string ProductFieldName = "Product";
			public VendorServiceProduct.FieldsClass Product { get { return new VendorServiceProduct.FieldsClass(GetNestedName(ProductFieldName)); } }
			public const string PaymentTypeFieldName = "PaymentType";
			public OperandProperty PaymentType { get { return new OperandProperty(GetNestedName(PaymentTypeFieldName)); } }
			public const string IsPaidFieldName = "IsPaid";
			public OperandProperty IsPaid { get { return new OperandProperty(GetNestedName(IsPaidFieldName)); } }
			public const string PaymentDetailsFieldName = "PaymentDetails";
			public OperandProperty PaymentDetails { get { return new OperandProperty(GetNestedName(PaymentDetailsFieldName)); } }
			public const string CommentFieldName = "Comment";
			public OperandProperty Comment { get { return new OperandProperty(GetNestedName(CommentFieldName)); } }
			public const string SerialNumberFieldName = "SerialNumber";
			public OperandProperty SerialNumber { get { return new OperandProperty(GetNestedName(SerialNumberFieldName)); } }
			public const string ProductCostFieldName = "ProductCost";
			public OperandProperty ProductCost { get { return new OperandProperty(GetNestedName(ProductCostFieldName)); } }
			public const string AssignedDealerFieldName = "AssignedDealer";
			public Dealer.FieldsClass AssignedDealer { get { return new Dealer.FieldsClass(GetNestedName(AssignedDealerFieldName)); } }
			public const string DealerOrderNumberFieldName = "DealerOrderNumber";
			public OperandProperty DealerOrderNumber { get { return new OperandProperty(GetNestedName(DealerOrderNumberFieldName)); } }
			public const string OrderNumberFieldName = "OrderNumber";
			public OperandProperty OrderNumber { get { return new OperandProperty(GetNestedName(OrderNumberFieldName)); } }
			public const string SupplierInvoiceNumberFieldName = "SupplierInvoiceNumber";
			public OperandProperty SupplierInvoiceNumber { get { return new OperandProperty(GetNestedName(SupplierInvoiceNumberFieldName)); } }
			public const string DateReceivedFieldName = "DateReceived";
			public OperandProperty DateReceived { get { return new OperandProperty(GetNestedName(DateReceivedFieldName)); } }
			public FieldsClass() { }
			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}
		}
		/// <summary>
		/// The numbers are explicit because the enum is saved as its value; changing them would
		/// alter how existing rows are read.
		/// </summary>
		public enum StockPaymentTypeEnum
		{
			AccountPayByCommReimbursement = 0,
			CashOnOrderDD = 1,
			CashOnOrderCC = 2,
		}
		public VendorServiceProductStock(UnitOfWork Session) : base(Session) { }
		int fID;
		[DevExpress.Xpo.Key(true)]
		public int ID { get => fID; set => SetPropertyValue("ID", ref fID, value); }

		VendorServiceProduct fProduct;
		public VendorServiceProduct Product { get => fProduct; set => SetPropertyValue("Product", ref fProduct, value); }

		StockPaymentTypeEnum fPaymentType;
		public StockPaymentTypeEnum PaymentType { get => fPaymentType; set => SetPropertyValue("PaymentType", ref fPaymentType, value); }

		bool fIsPaid;
		public bool IsPaid { get => fIsPaid; set => SetPropertyValue("IsPaid", ref fIsPaid, value); }

		string fPaymentDetails;
		[Size(250)]
		public string PaymentDetails { get => fPaymentDetails; set => SetPropertyValue("PaymentDetails", ref fPaymentDetails, value); }

		DateTime fPaidDate;
		/// <summary>
		/// Stored through DateTimeZoneConverter; the type is not nullable, so an unset date holds
		/// DateTime.MinValue rather than null.
		/// </summary>
		[ValueConverter(typeof(DateTimeZoneConverter))]
		public DateTime PaidDate { get => fPaidDate; set => SetPropertyValue("PaidDate", ref fPaidDate, value); }

		string fComment;
		[Size(-1)]
		public string Comment { get => fComment; set => SetPropertyValue("Comment", ref fComment, value); }
		string fSerialNumber;
		[Size(50), Indexed]
		public string SerialNumber { get => fSerialNumber; set => SetPropertyValue("SerialNumber", ref fSerialNumber, value); }
		decimal fProductCost;
		[Format("c2")]
		public decimal ProductCost { get => fProductCost; set => SetPropertyValue("ProductCost", ref fProductCost, value); }

		/// <summary>
		/// The C# getter rounds to 2 places with midpoint-away-from-zero, e.g. ProductCost 10.05 at
		/// TaxRate 0.1 gives 1.005, then 1.01. The PersistentAlias expression lets the same value
		/// be used in database-side criteria and sorting, with a null product treated as 0.
		/// </summary>
		[PersistentAlias("Round(IsNull(ProductCost * TaxRate,ToDecimal(0)),2)")]
		public decimal ProductCostGST => Math.Round(ProductCost * TaxRate, 2, MidpointRounding.AwayFromZero);

		/// <summary>
		/// Adds the rounded tax to the cost, so 10.05 + 1.01 = 11.06, and the alias mirrors this
		/// sum for queries.
		/// </summary>
		[PersistentAlias("ToDecimal(ProductCost + ProductCostGST)")]
		public decimal ProductCostIncGST => ProductCost + ProductCostGST;

		Dealer fAssignedDealer;
		public Dealer AssignedDealer { get => fAssignedDealer; set => SetPropertyValue("AssignedDealer", ref fAssignedDealer, value); }
		string fDealerOrderNumber;
		[Size(50)]
		public string DealerOrderNumber { get => fDealerOrderNumber; set => SetPropertyValue("DealerOrderNumber", ref fDealerOrderNumber, value); }
		string fOrderNumber;
		[Size(50)]
		public string OrderNumber { get => fOrderNumber; set => SetPropertyValue("OrderNumber", ref fOrderNumber, value); }
		string fSupplierInvoiceNumber;
		[Size(50)]
		public string SupplierInvoiceNumber { get => fSupplierInvoiceNumber; set => SetPropertyValue("SupplierInvoiceNumber", ref fSupplierInvoiceNumber, value); }

		DateTime fDateReceived;
		[ValueConverter(typeof(DateTimeZoneConverter))]
		public DateTime DateReceived { get => fDateReceived; set => SetPropertyValue("DateReceived", ref fDateReceived, value); }

		/// <summary>
		/// Lazily created shared instance, hiding the base class's Fields in the same way as on the
		/// descriptor class.
		/// </summary>
		static FieldsClass fFields;
		public new static FieldsClass Fields
		{
			get
			{
				if (fFields == null)
					fFields = new FieldsClass();
				return fFields;
			}
		}
	}
}
