/*
 * A persistent phone number in tblContactPhone, owned by a Contact through tblContactPhoneLink,
 * with a type, a comment and an inactive flag. It follows the same primary pattern as
 * ContactEmail. Setting IsPrimary makes the record Contact.PrimaryPhone, and changing a primary
 * record's Number raises the contact's PhoneNumber notification. The ActiveFlagField attribute is
 * given IsInactive by name, and DefaultProperty names Number as the value that represents the
 * record.
 */
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblContactPhone")]
    [ActiveFlagField(nameof(IsInactive))]
    [DefaultProperty("Number")]
    public class ContactPhone : BaseObject
    {
        public ContactPhone(UnitOfWork session) : base(session) { }

        static FieldsClass _Fields;

        private string _comment;
        private Contact _contact;
        private int _iD;
        private bool _isInactive;
        private bool _isPrimary;
        private string _number;
        private PhoneTypeEnum _phoneType;

        public static FieldsClass Fields => _Fields ?? (_Fields = new FieldsClass());

        [Size(200)]
        public string Comment
        {
            get => _comment;
            set => SetPropertyValue(nameof(Comment), ref _comment, value);
        }

        [Association(@"tblContactPhoneLink", UseAssociationNameAsIntermediateTableName = true)]
        public Contact Contact
        {
            get => _contact;
            set => SetPropertyValue(nameof(Contact), ref _contact, value);
        }

        [Key(true)]
        public int ID
        {
            get => _iD;
            set => SetPropertyValue(nameof(ID), ref _iD, value);
        }

        /// <summary>
        /// Nothing here links this flag to IsPrimary, so an inactive record can still be the
        /// contact's primary phone.
        /// </summary>
        public bool IsInactive
        {
            get => _isInactive;
            set => SetPropertyValue(nameof(IsInactive), ref _isInactive, value);
        }

        /// <summary>
        /// Same rules as ContactEmail.IsPrimary. Setting true hands off to Contact.PrimaryPhone,
        /// which clears the other phones' flags, and the != this guard stops the setter from
        /// calling back into itself. Setting false leaves Contact.PrimaryPhone unchanged.
        /// </summary>
        public bool IsPrimary
        {
            get => _isPrimary;
            set
            {
                SetPropertyValue(nameof(IsPrimary), ref _isPrimary, value);
                if (IsReady() && Contact != null && IsPrimary && Contact.PrimaryPhone != this)
                    Contact.PrimaryPhone = this;
            }
        }

        [Size(50)]
        public string Number
        {
            get => _number;
            // Only a primary, attached record notifies the contact, because Contact.PhoneNumber
            // shows the primary number alone. Numbers on other records can change without any
            // notice to the contact.
            set
            {
                SetPropertyValue(nameof(Number), ref _number, value);
                if (IsReady() && Contact != null && IsPrimary)
                {
                    Contact.UpdatePhoneNumber();
                }
            }
        }

        public PhoneTypeEnum PhoneType
        {
            get => _phoneType;
            set => SetPropertyValue(nameof(PhoneType), ref _phoneType, value);
        }

        /// <summary>
        /// Members run from 1 to 5, so the default 0 held by a new record's PhoneType matches none
        /// of them until a type is assigned.
        /// </summary>
        public enum PhoneTypeEnum : int
        {
            Mobile = 1,
            Business = 2,
            Fax = 3,
            Direct = 4,
            Other = 5
        }

        /// <summary>
        /// Criteria operands for ContactPhone. Contact yields a nested Contact.FieldsClass, so a
        /// filter on phones can reach, for example, Contact.FullName or Contact.ReportsTo.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public const string CommentFieldName = @"Comment";
            public const string ContactFieldName = @"Contact";
            public const string IDFieldName = @"ID";
            public const string IsInactiveFieldName = @"IsInactive";
            public const string IsPrimaryFieldName = @"IsPrimary";
            public const string NumberFieldName = @"Number";
            public const string PhoneTypeFieldName = @"PhoneType";

            public OperandProperty Comment => new OperandProperty(GetNestedName(CommentFieldName));
            public Contact.FieldsClass Contact => new Contact.FieldsClass(GetNestedName(ContactFieldName));
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
            public OperandProperty IsInactive => new OperandProperty(GetNestedName(IsInactiveFieldName));
            public OperandProperty IsPrimary => new OperandProperty(GetNestedName(IsPrimaryFieldName));
            public OperandProperty Number => new OperandProperty(GetNestedName(NumberFieldName));
            public OperandProperty PhoneType => new OperandProperty(GetNestedName(PhoneTypeFieldName));
        }
    }
}
