/*
 * Maps tblLeadSourceLegacy to persistent objects whose key and title are stored in the columns
 * intLeadSourceID and strLeadSourceDesc. Each record can point at a replacement in three
 * independent forms: a LeadSource, a LeadSourceDetail, or free text. Each setter stores its own
 * value and neither clears nor checks the other two, so any mix can be saved, including none.
 * Fields and FieldsClass build typed criteria and follow the two reference members into those
 * classes' builders.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using DevExpress.Data;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblLeadSourceLegacy")]
    [ActiveFlagField("Inactive")]
    public class LeadSourceLegacy : BaseObject
    {
        private bool fInactive;
        /// <summary>
        /// A plain reference with no Association, so the target LeadSource holds no back-collection
        /// of legacy records.
        /// </summary>
        private LeadSource fReplacedByLeadSource;
        /// <summary>
        /// Also a plain reference with no Association. It is set independently of
        /// ReplacedByLeadSource.
        /// </summary>
        private LeadSourceDetail fReplacedByLeadSourceDetail;
        /// <summary>
        /// Free-text replacement kept alongside the two references. It does not link to any row.
        /// </summary>
        private string fReplacedByLeadSourceCustom;
        private int fID;
        private string fTitle;
        private static FieldsClass _fields;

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

        public LeadSource ReplacedByLeadSource
        {
            get
            {
                return fReplacedByLeadSource;
            }
            set
            {
                SetPropertyValue("ReplacedByLeadSource", ref fReplacedByLeadSource, value);
            }
        }

        public LeadSourceDetail ReplacedByLeadSourceDetail
        {
            get
            {
                return fReplacedByLeadSourceDetail;
            }
            set
            {
                SetPropertyValue("ReplacedByLeadSourceDetail", ref fReplacedByLeadSourceDetail, value);
            }
        }

        public string ReplacedByLeadSourceCustom
        {
            get
            {
                return fReplacedByLeadSourceCustom;
            }
            set
            {
                SetPropertyValue("ReplacedByLeadSourceCustom", ref fReplacedByLeadSourceCustom, value);
            }
        }

        [Key(true)]
        [Persistent("intLeadSourceID")]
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
        /// Mapped to strLeadSourceDesc. Criteria still use the property name Title, as FieldsClass
        /// does.
        /// </summary>
        [Persistent("strLeadSourceDesc")]
        [LookupDisplay]
        [LookupColumn("Lead Sources", ColumnSortOrder.Ascending)]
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
        public LeadSourceLegacy(UnitOfWork Session)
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
        /// Built once on first read. With no path, its operands name properties of LeadSourceLegacy
        /// directly.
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

        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(String propertyName) : 
                    base(propertyName)
            {
            }

            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Inactive"));
                }
            }

            /// <summary>
            /// Returns LeadSource's builder rooted at ReplacedByLeadSource, so a filter can test,
            /// for example, Fields.ReplacedByLeadSource.Title.
            /// </summary>
            public LeadSource.FieldsClass ReplacedByLeadSource
            {
                get
                {
                    return new LeadSource.FieldsClass(this.GetNestedName("ReplacedByLeadSource"));
                }
            }

            /// <summary>
            /// Same pattern for the detail reference: the returned builder's operands are prefixed
            /// with ReplacedByLeadSourceDetail.
            /// </summary>
            public LeadSourceDetail.FieldsClass ReplacedByLeadSourceDetail
            {
                get
                {
                    return new LeadSourceDetail.FieldsClass(this.GetNestedName("ReplacedByLeadSourceDetail"));
                }
            }

            public OperandProperty ReplacedByLeadSourceCustom
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("ReplacedByLeadSourceCustom"));
                }
            }

            public new OperandProperty ID
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("ID"));
                }
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Title"));
                }
            }
        }
    }

}
