/*
 * Maps a dealer manufacturer row in tblDealerManufacturer to an XPO persistent object with a
 * title, category, proposed and inactive flags, a vendor ID and a many-to-many link to quote
 * tools. ToDealerManufacturerInfo turns the object and its quote tools into a
 * DealerManufacturerInfo, which is built once per instance and then reused. The three dealer
 * properties each run a fresh query over Dealer.Vendors, matching this manufacturer's ID together
 * with one vendor type. The nested FieldsClass exposes each property name as a constant and as an
 * OperandProperty, so criteria can be written without string literals.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent("tblDealerManufacturer")]
	[ActiveFlagField("Inactive")]
	[SortField("Title")]
	public class DealerManufacturer : BaseObject
	{
		string fCategory;
		bool fIsProposed;

		/// <summary>
		/// Cached result of ToDealerManufacturerInfo. It stays null until the first call, and none
		/// of the property setters reset it, so later edits to Title, Category or QuoteTools do not
		/// show up in it.
		/// </summary>
		DealerManufacturerInfo fDealerManufacturerInfo;

		public DealerManufacturerInfo ToDealerManufacturerInfo() {
			// The snapshot is built only once; every later call returns the same instance.
			if ( fDealerManufacturerInfo == null ) {
				fDealerManufacturerInfo = new DealerManufacturerInfo { ID = ID, Title = Title, Category = Category };
				foreach ( QuoteTool t in QuoteTools ) {
					// Quote tools are keyed by ID, and only the first tool with a given ID is
					// added.
					if ( fDealerManufacturerInfo.QuoteTools.ContainsKey(t.ID) == false ) {
						fDealerManufacturerInfo.QuoteTools.Add(t.ID, t.ToQuoteToolInfo() );
					}
				}
			}
			return fDealerManufacturerInfo;
		}

		bool _inactive;
		/// <summary>
		/// Hides the base class Inactive with its own backing field; SetPropertyValue stores the
		/// value and raises XPO's change notification, so the change is saved on commit.
		/// </summary>
		public new bool Inactive {
			get { return _inactive; }
			set { SetPropertyValue(nameof(Inactive), ref _inactive, value); }
		}

		public DealerManufacturer( UnitOfWork session ) : base(session) { }

		public override void AfterConstruction() 
		{
			base.AfterConstruction();
		}

		#region Associations

		int _iD;
		/// <summary>
		/// Key(true) lets the database generate the ID on insert.
		/// </summary>
		[Key(true)]
		public int ID {
			get { return _iD; }
			set { SetPropertyValue(nameof(ID), ref _iD, value); }
		}
	
		/// <summary>
		/// The Category column is limited to 100 characters.
		/// </summary>
		[Size(100)]
		public string Category {
			get { return fCategory; }
			set { SetPropertyValue("Category", ref fCategory, value); }
		}

		public bool IsProposed {
			get { return fIsProposed; }
			set { SetPropertyValue("IsProposed", ref fIsProposed, value); }
		}

		/// <summary>
		/// Many-to-many association; UseAssociationNameAsIntermediateTableName stores the links in
		/// a join table named tblQuoteToolDealerManufacturer.
		/// </summary>
		[DevExpress.Xpo.Association("tblQuoteToolDealerManufacturer", UseAssociationNameAsIntermediateTableName = true)]
		public DevExpress.Xpo.XPCollection<QuoteTool> QuoteTools
		{
			get
			{
				return GetCollection<QuoteTool>(nameof(QuoteTools));
			}
		}

		string _title;
		[LookupColumn("Manufacturer", DevExpress.Data.ColumnSortOrder.Ascending)]
		[LookupDisplay]
		public string Title {
			get { return _title; }
			set { SetPropertyValue(nameof(Title), ref _title, value); }
		}

		int _tBSVendorID;
		public int TBSVendorID {
			get { return _tBSVendorID; }
			set { SetPropertyValue(nameof(TBSVendorID), ref _tBSVendorID, value); }
		}	

		/// <summary>
		/// Each access builds a new, uncached collection in the current Session. It holds the
		/// dealers whose Vendors contain an entry with this manufacturer's ID and vendor type
		/// Direct.
		/// </summary>
		public XPCollection<Dealer> DirectDealers {
			get {
				return new DevExpress.Xpo.XPCollection<Dealer>( Session, 
					new ContainsOperator(nameof(Dealer.Vendors), 
						CriteriaOperator.And( new BinaryOperator(nameof(DealerVendor.Manufacturer), ID)
						, new BinaryOperator(nameof(DealerVendor.VendorType), DealerVendor.VendorTypeEnum.Direct) ) ) );
				}
		}

		/// <summary>
		/// Same query as DirectDealers, but with vendor type TBS.
		/// </summary>
		public XPCollection<Dealer> TBSDealers {
			get	{
				return new DevExpress.Xpo.XPCollection<Dealer>( Session, new ContainsOperator(nameof(Dealer.Vendors), 
					CriteriaOperator.And(new BinaryOperator(nameof(DealerVendor.Manufacturer), ID), 
					new BinaryOperator(nameof(DealerVendor.VendorType), DealerVendor.VendorTypeEnum.TBS))));
			}
		}

		/// <summary>
		/// Same query as DirectDealers, but with vendor type Indirect.
		/// </summary>
		public XPCollection<Dealer> IndirectDealer {
			get	{
				return new DevExpress.Xpo.XPCollection<Dealer>(Session, 
					new ContainsOperator(nameof(Dealer.Vendors), 
					CriteriaOperator.And(new BinaryOperator(nameof(DealerVendor.Manufacturer), ID),
					new BinaryOperator(nameof(DealerVendor.VendorType), DealerVendor.VendorTypeEnum.Indirect))));
			}
		}
		#endregion

		/// <summary>
		/// Returns Title, so lists and lookups show the manufacturer name; the result is null when
		/// no title is set.
		/// </summary>
		public override string ToString()
		{
			return this.Title;
		}
		static FieldsClass _fields;
		/// <summary>
		/// Created on first access and then shared by all instances.
		/// </summary>
		public static new FieldsClass Fields => _fields ?? (_fields = new FieldsClass());

		public new class FieldsClass : BaseObject.FieldsClass
		{
			public  FieldsClass()
			{
			}

			public FieldsClass(string propertyName) : base(propertyName)
			{
			}
			public const string InactiveFieldName = "Inactive";
			/// <summary>
			/// Each OperandProperty passes its name constant through GetNestedName, so the same
			/// property can be referenced in criteria under a nested path.
			/// </summary>
			public OperandProperty Inactive => new OperandProperty(GetNestedName(InactiveFieldName));
			public const string IDFieldName = "ID";
			public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
			public const string CategoryFieldName = "Category";
			public OperandProperty Category => new OperandProperty(GetNestedName(CategoryFieldName));
			public const string IsProposedFieldName = "IsProposed";
			public OperandProperty IsProposed => new OperandProperty(GetNestedName(IsProposedFieldName));
			public const string QuoteToolsFieldName = "QuoteTools";
			public OperandProperty QuoteTools => new OperandProperty(GetNestedName(QuoteToolsFieldName));
			public const string TitleFieldName = "Title";
			public OperandProperty Title => new OperandProperty(GetNestedName(TitleFieldName));
			public const string TBSVendorIDFieldName = "TBSVendorID";
			public OperandProperty TBSVendorID => new OperandProperty(GetNestedName(TBSVendorIDFieldName));
			public const string DirectDealersFieldName = "DirectDealers";
			public OperandProperty DirectDealers => new OperandProperty(GetNestedName(DirectDealersFieldName));
			public const string TBSDealersFieldName = "TBSDealers";
			public OperandProperty TBSDealers => new OperandProperty(GetNestedName(TBSDealersFieldName));
			public const string IndirectDealerFieldName = "IndirectDealer";
			public OperandProperty IndirectDealer => new OperandProperty(GetNestedName(IndirectDealerFieldName));
		}
	}
}
