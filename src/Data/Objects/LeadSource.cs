/*
 * Maps rows of tblLeadSource to persistent objects that form a tree through a self-reference, and
 * exposes that tree to tree-list views through the ITreeListItem interfaces. Parent holds the link
 * upward and Details holds the children, and one association ties the two together. ParentID reads
 * and writes that link by key. DisplayName joins the titles of all ancestors with " - ", so the
 * Parent and Title setters raise change notices for it. The nested FieldsClass builds criteria
 * operands by property path, and the static Fields instance is the root where those paths start.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using Expand.Attributes.Data;
using Expand;
using DevExpress.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblLeadSource")]
    [ActiveFlagField("Inactive")]
    public class LeadSource : BaseObject, ITreeListItem, ITreeListItemDisplayName, ITreeListItemSupportsDisabled, ITreeListItemOrderable
    {
        private int fOrder;
        /// <summary>
        /// Backing field for Parent. It is written only through the Parent setter, which rejects
        /// any value that would create a cycle.
        /// </summary>
        private LeadSource fParent;
        private string fDescription;
        private int fID;
        private bool fInactive;
        private bool fIsCustom;
        private bool _isUser;
        private string fTitle;

        /// <summary>
        /// Size(-1) removes XPO's default string length, so the column can hold text of any length.
        /// </summary>
        [Size(-1)]
        [LookupColumn("Description", ColumnSortOrder.None, null, 300, 1)]
        public string Description
        {
            get
            {
                return fDescription;
            }
            set
            {
                SetPropertyValue("Description", ref fDescription, value);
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
        /// <summary>
        /// Explicit interface implementation, so IsDisabled can only be reached through an
        /// ITreeListItemSupportsDisabled reference. Reads and writes go straight to Inactive, so
        /// disabling a node in a tree list is persisted as Inactive = true.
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

        public bool IsCustom
        {
            get
            {
                return fIsCustom;
            }
            set
            {
                SetPropertyValue("IsCustom", ref fIsCustom, value);
            }
        }

        public bool IsUser
        {
            get
            {
                return _isUser;
            }
            set
            {
                SetPropertyValue("IsUser", ref _isUser, value);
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

        [Association("LeadSourceParent")]
        public LeadSource Parent
        {
            get
            {
                return fParent;
            }
            set
            {
                // Refuses to make a node its own parent or the child of one of its descendants.
                for (LeadSource loNode = value; loNode != null; loNode = loNode.Parent)
                    if (loNode == this)
                        return;
                // Reached only when the walk from value up to the root never met this object. A
                // null value skips the loop and clears the link. A rejected value returns
                // silently, keeping the old parent and raising no change.
                SetPropertyValue("Parent", ref fParent, value);
                // DisplayName is built from the ancestor chain, so a new parent changes it. Only
                // this object is notified; its descendants are not.
                OnChanged("DisplayName");
            }
        }

        /// <summary>
        /// The alias lets criteria and sorting use ParentID as IsNull(Parent.ID,0). This matches
        /// the getter, which yields 0 for a root node.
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
                // Only positive keys are looked up. A value of 0 or below is ignored, so setting
                // ParentID to 0 keeps the current parent rather than making the node a root. The
                // assignment goes through Parent, so the cycle check applies here too.
                if (value > 0)
                    Parent = Session.GetObjectByKey<LeadSource>(value);
            }
        }

        /// <summary>
        /// Other end of the LeadSourceParent association. It holds every LeadSource whose Parent is
        /// this object.
        /// </summary>
        [Association("LeadSourceParent")]
        public XPCollection<LeadSource> Details
        {
            get
            {
                return GetCollection<LeadSource>("Details");
            }
        }
        /// <summary>
        /// Shared criteria builder behind Fields, created on first read.
        /// </summary>
        private static FieldsClass _fields;

        /// <summary>
        /// The alias gives queries a server-side form of DisplayName but spells out only the four
        /// nearest ancestors. The getter below recurses through the whole chain, so the two can
        /// differ for nodes more than four levels deep.
        /// </summary>
        [PersistentAlias("CONCAT(\r\nIIf(IsNull(Parent.Parent.Parent.Parent), '', Parent.Parent.Parent.Parent.Title + ' - '),\r\nIIf(IsNull(Parent.Parent.Parent), '', Parent.Parent.Parent.Title + ' - '),\r\nIIf(IsNull(Parent.Parent), '', Parent.Parent.Title + ' - '),\r\nIIf(IsNull(Parent), '', Parent.Title + ' - '),\r\nTitle)")]
        public string DisplayName
        {
            get
            {
                // Recursive. A node titled "Web" under "Online" under the root "Marketing" yields
                // "Marketing - Online - Web". A root yields just its Title, and a null Title
                // contributes an empty string.
                return (Parent != null ? Parent.DisplayName + " - " : "") + Title;
            }
        }

        [Size(255)]
        [LookupColumn("Lead Source", ColumnSortOrder.Ascending, null, 150, 0)]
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
                // The extra notices are raised only when IsReady() returns true. Direct children
                // are told their DisplayName changed because it embeds this Title; grandchildren
                // are not notified.
                if (IsReady())
                {
                    OnChanged("DisplayName");
                    foreach (LeadSource loL1 in Details)
                    {
                        loL1.OnChanged("DisplayName");
                    }
                }
            }
        }

        public LeadSource(UnitOfWork Session)
            : base(Session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Returns null when Title is unset.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }


        /// <summary>
        /// Created on first read and then shared by every caller. It carries no path, so its
        /// operands name properties of LeadSource itself.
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

        /// <summary>
        /// Typed criteria builder. Each property returns an operand for the matching member, with
        /// this instance's path added in front through GetNestedName.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// These constants give compile-time names for the same members and are used by the
            /// operand properties below.
            /// </summary>
            public new const string DescriptionFieldName = "Description";

            public new const string IDFieldName = "ID";

            public new const string InactiveFieldName = "Inactive";

            public new const string IsCustomFieldName = "IsCustom";

            public new const string IsUserFieldName = "IsUser";

            public new const string OrderFieldName = "Order";

            public new const string ParentFieldName = "Parent";

            public new const string ParentIDFieldName = "ParentID";

            public new const string DetailsFieldName = "Details";

            public new const string DisplayNameFieldName = "DisplayName";

            public new const string TitleFieldName = "Title";

            public FieldsClass()
            {
            }

            public FieldsClass(String propertyName) : 
                    base(propertyName)
            {
            }

            public new OperandProperty Description
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.DescriptionFieldName));
                }
            }

            public new OperandProperty ID
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.IDFieldName));
                }
            }

            public new OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.InactiveFieldName));
                }
            }

            public new OperandProperty IsCustom
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.IsCustomFieldName));
                }
            }

            public new OperandProperty IsUser
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.IsUserFieldName));
                }
            }

            public new OperandProperty Order
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.OrderFieldName));
                }
            }

            /// <summary>
            /// Returns a FieldsClass rooted at Parent, so chains such as Fields.Parent.Parent.Title
            /// can reach ancestors in criteria.
            /// </summary>
            public new FieldsClass Parent
            {
                get
                {
                    return new FieldsClass(this.GetNestedName(FieldsClass.ParentFieldName));
                }
            }

            public new OperandProperty ParentID
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.ParentIDFieldName));
                }
            }

            public new OperandProperty Details
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.DetailsFieldName));
                }
            }

            public new OperandProperty DisplayName
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.DisplayNameFieldName));
                }
            }

            public new OperandProperty Title
            {
                get
                {
                    return new OperandProperty(this.GetNestedName(FieldsClass.TitleFieldName));
                }
            }
        }
    }

}
