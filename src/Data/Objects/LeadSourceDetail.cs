/*
 * Maps rows of tblLeadSourceDetail to persistent objects. Each holds a title, a description,
 * Inactive and IsCustom flags, and one LeadSource reference stored in the TypeID column. The
 * static Fields instance and the nested FieldsClass build typed criteria operands. Through the
 * LeadSource member, a path can continue into LeadSource's own operands.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using Expand.Attributes.Data;
using DevExpress.Data.Filtering;

namespace Expand.Data.Objects
{
    // More information on XPO is at http://www.devexpress.com/xpo.
    [Persistent("tblLeadSourceDetail")]
    [ActiveFlagField("Inactive")]
    public class LeadSourceDetail : BaseObject
    {
        private string fDescription;
        private int fID;
        private bool fInactive;
        private bool fIsCustom;
        private string fTitle;
        private LeadSource fLeadSource;

        /// <summary>
        /// Size(-1) removes the length limit on the Description column.
        /// </summary>
        [Size(-1)]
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

        /// <summary>
        /// Capped at 255 characters.
        /// </summary>
        [Size(255)]
        [LookupDisplay]
        [LookupColumn("Title")]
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
        /// Stored in a TypeID column rather than one named after the property. It is a plain
        /// reference with no Association, so LeadSource has no collection that lists its details.
        /// </summary>
        [Persistent("TypeID")]
        public LeadSource LeadSource
        {
            get
            {
                return fLeadSource;
            }
            set
            {
                SetPropertyValue("LeadSource", ref fLeadSource, value);
            }
        }
        /// <summary>
        /// Shared criteria builder behind Fields, created on first read and reused.
        /// </summary>
        private static FieldsClass _fields;

        public LeadSourceDetail(UnitOfWork Session)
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
        /// Unlike LeadSource.FieldsClass, the member names here are string literals. A renamed
        /// property must be changed both in its declaration and in the matching operand below.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(String propertyName) : 
                    base(propertyName)
            {
            }

            public OperandProperty Description
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Description"));
                }
            }

            public new OperandProperty ID
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("ID"));
                }
            }

            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Inactive"));
                }
            }

            public OperandProperty IsCustom
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("IsCustom"));
                }
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(this.GetNestedName("Title"));
                }
            }

            /// <summary>
            /// Returns LeadSource's builder rooted at this path, so a filter can reach the related
            /// source's properties, for example Fields.LeadSource.Title.
            /// </summary>
            public LeadSource.FieldsClass LeadSource
            {
                get
                {
                    return new LeadSource.FieldsClass(this.GetNestedName("LeadSource"));
                }
            }
        }
    }

}
