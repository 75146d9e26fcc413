/*
 * Maps a named split of a sale between two reps to the tblSaleDealSplit table through XPO. Only
 * Rep1Percent can be set from outside. Its setter also writes the complement, 1 minus the value,
 * into the private Rep2Percent field once the object reports ready. The private field is persisted
 * under its own column, and Rep2Percent exposes it read-only. The nested FieldsClass, reached
 * through the static Fields property, hands out OperandProperty objects for building criteria on
 * each property.
 */
namespace Expand.Data.Objects
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using Expand.Attributes.Data;

    [Persistent(@"tblSaleDealSplit")]
    [DefaultField(nameof(IsDefault))]
    [ActiveFlagField(nameof(Inactive))]
    public partial class SaleDealSplit : BaseObject
    {
        // Xpo Object: tblSaleDealSplit
        bool _inactive,_isDefault;
        string _title, _titleReverse;
        decimal _rep1Percent;
        private int fID;
        /// <summary>
        /// This attribute maps the private field to the Rep2Percent column, so the derived share is
        /// stored even though its public property has no setter.
        /// </summary>
        [Persistent("Rep2Percent")]
        decimal _rep2Percent;
        public bool Inactive { get { return _inactive; } set { SetPropertyValue(nameof(Inactive), ref _inactive  , value); } }
        /// <summary>
        /// Returns the criteria handle for IsDefault, the same property the DefaultField attribute
        /// names, so callers can filter for the default split.
        /// </summary>
        public static OperandProperty GetDefaultProperty()
        {
            return Fields.IsDefault;
        }

        

        public bool IsDefault { get { return _isDefault; } set { SetPropertyValue(nameof(IsDefault), ref _isDefault, value); } }
        [Persistent("Name")]
        [Size(50)]
         [LookupDisplay]
         [LookupColumn("Splits", DevExpress.Data.ColumnSortOrder.Ascending)]
         public string Title { get { return _title; } set { SetPropertyValue(nameof(Title), ref _title, value); } }
        public string TitleReverse { get { return _titleReverse; } set { SetPropertyValue(nameof(TitleReverse), ref _titleReverse, value); } }
        /// <summary>
        /// The split is held as fractions of 1, not whole percents. Setting 0.6 leaves Rep2Percent
        /// at 0.4, and setting 1 leaves it at 0.
        /// </summary>
        public decimal Rep1Percent { get { return _rep1Percent; } set { SetPropertyValue(nameof(Rep1Percent), ref _rep1Percent, value);
                // When IsReady() is false, only Rep1Percent changes and Rep2Percent keeps whatever
                // value it already holds.
                if (IsReady())
                {
                    // The field is written through SetPropertyValue because Rep2Percent has no
                    // setter. This way the derived share still goes through XPO's change tracking
                    // under its own name.
                    SetPropertyValue(nameof(Rep2Percent), ref _rep2Percent, 1 - value);
                }
            } }
        /// <summary>
        /// The alias points criteria on Rep2Percent at the persisted private member.
        /// </summary>
        [PersistentAlias("_rep2Percent")]
        public decimal Rep2Percent { get { return _rep2Percent; }  }
        /// <summary>
        /// The key is generated by XPO (Key(true)) and stored in the SDID column.
        /// </summary>
        [Key(true)]
        [Persistent("SDID")]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(Fields.ID.PropertyName, ref fID, value); }
        }
        public SaleDealSplit(UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        public override string ToString()
        {
            return Title;
        }
        #region Fields

        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public OperandProperty Inactive { get { return new OperandProperty(GetNestedName("Inactive")); } }
            public OperandProperty IsDefault { get { return new OperandProperty(GetNestedName("IsDefault")); } }
            public OperandProperty Title { get { return new OperandProperty(GetNestedName("Title")); } }
            public OperandProperty TitleReverse { get { return new OperandProperty(GetNestedName("TitleReverse")); } }
            public OperandProperty Rep1Percent { get { return new OperandProperty(GetNestedName("Rep1Percent")); } }
            public OperandProperty Rep2Percent { get { return new OperandProperty(GetNestedName("Rep2Percent")); } }
            public OperandProperty ID { get { return new OperandProperty(GetNestedName("ID")); } }
        }

        private static FieldsClass _fields;
        /// <summary>
        /// Created on first access and then reused, since FieldsClass holds no per-object state.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
        #endregion
    }
}
