/*
 * Defines a lookup type for dealer assignment deals, stored in tblSaleDealerAssignmentDealType.
 * Each row has a title, a description, and default and inactive flags. The class attributes name
 * IsDefault as the default field and Inactive as the active flag. Title is marked for lookup
 * display and as the lookup column, sorted ascending. The nested FieldsClass, reached through the
 * static Fields property, supplies OperandProperty handles for criteria on Title, IsDefault,
 * Description and Inactive.
 */
namespace Expand.Data.Objects
{
    using Expand.Core;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using Expand.Attributes.Data;
    using System;

    [Persistent(@"tblSaleDealerAssignmentDealType")]
    [DefaultField(nameof(IsDefault))]
    [ActiveFlagField(nameof(Inactive))]
    public partial class SaleDealerAssignmentDealType : BaseObject
    { // Xpo Object: tblSaleDealerAssignmentDealType
        public SaleDealerAssignmentDealType(UnitOfWork session) : base(session) { }

        /// <summary>
        /// The key is generated by XPO (Key(true)).
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }

        /// <summary>
        /// Limited to 100 characters. Title is the text shown for this type in lookups, and it is
        /// the only lookup column, sorted ascending.
        /// </summary>
        [Size(100)]
        [LookupDisplay]
        [LookupColumn(nameof(Title), Order = 0, SortMode = DevExpress.Data.ColumnSortOrder.Ascending)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue(nameof(Title), ref fTitle, value); }
        }

        /// <summary>
        /// The class-level DefaultField attribute refers to this flag. Nothing in this class stops
        /// more than one row from being marked default.
        /// </summary>
        public bool IsDefault
        {
            get { return fIsDefault; }
            set { SetPropertyValue(nameof(IsDefault), ref fIsDefault, value); }
        }

        /// <summary>
        /// Limited to 250 characters.
        /// </summary>
        [Size(250)]
        public string Description
        {
            get { return fDescription; }
            set { SetPropertyValue(nameof(Description), ref fDescription, value); }
        }

        /// <summary>
        /// The ActiveFlagField attribute refers to this flag, so rows are marked inactive rather
        /// than removed.
        /// </summary>
        public bool Inactive
        {
            get { return fInactive; }
            set { SetPropertyValue(nameof(Inactive), ref fInactive, value); }
        }

      
        #region Fields

        /// <summary>
        /// Each handle prefixes its constant name through GetNestedName, so the same class serves
        /// both root criteria and nested paths.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public const string TitleFieldName = "Title";
            public OperandProperty Title { get { return new OperandProperty(GetNestedName(TitleFieldName)); } }
            public const string IsDefaultFieldName = "IsDefault";
            public OperandProperty IsDefault { get { return new OperandProperty(GetNestedName(IsDefaultFieldName)); } }
            public const string DescriptionFieldName = "Description";
            public OperandProperty Description { get { return new OperandProperty(GetNestedName(DescriptionFieldName)); } }
            public const string InactiveFieldName = "Inactive";
            public OperandProperty Inactive { get { return new OperandProperty(GetNestedName(InactiveFieldName)); } }
        }

        private static FieldsClass fFields;
        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
        #endregion
    } // public partial class SaleDealerAssignmentDealType

    #region Properties Declarationss

    public partial class SaleDealerAssignmentDealType
    { // Xpo Object: tblSaleDealerAssignmentDealType
        /// <summary>
        /// Backing fields for the properties in the first declaration. They are written only
        /// through SetPropertyValue.
        /// </summary>
        private int fID;
        private bool fIsDefault;
        private bool fInactive;
        private string fDescription;
        private string fTitle;
    
    }
    #endregion Properties Declarationss

}
