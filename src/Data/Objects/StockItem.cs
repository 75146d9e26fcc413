/*
 * Persists a serial-numbered stock item from tblMobPhoneSerial and is marked Obsolete in favour of
 * PartStock. The Part reference is resolved lazily from the stored PartID, kept in column SeqNum.
 * When Part is set or resolved, the part's unit cost price is copied into Cost, and PartCode and
 * PartDescription read through Part. Setting Material or MobileContract also updates that object's
 * StockItem, so both sides point at each other. These extra steps run only while IsReady() returns
 * true.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using System.ComponentModel;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Obsolete("No longer used this was mobile only and from legacy systems, PartStock is now in use")]
	[Persistent("tblMobPhoneSerial")]
	[ActiveFlagField( "IsUnavailable" )]
	public class StockItem : BaseObject
	{
		public StockItem(UnitOfWork Session)
			: base(Session)
		{
		}
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
		// Fields...
		private Int32 fID;
		[Key(true)]
		public Int32 ID
		{
			get { return fID; }
			set { SetPropertyValue<Int32>("ID", ref fID, value); }
		}

		/// <summary>
		/// Holds the part's ID as stored in the SeqNum column; the Part getter uses it to find the
		/// Part when none is loaded.
		/// </summary>
		private Int32 fPartID;
		[Persistent("SeqNum")]
		public Int32 PartID
		{
			get { return fPartID; }
			set { SetPropertyValue<Int32>("PartID", ref fPartID, value); }
		}

		/// <summary>
		/// Returns an empty string when there is no Part, and ignores assigned values. The alias
		/// lets queries filter on Part.Code in the database; PartDescription below follows the same
		/// pattern.
		/// </summary>
		[PersistentAlias("Part.Code")]
		public string PartCode
		{
			get {
				return (Part == null) ? "" : Part.Code;
			}
			set { }
		}
		[PersistentAlias("Part.Description")]
		public string PartDescription
		{
			get { return (Part == null) ? "" : Part.Description; }
			set { }
		}

		private Part _part;
		[Association]
		public Part Part
		{
			get
			{
				// Resolves the Part on first read, but only when IsReady() is true, nothing is
				// loaded and PartID is positive. A found Part is stored through SetPropertyValue
				// and its UnitCostPrice is copied into Cost, so a read can change Cost. If no Part
				// is found, _part stays null and the lookup runs again on the next read.
				if ( IsReady() && _part == null && PartID > 0 )
				{
					_part = Session.FindObject<Part>( Part.Fields.ID == PartID );
					this.SetPropertyValue<Part>("Part", ref _part, _part);
					if (_part!=null) 
						Cost = _part.UnitCostPrice;
				}
				return _part;
			}
			set
			{
				// Stores the new Part first, then, only while IsReady(), copies its ID and
				// UnitCostPrice. Assigning null leaves PartID and Cost as they were, so a later
				// read can find the old Part again from PartID. PartCode and PartDescription
				// depend on Part, so their change notices are raised here.
				this.SetPropertyValue<Part>("Part", ref _part, value );
				if ( IsReady() )
				{
					if ( value != null )
					{
						PartID = value.ID;
						Cost = value.UnitCostPrice;
					}
					OnChanged(Fields.PartCode);
					OnChanged(Fields.PartDescription);

				}
			}
		}

		// Fields...
		private String _serialNumber;
		[Persistent("SN")]
		public String SerialNumber
		{
			get { return _serialNumber; }
			set { SetPropertyValue<String>("SerialNumber", ref _serialNumber, value); }
		}


		// Fields...
		private Material _material;
		public Material Material
		{
			get { return _material; }
			set
			{
				// Keeps the link two-way. The old Material's StockItem is cleared only if it still
				// points here, and the new one is pointed here only if it does not already. These
				// checks write only what differs, so repeated calls between the two sides end once
				// both agree.
				var old = _material;
				SetPropertyValue<Material>("Material", ref _material, value);
				if ( IsReady() )
				{
					if ( old != null && old.StockItem == this )
					{
						old.StockItem = null;
					}
					if ( _material != null && _material.StockItem != this )
					{
						_material.StockItem = this;
					}
				}
			}
		}

		// Fields...
		private MobileContract _mobileContract;
		public MobileContract MobileContract
		{
			get { return _mobileContract; }
			set
			{
				// Same two-way upkeep as Material, applied to the MobileContract's StockItem.
				var old = _mobileContract;
				SetPropertyValue<MobileContract>("MobileContract", ref _mobileContract, value);
				if ( IsReady() )
				{
					if ( old != null && old.StockItem == this )
					{
						old.StockItem = null;
					}
					if ( MobileContract != null && MobileContract.StockItem != this )
					{
						MobileContract.StockItem = this;
					}
				}
			}
		}

		// Fields...
		private StockLocation _stockLocation;
		/// <summary>
		/// Stored in the StoreID column.
		/// </summary>
		[Persistent("StoreID")]
		public StockLocation StockLocation
		{
			get { return _stockLocation; }
			set { SetPropertyValue<StockLocation>("StockLocation", ref _stockLocation, value); }
		}

		private decimal _cost;
		public Decimal Cost
		{
			get { return _cost; }
			set { SetPropertyValue<Decimal>("Cost", ref _cost, value); }
		}


		private string _ref;
		public string Ref
		{
			get { return _ref; }
			set { SetPropertyValue<string>("Ref", ref _ref, value); }
		}

		private bool _isUnavailable;
		[Persistent("isUnavailable")]
		public bool IsUnavailable
		{
			get { return _isUnavailable; }
			set { SetPropertyValue<bool>("IsUnavailable", ref _isUnavailable, value); }
		}


		private String fComment;
		[Size(255)]
		public String Comment
		{
			get { return fComment; }
			// The name passed to SetPropertyValue comes from the Fields operand rather than a
			// literal, so it follows CommentFieldName.
			set { SetPropertyValue<String>(Fields.Comment.PropertyName, ref fComment, value); }
		}

		/// <summary>
		/// Returns SerialNumber, which may be null.
		/// </summary>
		public override string ToString()
		{
			return SerialNumber;
		}

		static FieldsClass _fields;
		private static FieldsClass fFields;

		/// <summary>
		/// Creates fFields on first access and reuses it afterwards.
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

		public new class FieldsClass : BaseObject.FieldsClass
		{
			public const string IDFieldName = "ID";
			public const string PartIDFieldName = "PartID";
			public const string PartCodeFieldName = "PartCode";
			public const string PartDescriptionFieldName = "PartDescription";
			public const string SerialNumberFieldName = "SerialNumber";
			public const string CostFieldName = "Cost";
			public const string RefFieldName = "Ref";
			public const string IsUnavailableFieldName = "IsUnavailable";
			public const string CommentFieldName = "Comment";
			public FieldsClass() : base() { }
			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}

			public DevExpress.Data.Filtering.OperandProperty ID { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( IDFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty PartID { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( PartIDFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty PartCode { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( PartCodeFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty PartDescription { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( PartDescriptionFieldName ) ); } }
			/// <summary>
			/// Reference members return the target's FieldsClass on a nested name, so criteria can
			/// name that related object's own properties.
			/// </summary>
			public Part.FieldsClass Part { get { return new Part.FieldsClass( GetNestedName( "Part" ) ); } }
			public DevExpress.Data.Filtering.OperandProperty SerialNumber { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( SerialNumberFieldName ) ); } }
			public Material.FieldsClass Material { get { return new Material.FieldsClass( GetNestedName( "Material" ) ); } }
			public MobileContract.FieldsClass MobileContract { get { return new MobileContract.FieldsClass( GetNestedName( "MobileContract" ) ); } }
			public StockLocation.FieldsClass StockLocation { get { return new StockLocation.FieldsClass( GetNestedName( "StockLocation" ) ); } }
			public DevExpress.Data.Filtering.OperandProperty Cost { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( CostFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty Ref { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( RefFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty IsUnavailable { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( IsUnavailableFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty Comment
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(CommentFieldName)); }
			}
		}
	}
}
