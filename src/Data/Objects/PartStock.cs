/*
 * Persists one stocked unit of a part in tblPartStock: its cost, serial number, location, purchase
 * details, tax rate and links to a Dealer and to its Part. Each stored property writes through
 * SetPropertyValue so XPO tracks the change. PartCostIncGST stores nothing itself and converts to
 * and from PartCost using TaxRate. The nested FieldsClass gives each property name as a constant
 * and as a criteria operand. Its Dealer and Part members return those classes' own FieldsClass, so
 * criteria can walk into them.
 */
using System;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
	[Persistent( "tblPartStock" )]
	public class PartStock : BaseObject, ITaxableObject
	{
		#region generatedCode
		/// <summary>
		/// Backing instance for Fields, created by its getter on first use.
		/// </summary>
		private static PartStock.FieldsClass fFields;
		public PartStock( UnitOfWork Session )
			: base( Session )
		{
		}

		private Dealer fAssignedDealer;
		private int fID;
		private Part fPart;
		private decimal fPartCost;
		private string fSerialNumber;
		private string fStockLocation;
		private System.Nullable<System.DateTime> fStockPurchasedOn;
		private string fStockPurchaseOrderNumber;
		private decimal fTaxRate;

		/// <summary>
		/// Key(true) lets XPO generate the key value when the object is first saved.
		/// </summary>
		[Key( true )]
		public int ID
		{
			get
			{
				return fID;
			}
			set
			{
				SetPropertyValue<int>( "ID", ref fID, value );
			}
		}
		public Dealer AssignedDealer
		{
			get
			{
				return fAssignedDealer;
			}
			set
			{
				SetPropertyValue<Dealer>( "AssignedDealer", ref fAssignedDealer, value );
			}
		}
		/// <summary>
		/// The name "PartStock" pairs this reference with the matching association end on Part.
		/// </summary>
		[Association( "PartStock" )]
		public Part Part
		{
			get
			{
				return fPart;
			}
			set
			{
				SetPropertyValue<Part>( "Part", ref fPart, value );
			}
		}
		public decimal PartCost
		{
			get
			{
				return fPartCost;
			}
			set
			{
				SetPropertyValue<decimal>( "PartCost", ref fPartCost, value );
			}
		}
		/// <summary>
		/// Cost including tax, where TaxRate is a fraction: PartCost 100 with TaxRate 0.15 reads as
		/// 115. The PersistentAlias repeats the formula so queries and sorting can use it on the
		/// database side.
		/// </summary>
		[PersistentAlias( "PartCost * (1 + TaxRate)" )]
		public decimal PartCostIncGST
		{
			get
			{
				return PartCost * ( 1 + TaxRate );
			}
			set
			{
				// Setting works backwards and changes only PartCost: writing 115 at TaxRate 0.15
				// stores 115 / 1.15 = 100. A TaxRate of -1 makes the divisor zero, and the decimal
				// division then throws.
				PartCost = value / ( 1 + TaxRate );
			}
		}
		/// <summary>
		/// Size(200) sets the column length XPO uses for this string.
		/// </summary>
		[Size( 200 )]
		public string SerialNumber
		{
			get
			{
				return fSerialNumber;
			}
			set
			{
				SetPropertyValue<string>( "SerialNumber", ref fSerialNumber, value );
			}
		}
		[Size( 50 )]
		public string StockLocation
		{
			get
			{
				return fStockLocation;
			}
			set
			{
				SetPropertyValue<string>( "StockLocation", ref fStockLocation, value );
			}
		}
		public System.Nullable<System.DateTime> StockPurchasedOn
		{
			get
			{
				return fStockPurchasedOn;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>( "StockPurchasedOn", ref fStockPurchasedOn, value );
			}
		}
		[Size( 50 )]
		public string StockPurchaseOrderNumber
		{
			get
			{
				return fStockPurchaseOrderNumber;
			}
			set
			{
				SetPropertyValue<string>( "StockPurchaseOrderNumber", ref fStockPurchaseOrderNumber, value );
			}
		}
		public decimal TaxRate
		{
			get
			{
				return fTaxRate;
			}
			set
			{
				SetPropertyValue<decimal>( "TaxRate", ref fTaxRate, value );
			}
		}
		/// <summary>
		/// Built on first use and then shared by all callers; it hides the inherited Fields.
		/// </summary>
		public new static FieldsClass Fields
		{
			get
			{
				if ( fFields == null )
				{
					fFields = new FieldsClass();
				}
				return fFields;
			}
		}
		public new class FieldsClass : BaseObject.FieldsClass
		{
			/// <summary>
			/// The operand getters below build their names from these constants, so a renamed
			/// property needs its constant changed as well.
			/// </summary>
			public const string AssignedDealerFieldName = "AssignedDealer";
			public const string IDFieldName = "ID";
			public const string PartCostFieldName = "PartCost";
			public const string PartCostIncGSTFieldName = "PartCostIncGST";
			public const string PartFieldName = "Part";
			public const string SerialNumberFieldName = "SerialNumber";
			public const string StockLocationFieldName = "StockLocation";
			public const string StockPurchasedOnFieldName = "StockPurchasedOn";
			public const string StockPurchaseOrderNumberFieldName = "StockPurchaseOrderNumber";
			public const string TaxRateFieldName = "TaxRate";
			public FieldsClass() : base() { }
			public FieldsClass( string propertyName )
				: base( propertyName )
			{
			}

			/// <summary>
			/// Reference members return the target type's FieldsClass on the nested name, so
			/// criteria can go on to that object's own properties, for example through Fields.Part.
			/// </summary>
			public Dealer.FieldsClass AssignedDealer { get { return new Dealer.FieldsClass( GetNestedName( AssignedDealerFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty ID { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( IDFieldName ) ); } }
			public Part.FieldsClass Part { get { return new Part.FieldsClass( GetNestedName( PartFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty PartCost { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( PartCostFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty PartCostIncGST { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( PartCostIncGSTFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty SerialNumber { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( SerialNumberFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty StockLocation { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( StockLocationFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty StockPurchasedOn { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( StockPurchasedOnFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty StockPurchaseOrderNumber { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( StockPurchaseOrderNumberFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty TaxRate { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( TaxRateFieldName ) ); } }
		}
		#endregion
	}
}
