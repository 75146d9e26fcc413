/*
 * Persistent lookup row of supplier account types in tblSupplierAccountType. It holds a
 * database-generated ID, a title shown and sorted in lookups, and a default flag and an inactive
 * flag, which the DefaultField and ActiveFlagField attributes name. A static Fields tree supplies
 * typed paths for building criteria.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblSupplierAccountType")]
    [DefaultField(nameof(IsDefault))]
    [ActiveFlagField(nameof(Inactive))]
    public class SupplierAccountType : BaseObject
    {
        public SupplierAccountType(UnitOfWork Session) :base(Session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        int fID;
        /// <summary>
        /// Key(true) lets the database generate the ID on first save, so a new object reads 0 until
        /// it is committed.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }
        string _title;
        /// <summary>
        /// Size(50) limits the column to 50 characters; in lookups this column comes first, 350
        /// wide and sorted ascending.
        /// </summary>
        [Size(50), LookupDisplay, LookupColumn(nameof(Title), SortMode = DevExpress.Data.ColumnSortOrder.Ascending, Width = 350, Order = 1)]
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(nameof(Title), ref _title, value); }
        }
        bool _isDefault;
        public bool IsDefault
        {
            get { return _isDefault; }
            set { SetPropertyValue(nameof(IsDefault), ref _isDefault, value); }
        }

        bool _inactive;
        public bool Inactive
        {
            get { return _inactive; }
            set { SetPropertyValue(nameof(Inactive), ref _inactive, value); }
        }

        public static new FieldsClass Fields
        {
            get
            {
                // Built on first use and then shared by every caller; the cast to object makes the
                // test a plain reference comparison.
                if ((object)_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return ((FieldsClass)(_Fields));
            }
        }
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            /// <summary>
            /// With a prefix such as "Type", GetNestedName returns "Type.Title", so criteria can
            /// reach this class through a reference held by another class.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            public DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(ID)));
            public DevExpress.Data.Filtering.OperandProperty Title => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Title)));
            public DevExpress.Data.Filtering.OperandProperty IsDefault => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(IsDefault)));
            public DevExpress.Data.Filtering.OperandProperty Inactive => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Inactive)));
        }
        private static FieldsClass _Fields;
    }
}
