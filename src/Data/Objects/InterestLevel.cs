/*
 * Persists an interest level lookup in tblInterestLevel, where the Title property lives in column
 * Description and the Description property in column DescriptionReal. Each level carries a
 * category from the nested enum and an integer SortOrder. As an ITreeListItem it forms a flat
 * list, since every level reports a parent of 0. The static Fields set exposes constant property
 * names and criteria operands built from them, and GetSortField hands SortOrder's name to callers.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Lookup table for the client interest level
    /// </summary>
    [Persistent("tblInterestLevel")]
    [ActiveFlagField("Inactive")]
    public class InterestLevel : BaseObject, ITreeListItem
    {

        #region Class Constructors

        public InterestLevel(UnitOfWork Session)
          : base(Session)
        {
        }
        #endregion

        private bool _inactive;

        public bool Inactive
        {
            get { return _inactive; }
            set { SetPropertyValue("Inactive", ref _inactive, value); }
        }

        private string fTitle;

        /// <summary>
        /// The lookup column shows this value first, at width 100, without imposing a sort.
        /// </summary>
        [Size(50), Persistent("Description"), LookupColumn("Interest Level", width: 100, columnSortOrder: ColumnSortOrder.None, orderIndex: 0)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue("Title", ref fTitle, value); }
        }

        private string _description;
        /// <summary>
        /// The level of interest in projects/work
        /// </summary>
        [Persistent("DescriptionReal")]
        [LookupDisplay]
        [LookupColumn("Description", width: 300, columnSortOrder: ColumnSortOrder.None, orderIndex: 1)]
        public string Description
        {
            get { return _description; }
            set { SetPropertyValue("Description", ref _description, value); }
        }

        private int fID;
        [Key(autoGenerate: true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue("ID", ref fID, value); }
        }
        /// <summary>
        /// Always 0 and ignores writes, so every level sits at the root of a tree list and nothing
        /// about parents is stored.
        /// </summary>
        [NonPersistent]
        public int ParentID
        {
            get { return 0; }
            set { }
        }


        /// <summary>
        /// XPO stores enums as their underlying integer by default, so reordering
        /// InterestLevelCategory members would change the meaning of rows already saved.
        /// </summary>
        private InterestLevelCategory fCategory;

        public InterestLevelCategory Category
        {
            get => fCategory;
            set => SetPropertyValue(nameof(Category), ref fCategory, value);
        }

        private int _sortOrder;

        /// <summary>
        /// Sort Order property for custom lookup sorting interest level sorts standard on description.
        /// </summary>
        public int SortOrder
        {
            get => _sortOrder;
            set => SetPropertyValue("SortOrder", ref _sortOrder, value);
        }

        private static FieldsClass _fields;
        public static FieldsClass Fields
        {
            get
            {
                // Built on first access and then reused; without a lock, two threads may each
                // build one, but both produce the same operands.
                if (ReferenceEquals(_fields, null)) _fields = new FieldsClass();
                return _fields;
            }
        }
        public new class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// The constants come from nameof, so renaming a property updates both the constant and
            /// every operand path built from it.
            /// </summary>
            public const string InactiveFieldName = nameof(Inactive);
            public const string TitleFieldName = nameof(Title);
            public const string DescriptionFieldName = nameof(Description);
            public const string IDFieldName = nameof(ID);
            public const string CategoryFieldName = nameof(Category);
            public const string SortOrderFieldName = nameof(SortOrder);
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty Inactive => new OperandProperty(base.GetNestedName(InactiveFieldName));

            public OperandProperty Title => new OperandProperty(base.GetNestedName(TitleFieldName));

            public OperandProperty Description => new OperandProperty(base.GetNestedName(DescriptionFieldName));

            public OperandProperty ID => new OperandProperty(base.GetNestedName(IDFieldName));

            public OperandProperty Category => new OperandProperty(base.GetNestedName(CategoryFieldName));

            public OperandProperty SortOrder => new OperandProperty(base.GetNestedName(SortOrderFieldName));
        }
        /// <summary>
        /// NotApplicable is 0, so a level whose Category was never set reads as NotApplicable.
        /// </summary>
        public enum InterestLevelCategory
        {
            NotApplicable,
            Suspect,
            Prospect,
            Quoting,
            Client,
            Competitor
        }

        /// <summary>
        /// Only calls the base, so a new level starts with Category NotApplicable, SortOrder 0 and
        /// Inactive false.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Returns Title, whereas the lookup display uses Description.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Takes PropertyName from the SortOrder operand of the shared root field set.
        /// </summary>
        public static string GetSortField()
        {
            return Fields.SortOrder.PropertyName;
        }
    }
}
