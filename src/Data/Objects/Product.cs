/*
 * Maps rows of tblProduct to persistent products with a title, make, model, a ProductGroup
 * reference, and a collection of EntityAsset objects linked through the ProductAsset association.
 * Two properties are stored under other column names: Title in Description and Inactive in Hidden.
 * Code and criteria still use the property names. The static Fields instance and its nested
 * FieldsClass build typed criteria and continue through ProductGroup into that class's builder.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using Expand.Attributes.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblProduct")]
    [DefaultProperty("Title")]
    [ActiveFlagField("Inactive")]
    public class Product : BaseObject
    {
        private string fTitle;
        private bool fInactive;
        private string fMake;
        private string fModel;
        private ProductGroup fProductGroup;
        private int fID;
        private static FieldsClass _fields;

        /// <summary>
        /// Capped at 50 characters and stored in the Description column.
        /// </summary>
        [Size(50)]
        [Persistent("Description")]
        [LookupColumn("Product", ColumnSortOrder.Ascending)]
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

        /// <summary>
        /// Persisted as the Hidden column. The ActiveFlagField attribute on the class names this
        /// property by its code name, Inactive.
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

        public string Make
        {
            get
            {
                return fMake;
            }
            set
            {
                SetPropertyValue("Make", ref fMake, value);
            }
        }

        public string Model
        {
            get
            {
                return fModel;
            }
            set
            {
                SetPropertyValue("Model", ref fModel, value);
            }
        }

        /// <summary>
        /// A plain reference with no Association, so ProductGroup keeps no list of its products.
        /// </summary>
        [LookupColumn("Group", ColumnSortOrder.Ascending, "ProductGroup.Title", 200, 1)]
        public ProductGroup ProductGroup
        {
            get
            {
                return fProductGroup;
            }
            set
            {
                SetPropertyValue("ProductGroup", ref fProductGroup, value);
            }
        }

        /// <summary>
        /// Collection end of the ProductAsset association. XPO fills it from a reference on
        /// EntityAsset that carries the same association name.
        /// </summary>
        [Association("ProductAsset")]
        public XPCollection<EntityAsset> Assets
        {
            get
            {
                return GetCollection<EntityAsset>("Assets");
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

        public Product(UnitOfWork Session)
            : base(Session)
        {

        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Created on first read and reused after that. Its operands name Product's own properties.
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

        public override string ToString()
        {
            // Returns null when Title is unset.
            return Title;
        }
        public new class FieldsClass : BaseObject.FieldsClass
        {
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
                    return new OperandProperty(this.GetNestedName("Title"));
                }
            }

            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Inactive"));
                }
            }

            public OperandProperty Make
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Make"));
                }
            }

            public OperandProperty Model
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Model"));
                }
            }

            /// <summary>
            /// Returns ProductGroup's builder rooted at this path. A filter can then reach the
            /// group's members and, through its Parent member, the group's ancestors.
            /// </summary>
            public ProductGroup.FieldsClass ProductGroup
            {
                get
                {
                    return new ProductGroup.FieldsClass(this.GetNestedName("ProductGroup"));
                }
            }

            /// <summary>
            /// Assets is a collection, so this operand names the whole collection path rather than
            /// a single value.
            /// </summary>
            public OperandProperty Assets
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Assets"));
                }
            }

            public new OperandProperty ID
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("ID"));
                }
            }
        }
    }

}
