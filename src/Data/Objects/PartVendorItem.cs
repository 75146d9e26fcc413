/*
 * Persists a vendor's item code with its unit cost and unit sell price in tblPartVendorItem, with
 * an Inactive column named through ActiveFlagField. Each property stores through SetPropertyValue
 * for XPO change tracking. The static Fields object, built once on demand, provides criteria
 * operands for every property.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent( "tblPartVendorItem" )]
	[ActiveFlagField( "Inactive" )]
	public class PartVendorItem : BaseObject
	{
		public PartVendorItem( UnitOfWork Session )
			: base( Session )
		{
		}
		#region generatedCode
		private static PartVendorItem.FieldsClass _fields;
		/// <summary>
		/// Holds the shared FieldsClass instance that the Fields getter creates on first access.
		/// </summary>
		private static PartVendorItem.FieldsClass fFields;

		private int fID;
		private string fCode;
		private decimal fUnitCost;
		private decimal fUnitSell;
		private bool fInactive;

		/// <summary>
		/// Key(true) lets XPO generate the ID on first save.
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


		/// <summary>
		/// Size(255) sets the column length for the code.
		/// </summary>
		[Size( 255 )]
		public string Code
		{
			get
			{
				return fCode;
			}
			set
			{
				SetPropertyValue<string>( "Code", ref fCode, value );
			}
		}
		public decimal UnitCost
		{
			get
			{
				return fUnitCost;
			}
			set
			{
				SetPropertyValue<decimal>( "UnitCost", ref fUnitCost, value );
			}
		}
		public decimal UnitSell
		{
			get
			{
				return fUnitSell;
			}
			set
			{
				SetPropertyValue<decimal>( "UnitSell", ref fUnitSell, value );
			}
		}
		public bool Inactive
		{
			get
			{
				return fInactive;
			}
			set
			{
				SetPropertyValue<bool>( "Inactive", ref fInactive, value );
			}
		}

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

		/// <summary>
		/// Only Code has a name constant. The other operands pass their property names as literals,
		/// and those literals must stay equal to the property names above.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
		{
			public const string CodeFieldName = "Code";
			public FieldsClass() : base() { }
			public FieldsClass( string propertyName )
				: base( propertyName )
			{
			}

			public DevExpress.Data.Filtering.OperandProperty ID { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( "ID" ) ); } }
			public DevExpress.Data.Filtering.OperandProperty Code { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( CodeFieldName ) ); } }
			public DevExpress.Data.Filtering.OperandProperty UnitCost { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( "UnitCost" ) ); } }
			public DevExpress.Data.Filtering.OperandProperty UnitSell { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( "UnitSell" ) ); } }
			public DevExpress.Data.Filtering.OperandProperty Inactive { get { return new DevExpress.Data.Filtering.OperandProperty( GetNestedName( "Inactive" ) ); } }
		}
		#endregion
	}
}
