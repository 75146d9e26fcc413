/*
 * Persists quote tools with XPO and defines typed criteria operands for querying them. Most
 * properties pass changes through SetPropertyValue so the session tracks them. The Image property
 * is loaded only on first access. Title is computed on read, and both ToString and the
 * QuoteToolInfo snapshot use that computed value. Before this object is deleted, OnDeleting opens
 * a separate session and removes the DealerVendor rows that point at this tool's ID.
 */
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using Expand.Attributes.Data;
using Expand.Extensions;
using Newtonsoft.Json;
using System.Drawing;

namespace Expand.Data.Objects {
    [DefaultProperty("Title")]
	[Persistent("tblQuoteTool")]
    public class QuoteTool : BaseObject {

        private string _description;
        private bool _isGlobal;
        private int fFileSize;
        private string fFileName;
        private string fFolderLocation;
        private int fID;
        private string fSupportFiles;
        /// <summary>
        /// Maps the backing field to the Title column with a 75-character limit; the Title property
        /// below reads and writes this field.
        /// </summary>
        [Persistent("Title"), Size(75)]
        private string fTitle;
        private int fToolID;

        /// <summary>
        /// The explicit numbers keep each member's stored value fixed even if members are reordered
        /// or inserted.
        /// </summary>
        public enum ToolTypeEnum {
            ELMEVEX_Vendor_Tool = 1,
            Direct_Vendor_Tool = 2,
            ELMEVEX_Pricing_Tool = 3,
            Install_Tool = 4,
            Brochure = 5,
            Application = 6,
            Link = 7,
        }
        
        public int FileSize {
            get { return fFileSize; }
            set { SetPropertyValue<int>("FileSize", ref fFileSize, value); }
        }

        private QuoteToolInfo fQuoteToolInfo;
        /// <summary>
        /// Builds the snapshot on the first call and returns the same instance afterwards, so it
        /// holds the property values from that first call. Its Title includes the pricing-tool
        /// suffix when one applies.
        /// </summary>
        public QuoteToolInfo ToQuoteToolInfo() {
            if (fQuoteToolInfo == null) {
                fQuoteToolInfo = new QuoteToolInfo {
                    ID = ID,
                    Title = Title,
                    Description = Description,
                    FileName = FileName,
                    FileSize = FileSize,
                    FolderLocation = FolderLocation,
                    ToolID = ToolID,
                    ToolType = ToolType,
                };
            }
            return fQuoteToolInfo;

        }

        
        /// <summary>
        /// Delayed means the image is fetched on first read rather than with the row, and
        /// ImageValueConverter converts between Image and the stored value; both accessors go
        /// through the static Fields operand.
        /// </summary>
        [ValueConverter(typeof(ImageValueConverter)), Delayed]
        public Image Image {
            get { return GetDelayedPropertyValue<Image>(Fields.Image); }
            set { SetDelayedPropertyValue<Image>(Fields.Image, value); }
        }

        [Size(50)]
        public string FileName {
            get { return fFileName; }
            set { SetPropertyValue<string>("FileName", ref fFileName, value); }
        }
        
        [Size(SizeAttribute.Unlimited)]
        public string FolderLocation {
            get { return fFolderLocation; }
            set { SetPropertyValue<string>("FolderLocation", ref fFolderLocation, value); }
        }
        
