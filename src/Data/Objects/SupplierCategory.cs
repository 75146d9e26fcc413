/*
 * Persistent lookup row of supplier categories in tblSupplierCategory, holding a
 * database-generated ID, a lookup title and an inactive flag named by ActiveFlagField. It follows
 * the shape of SupplierAccountType but has no default flag.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblSupplierCategory")]
    [ActiveFlagField(nameof(Inactive))]
    public class SupplierCategory : BaseObject
    {
        public SupplierCategory(UnitOfWork Session) :base(Session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        int fID;
        /// <summary>
        /// The database assigns the ID on first save, so a new category reads 0 until it is
        /// committed.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }
        string _title;
        /// <summary>
        /// Title is capped at 50 characters and comes first in lookups, 350 wide and sorted
        /// ascending.
        /// </summary>
        [Size(50), LookupDisplay, LookupColumn(nameof(Title), Order = 1, SortMode = DevExpress.Data.ColumnSortOrder.Ascending, Width = 350)]
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(nameof(Title), ref _title, value); }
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
                // Created on first use and then reused; the cast to object forces a plain
                // reference test.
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
            /// A prefix such as "Category" turns the paths below into "Category.Title" and so on,
            /// for criteria that reach this class through a reference.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            public DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(ID)));
            public DevExpress.Data.Filtering.OperandProperty Title => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Title)));
            public DevExpress.Data.Filtering.OperandProperty Inactive => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Inactive)));
        }
        private static FieldsClass _Fields;
    }
}
