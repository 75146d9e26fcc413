/*
 * Maps rows of tblProductGroup to a tree of product groups, exposed to tree-list views through the
 * ITreeListItem interfaces. Parent and the aggregated Details collection are the two ends of one
 * association. ParentID reads and writes the link by key, and DisplayName joins ancestor titles
 * with " - ". Title and Inactive are stored in the Description and Hidden columns. Unlike
 * LeadSource, the Parent and Title setters here check no ancestors and raise no DisplayName
 * notices.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using DevExpress.Data;
using Expand.Attributes.Data;
using Expand;


namespace Expand.Data.Objects
{
    [Persistent("tblProductGroup")]
    [ActiveFlagField("Inactive")]
    public class ProductGroup : BaseObject, ITreeListItem, ITreeListItemDisplayName, ITreeListItemSupportsDisabled, ITreeListItemOrderable
    {
        
        #region "Fields"

        /// <summary>
        /// Typed criteria builder. Each operand takes its member name from the constants below.
        /// Parent returns another FieldsClass, so paths can climb the tree, for example
        /// Fields.Parent.Title.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string TitleFieldName = "Title";
            public const string ParentFieldName = "Parent";
            public const string DetailsFieldName = "Details";
            public const string ParentIDFieldName = "ParentID";
            public const string DisplayNameFieldName = "DisplayName";
            public const string OrderFieldName = "Order";
            public const string InactiveFieldName = "Inactive";
            public const string IDFieldName = "ID";

            public FieldsClass()
            {
            }

            public FieldsClass(String propertyName)
                : base(propertyName)
            {
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(TitleFieldName));
                }
            }

            /// <summary>
            /// The nested builder's operands are prefixed with Parent, and each further .Parent
            /// adds another level.
            /// </summary>
            public FieldsClass Parent
            {
                get
                {
                    return new FieldsClass(this.GetNestedName(ParentFieldName));
                }
            }

            public OperandProperty Details
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(DetailsFieldName));
                }
            }

            public OperandProperty ParentID
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(ParentIDFieldName));
                }
            }

            public OperandProperty DisplayName
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(DisplayNameFieldName));
                }
            }

            public OperandProperty Order
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(OrderFieldName));
                }
            }

            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(InactiveFieldName));
                }
            }

            public new OperandProperty ID
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(IDFieldName));
                }
            }
        }

        #endregion

        #region "Fields"

        private int fParentID;
        private ProductGroup fParent;
        private int fOrder;
        /// <summary>
        /// Shared criteria builder behind Fields, created on first read.
        /// </summary>
        private static FieldsClass _fields;
        private string fTitle;
        private bool fInactive;
        private int fID;

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Capped at 50 characters and stored in the Description column.
        /// </summary>
        [Size(50)]
        [Persistent("Description")]
        [LookupColumn("Product Group", ColumnSortOrder.Ascending )]
        [LookupDisplay]
        public string Title
        {
            get
            {
                return fTitle;
            }
            set
            {
                SetPropertyValue("Title", ref fTitle, value);
            }
        }

        [Association("ProductGroup-Details")]
        public ProductGroup Parent
        {
            get
            {
                return fParent;
            }
            set
            {
                // Assigns directly. It does not walk the ancestor chain and raises no change
                // notice for DisplayName.
                SetPropertyValue("Parent", ref fParent, value);
            }
        }

        /// <summary>
        /// Aggregated tells XPO that the child groups belong to this group, so deleting the group
        /// also deletes its Details.
        /// </summary>
        [Association("ProductGroup-Details"), Aggregated]
        public XPCollection<ProductGroup> Details
        {
            get
            {
                return GetCollection<ProductGroup>("Details");
            }
        }

        /// <summary>
        /// The alias lets criteria use ParentID as IsNull(Parent.ID,0). This matches the getter,
        /// which returns 0 for a root group.
        /// </summary>
        [PersistentAlias("IsNull(Parent.ID,0)")]
        public int ParentID
        {
            get
            {
                if (Parent == null)
                    return 0;
                else
                    return Parent.ID;
            }
            set
            {
                // Only positive keys are looked up. A value of 0 or below leaves Parent unchanged,
                // so ParentID cannot turn a group into a root.
                if (value > 0)
                {
                    // Any exception from the lookup is swallowed, and the existing parent stays in
                    // place.
                    try
                    {
                        Parent = Session.GetObjectByKey<ProductGroup>(value);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        
        /// <summary>
        /// Server-side form of DisplayName that spells out only the four nearest ancestors. The
        /// getter below recurses through every level.
        /// </summary>
        [PersistentAlias("CONCAT(\r\nIIf(IsNull(Parent.Parent.Parent.Parent), '', Parent.Parent.Parent.Parent.Title + ' - '),\r\nIIf(IsNull(Parent.Parent.Parent), '', Parent.Parent.Parent.Title + ' - '),\r\nIIf(IsNull(Parent.Parent), '', Parent.Parent.Title + ' - '),\r\nIIf(IsNull(Parent), '', Parent.Title + ' - '),\r\nTitle)")]
        public string DisplayName
        {
            get
            {
                // Example: "Phones" under the root "Hardware" gives "Hardware - Phones". A root
                // returns its Title alone.
                return (Parent != null ? Parent.DisplayName + " - " : "") + Title;
            }
        }

        public int Order
        {
            get
            {
                return fOrder;
            }
            set
            {
                SetPropertyValue("Order", ref fOrder, value);
            }
        }

        /// <summary>
        /// Explicit interface implementation that maps tree-list disabling onto Inactive, so
        /// disabling a group persists it as inactive.
        /// </summary>
        bool ITreeListItemSupportsDisabled.IsDisabled
        {
            get
            {
                return Inactive;
            }
            set
            {
                Inactive = value;
            }
        }

        /// <summary>
        /// Persisted as the Hidden column. ActiveFlagField on the class refers to it by its code
        /// name, Inactive.
        /// </summary>
        [Persistent("Hidden")]
        public bool Inactive
        {
            get
            {
                return fInactive;
            }
            set
            {
                SetPropertyValue("Inactive", ref fInactive, value);
            }
        }

        [Key(true)]
        public int ID
        {
            get
            {
                return fID;
            }
            set
            {
                SetPropertyValue("ID", ref fID, value);
            }
        }

        #endregion


        #region "Constructors"

        public ProductGroup(UnitOfWork Session)
            : base(Session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #endregion

        public override string ToString()
        {
            return Title;
        }

        
        /// <summary>
        /// Created on first read and reused after that. With no path, its operands name
        /// ProductGroup's own properties.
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
    }

}
