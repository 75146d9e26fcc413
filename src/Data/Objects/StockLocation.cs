/*
 * Persists a stock location from tblMobPhoneStore with a Title and an Inactive flag named through
 * ActiveFlagField. It also holds an optional StockBuilding reference, stored in the BuildingID
 * column. FullTitle joins the location and building titles for display and lookups. Its getter
 * computes it in memory and its PersistentAlias computes it in queries. The lazily created Fields
 * object exposes operands for each property, and Building gives access to StockBuilding's own
 * operands.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent("tblMobPhoneStore")]
	[ActiveFlagField( "Inactive" )]
	public class StockLocation : BaseObject
	{
		// Fields...
		private Int32 _iD;
		[Key(true)]
		public Int32 ID
		{
			get { return _iD; }
			set { SetPropertyValue<Int32>("ID", ref _iD, value); }
		}

		// Fields...
		private String _title;
		
		public String Title
		{
			get { return _title; }
			set { SetPropertyValue<String>("Title", ref _title, value); }
		}

		// Fields...
		private StockBuilding _building;
		[Persistent("BuildingID")]
		public StockBuilding Building
		{
			get { return _building; }
			set { SetPropertyValue<StockBuilding>("Building", ref _building, value); }
		}


		/// <summary>
		/// Read-only. With a Building, the result is Title, " - ", then the building's Title:
		/// "Shelf 3" in "North Store" gives "Shelf 3 - North Store". Without a Building it is Title
		/// alone. The alias repeats the join so queries can filter and sort on it.
		/// </summary>
		[PersistentAlias("Concat([Title],' - ',[Building.Title])")]
		[LookupDisplay]
		[LookupColumn("Title")]
		public string FullTitle
		{
			get { return Title + ((Building!=null) ? " - " + Building.Title : ""); }
		}


		// Fields...
		private bool _inactive;
		public bool Inactive
		{
			get { return _inactive; }
			set { SetPropertyValue<bool>("Inactive", ref _inactive, value); }
		}

		public StockLocation(UnitOfWork Session)
			: base(Session)
		{
		}

		/// <summary>
		/// Calls only the base initialisation.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}



		/// <summary>
		/// Returns Title, or null when it is unset.
		/// </summary>
		public override string ToString()
		{
			return Title;
		}

		static FieldsClass _fields;
		public new static FieldsClass Fields
		{
			get
			{
				if (_fields == null)
					_fields = new FieldsClass();
				return _fields;
			}
		}

		public class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass() : base() { }
			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}

			public DevExpress.Data.Filtering.OperandProperty ID
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("ID")); }
			}

			public DevExpress.Data.Filtering.OperandProperty Title
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Title")); }
			}


			/// <summary>
			/// Returns StockBuilding's FieldsClass on the nested Building name, so criteria can
			/// reach the building's ID, Title or Inactive.
			/// </summary>
			public StockBuilding.FieldsClass Building
			{
				get { return new StockBuilding.FieldsClass(GetNestedName("Building")); }
			}


			public DevExpress.Data.Filtering.OperandProperty FullTitle
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("FullTitle")); }
			}

			public DevExpress.Data.Filtering.OperandProperty Inactive
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Inactive")); }
			}

		}
	}
}
