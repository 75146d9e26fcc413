/*
 * A persistent email address in tblContactEmail, owned by a Contact through the
 * tblContactEmailLink association. Its IsPrimary and EmailAddress setters push changes up to the
 * owning contact. Marking a record primary makes it Contact.PrimaryEmail, and editing a primary
 * record's address raises the contact's EmailAddress notification. DefaultProperty names
 * EmailAddress as the value that represents the record.
 */
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    [Persistent("tblContactEmail")]
    [DefaultProperty("EmailAddress")]
    public class ContactEmail : BaseObject
    {
        public ContactEmail(UnitOfWork session) : base(session) { }

        private static FieldsClass _Fields;

        private string _emailAddress;
        private Contact _contact;
        private int _iD;
        private bool _isPrimary;
        private bool _noSpam;
        private bool _useForENS;

        public static FieldsClass Fields => _Fields ?? (_Fields = new FieldsClass());

        /// <summary>
        /// This is the other end of Contact.EmailAddresses, so the association name must match the
        /// one there.
        /// </summary>
        [Association(@"tblContactEmailLink", UseAssociationNameAsIntermediateTableName = true)]
        public Contact Contact
        {
            get => _contact;
            set => SetPropertyValue("Contact", ref _contact, value);
        }

        [Size(250)]
        public string EmailAddress
        {
            get => _emailAddress;
            // Only a primary record attached to a contact notifies it, because
            // Contact.EmailAddress reads the primary address alone; edits to other records leave
            // it unchanged.
            set
            {
                SetPropertyValue(nameof(EmailAddress), ref _emailAddress, value);
                if (IsReady() && Contact != null && IsPrimary)
                    Contact.UpdateEmailAddress();
            }
        }

        [Key(true)]
        public int ID
        {
            get => _iD;
            set => SetPropertyValue("ID", ref _iD, value);
        }

        public bool IsPrimary
        {
            get => _isPrimary;
            // Setting true hands the change to Contact.PrimaryEmail, which then clears the flag on
            // the contact's other emails. The != this check ends the recursion, since that setter
            // writes IsPrimary back on this record. Setting false clears only this flag and leaves
            // Contact.PrimaryEmail as it was.
            set
            {
                SetPropertyValue(nameof(IsPrimary), ref _isPrimary, value);
                if (IsReady() && Contact != null && IsPrimary && Contact.PrimaryEmail != this)
                    Contact.PrimaryEmail = this;
            }
        }

        public bool NoSpam
        {
            get => _noSpam;
            set => SetPropertyValue("NoSpam", ref _noSpam, value);
        }

        public bool UseForENS
        {
            get => _useForENS;
            set => SetPropertyValue("UseForENS", ref _useForENS, value);
        }


        /// <summary>
        /// Criteria operands for ContactEmail. Contact returns a nested Contact.FieldsClass, so a
        /// filter on emails can reach paths such as Contact.FullName.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public const string ContactFieldName = @"Contact";
            public const string EmailAddressFieldName = @"EmailAddress";
            public const string IDFieldName = @"ID";
            public const string IsPrimaryFieldName = @"IsPrimary";
            public const string NoSpamFieldName = @"NoSpam";
            public const string UseForENSFieldName = @"UseForENS";

            public Contact.FieldsClass Contact => new Contact.FieldsClass(GetNestedName(ContactFieldName));
            public OperandProperty EmailAddress => new OperandProperty(GetNestedName(EmailAddressFieldName));
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
            public OperandProperty IsPrimary => new OperandProperty(GetNestedName(IsPrimaryFieldName));
            public OperandProperty NoSpam => new OperandProperty(GetNestedName(NoSpamFieldName));
            public OperandProperty UseForENS => new OperandProperty(GetNestedName(UseForENSFieldName));
        }
    }
}
