/*
 * A persistent contact in tblContact that may reference a Dealer, Entity and Supplier and a
 * manager through ReportsTo/Reports, and that owns its email and phone records. The PrimaryEmail
 * and PrimaryPhone setters keep each child's IsPrimary flag in step. ContactEmail and ContactPhone
 * call back into those setters, or into UpdateEmailAddress/UpdatePhoneNumber, when their own
 * values change. EmailAddress and PhoneNumber are alias properties read from the primary child,
 * and those callbacks are what raise their change notifications. FieldsClass builds criteria
 * operands, including nested paths into related objects.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

// ReSharper disable once CheckNamespace

namespace Expand.Data.Objects
{
    [Persistent("tblContact")]
    public class Contact : BaseObject
    {
        public Contact(UnitOfWork Session) : base(Session) { }

        private int fID;
        private static FieldsClass _Fields;

        private string _comment;
        private Dealer _dealer;
        private Entity _entity;
        private string _fullName;
        private string _position;
        private ContactEmail _primaryEmail;
        private ContactPhone _primaryPhone;
        private Contact _reportsTo;
        private Supplier _supplier;

        /// <summary>
        /// Created on first access and shared by all Contact instances. The PrimaryEmail and
        /// PrimaryPhone setters use it to name the alias properties they notify.
        /// </summary>
        public static FieldsClass Fields => _Fields ?? (_Fields = new FieldsClass());

        /// <summary>
        /// Size(-1) gives the column unlimited length.
        /// </summary>
        [Size(-1)]
        public string Comment
        {
            get => _comment;
            set => SetPropertyValue("Comment", ref _comment, value);
        }

        /// <summary>
        /// XPO pairs the two ends of an association by this name, so it must match the one declared
        /// on Dealer. The same holds for Entity and Supplier below.
        /// </summary>
        [Association(@"tblDealerContacts", UseAssociationNameAsIntermediateTableName = true)]
        public Dealer Dealer
        {
            get => _dealer;
            set => SetPropertyValue("Dealer", ref _dealer, value);
        }

        /// <summary>
        /// In criteria, XPO evaluates the alias path in the database. In memory, the getter reads
        /// the primary record and returns an empty string, not null, when there is none.
        /// </summary>
        [PersistentAlias("PrimaryEmail.EmailAddress")]
        public string EmailAddress
        {
            get => PrimaryEmail?.EmailAddress ?? string.Empty;
        }

        /// <summary>
        /// Aggregated means these ContactEmail records are owned by the contact and are deleted
        /// with it.
        /// </summary>
        [Association(@"tblContactEmailLink", UseAssociationNameAsIntermediateTableName = true)]
        [Aggregated]
        public XPCollection<ContactEmail> EmailAddresses => GetCollection<ContactEmail>(nameof(EmailAddresses));

        [Association(@"tblEntityContacts", UseAssociationNameAsIntermediateTableName = true)]
        public Entity Entity
        {
            get => _entity;
            set => SetPropertyValue("Entity", ref _entity, value);
        }

        [Size(200)]
        public string FullName
        {
            get => _fullName;
            set => SetPropertyValue("FullName", ref _fullName, value);
        }

        [Key(true)]
        public int ID {
            get => fID;
            set => SetPropertyValue("ID", ref fID, value);
        }

        /// <summary>
        /// Works like EmailAddress: the alias path is used in criteria, and the getter yields an
        /// empty string when no primary phone is set.
        /// </summary>
        [PersistentAlias("PrimaryPhone.Number")]
        public string PhoneNumber
        {
            get => PrimaryPhone?.Number ?? string.Empty;
        }

        /// <summary>
        /// Owned like EmailAddresses, so these ContactPhone records are deleted with the contact.
        /// </summary>
        [Association(@"tblContactPhoneLink", UseAssociationNameAsIntermediateTableName = true)]
        [Aggregated]
        public XPCollection<ContactPhone> PhoneNumbers => GetCollection<ContactPhone>(nameof(PhoneNumbers));

        [Size(100)]
        public string Position
        {
            get => _position;
            set => SetPropertyValue("Position", ref _position, value);
        }

        /// <summary>
        /// Setting this marks only the matching record in EmailAddresses as primary and clears the
        /// flag on every other one; null, or a record not in the collection, clears them all.
        /// Example: with emails a and b, setting PrimaryEmail = b sets a.IsPrimary false and
        /// b.IsPrimary true. b's setter then sees Contact.PrimaryEmail == b and does not call back,
        /// which ends the recursion.
        /// </summary>
        public ContactEmail PrimaryEmail
        {
            get => _primaryEmail;
            set
            {
                SetPropertyValue(nameof(PrimaryEmail), ref _primaryEmail, value);
                // EmailAddress is an alias with no field of its own, so its notification is raised
                // here by hand, even if the reference did not change.
                OnChanged(Fields.EmailAddress);
                // While IsReady() is false, the child flags are not touched; only the reference
                // and the notification change.
                if (IsReady())
                {
                    foreach (ContactEmail e in EmailAddresses)
                    {
                        e.IsPrimary = PrimaryEmail == e;
                    }
                }

            }
        }

        /// <summary>
        /// Works like PrimaryEmail, over PhoneNumbers. ContactPhone.IsPrimary calls back here,
        /// guarded the same way so the loop does not recurse.
        /// </summary>
        public ContactPhone PrimaryPhone
        {
            get => _primaryPhone;
            set
            {
                SetPropertyValue(nameof(PrimaryPhone), ref _primaryPhone, value);
                OnChanged(Fields.PhoneNumber);
                if (IsReady())
                {
                    foreach (ContactPhone p in PhoneNumbers)
                    {
                        p.IsPrimary = PrimaryPhone == p;
                    }
                }
            }
        }

        /// <summary>
        /// Reports and ReportsTo share one association name, which makes them the two ends of the
        /// same self-reference. Setting c.ReportsTo = m puts c in m.Reports.
        /// </summary>
        [Association(@"tblContactReports", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Contact> Reports => GetCollection<Contact>(nameof(Reports));

        [Association(@"tblContactReports", UseAssociationNameAsIntermediateTableName = true)]
        public Contact ReportsTo
        {
            get => _reportsTo;
            set => SetPropertyValue("ReportsTo", ref _reportsTo, value);
        }

        [Association(@"tblSupplierContacts", UseAssociationNameAsIntermediateTableName = true)]
        public Supplier Supplier
        {
            get => _supplier;
            set => SetPropertyValue("Supplier", ref _supplier, value);
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Called by a primary ContactPhone when its Number changes, so anything bound to the
        /// PhoneNumber alias sees the new value.
        /// </summary>
        public void UpdatePhoneNumber()
        {
            OnChanged(Fields.PhoneNumber);
        }

        /// <summary>
        /// The email counterpart of UpdatePhoneNumber, called from ContactEmail.EmailAddress when a
        /// primary record's address changes.
        /// </summary>
        public void UpdateEmailAddress()
        {
            OnChanged(Fields.EmailAddress);
        }

        /// <summary>
        /// Each property returns a new operand, or a nested FieldsClass, built through
        /// GetNestedName. The propertyName constructor is how related classes reach Contact's
        /// fields, for example ContactEmail.Fields.Contact.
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
            public const string DealerFieldName = @"Dealer";
            public const string EmailAddressesFieldName = @"EmailAddresses";
            public const string EmailAddressFieldName = @"EmailAddress";
            public const string EntityFieldName = @"Entity";
            public const string FullNameFieldName = @"FullName";
            public const string IDFieldName = @"ID";
            public const string PhoneNumberFieldName = @"PhoneNumber";
            public const string PhoneNumbersFieldName = @"PhoneNumbers";
            public const string PositionFieldName = @"Position";
            public const string PrimaryEmailFieldName = @"PrimaryEmail";
            public const string PrimaryPhoneFieldName = @"PrimaryPhone";
            public const string ReportsFieldName = @"Reports";
            public const string ReportsToFieldName = @"ReportsTo";
            public const string SupplierFieldName = @"Supplier";

            public OperandProperty Comment => new OperandProperty(GetNestedName(CommentFieldName));
            public Dealer.FieldsClass Dealer => new Dealer.FieldsClass(GetNestedName(DealerFieldName));
            public OperandProperty EmailAddress => new OperandProperty(GetNestedName(EmailAddressFieldName));
            public OperandProperty EmailAddresses => new OperandProperty(GetNestedName(EmailAddressesFieldName));
            public Entity.FieldsClass Entity => new Entity.FieldsClass(GetNestedName(EntityFieldName));
            public OperandProperty FullName => new OperandProperty(GetNestedName(FullNameFieldName));
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
            public OperandProperty PhoneNumber => new OperandProperty(GetNestedName(PhoneNumberFieldName));
            public OperandProperty PhoneNumbers => new OperandProperty(GetNestedName(PhoneNumbersFieldName));
            public OperandProperty Position => new OperandProperty(GetNestedName(PositionFieldName));
            public ContactEmail.FieldsClass PrimaryEmail => new ContactEmail.FieldsClass(GetNestedName(PrimaryEmailFieldName));
            public ContactPhone.FieldsClass PrimaryPhone => new ContactPhone.FieldsClass(GetNestedName(PrimaryPhoneFieldName));
            public OperandProperty Reports => new OperandProperty(GetNestedName(ReportsFieldName));
            /// <summary>
            /// Returns another Contact.FieldsClass, so paths can be chained up the reporting line,
            /// such as Fields.ReportsTo.ReportsTo.FullName.
            /// </summary>
            public Contact.FieldsClass ReportsTo => new Contact.FieldsClass(GetNestedName(ReportsToFieldName));
            public Supplier.FieldsClass Supplier => new Supplier.FieldsClass(GetNestedName(SupplierFieldName));
        }
    }
}