        [Key(true)]
        public int ID {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        
        [Size(255)]
        public string SupportFiles {
            get { return fSupportFiles; }
            set { SetPropertyValue<string>("SupportFiles", ref fSupportFiles, value); }
        }
        
        /// <summary>
        /// The alias points criteria and sorting at the raw field, so queries and lookup ordering
        /// use the stored title without the suffix the getter adds.
        /// </summary>
        [PersistentAlias("fTitle")]
        [LookupColumn("Quote Tool", DevExpress.Data.ColumnSortOrder.Ascending), LookupDisplay]
        public string Title {
            get {
                // For example, fTitle "Rates" with FolderLocation "East" reads as "Rates (East)";
                // every other tool type returns fTitle unchanged.
                if (ToolType == ToolTypeEnum.ELMEVEX_Pricing_Tool) {
                    return $"{fTitle} ({FolderLocation})";
                }
                return fTitle;
            }
            set { SetPropertyValue<string>("Title", ref fTitle, value); }
        }

        [Size(255)]
        public string Description {
            get { return _description; }
            set { SetPropertyValue<string>("Description", ref _description, value); }
        }

        public int ToolID {
            get { return fToolID; }
            set { SetPropertyValue<int>("ToolID", ref fToolID, value); }
        }

        /// <summary>
        /// Setting UseAssociationNameAsIntermediateTableName makes the association name the name of
        /// the link table for this many-to-many relation.
        /// </summary>
        [Association("tblQuoteToolDealerManufacturer", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<DealerManufacturer> Manufacturers {
            get {
                return GetCollection<DealerManufacturer>("Manufacturers");
            }
        }

        public bool IsGlobal {
            get { return _isGlobal; }
            set { SetPropertyValue<bool>("IsGlobal", ref _isGlobal, value); }

        }


        private ToolTypeEnum fToolType;
        public ToolTypeEnum ToolType {
            get { return fToolType; }
            set { SetPropertyValue<ToolTypeEnum>("ToolType", ref fToolType, value); }
        }

        public QuoteTool(UnitOfWork Session) : base(Session) { }

        protected override void OnDeleting() {
            base.OnDeleting();
            // The vendor rows are loaded and deleted in their own session, not this object's
            // Session, and that session commits only if it has an open transaction.
            IExpandSession session = ISession.CreateSession();
            var deletingDealerVendors = new XPCollection<DealerVendor>(session.This, DealerVendor.Fields.TBSPT.ID == this.ID.ToOperandValue());
            // The loop deletes index 0 until the count reaches zero, so it relies on each Delete
            // removing that object from this collection.
            while (deletingDealerVendors.Count != 0) {
                deletingDealerVendors[0].Delete();
            }
            if (session.InTransaction) {
                session.CommitChanges();
            }
        }

        /// <summary>
        /// Aggregated makes these DealerVendor objects owned by this tool in XPO's object model.
        /// </summary>
        [Association, Aggregated]
        public XPCollection<DealerVendor> Vendors {
            get {
                return GetCollection<DealerVendor>("Vendors");
            }
        }

        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        public override string ToString() {
            return this.Title;
        }

        private static FieldsClass _fields;

        /// <summary>
        /// Creates the operand set on first access and then reuses it. The new keyword hides
        /// BaseObject's Fields, so QuoteTool.Fields returns this class's operands.
        /// </summary>
        public static new FieldsClass Fields {
            get {
                if(object.ReferenceEquals(_fields, null))
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        public new class FieldsClass : BaseObject.FieldsClass {
            public FieldsClass() { }
            /// <summary>
            /// The propertyName constructor lets GetNestedName prefix each operand with a reference
            /// path, so the same operands can be used through a related object.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty Description {
                get { return new OperandProperty(GetNestedName("Description")); }
            }

            public OperandProperty FileName {
                get { return new OperandProperty(GetNestedName("FileName")); }
            }

            public OperandProperty FolderLocation {
                get { return new OperandProperty(GetNestedName("FolderLocation")); }
            }

            public OperandProperty ID {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            public OperandProperty Image {
                get { return new OperandProperty(GetNestedName("Image")); }
            }

            public CriteriaOperator IsGlobal {
                get { return new OperandProperty(GetNestedName("IsGlobal")); }
            }

            public OperandProperty SupportFiles {
                get { return new OperandProperty(GetNestedName("SupportFiles")); }
            }

            public OperandProperty Title {
                get { return new OperandProperty(GetNestedName("Title")); }
            }

            public OperandProperty ToolID {
                get { return new OperandProperty(GetNestedName("ToolID")); }
            }

            public OperandProperty Manufacturers {
                get { return new OperandProperty(GetNestedName("Manufacturers")); }
            }

            public OperandProperty ToolType {
                get { return new OperandProperty(GetNestedName("ToolType")); }
            }
        }
    }
}
