/*
 * Defines the persisted supplier record in the XPO data layer. Each settable property writes its
 * private field through SetPropertyValue, so the unit of work tracks the change. Read-only
 * properties build formatted street, postal and warehouse addresses from those fields. The suburb,
 * state and postcode setters also raise change notification for the matching Line3 property,
 * because that property is computed from them. GetMultiplier resolves a commission multiplier by
 * asking GetCurrentBandAssignedAsOf for the band in force on a date, and otherwise falls back to
 * the supplier's own default. The nested FieldsClass supplies typed criteria operands and
 * property-name constants, reached through the lazily built static Fields instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Expand.Attributes.Data;
using Expand.Extensions;
using System.Linq.Expressions;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Maps the class to the tblSupplier table. Properties marked PersistentAlias below have no
    /// column of their own; they are evaluated from other columns.
    /// </summary>
    [Persistent("tblSupplier")]
    [AttachmentSupported(AttachmentType.Supplier)]
    [ActiveFlagField("Inactive")]
    public class Supplier : BaseObject, IAddressObject, IActivitiesObject, IAddressDetailObject
    {
        /// <summary>
        /// Backing fields are written only through SetPropertyValue in the setters. Assigning them
        /// directly would bypass XPO change tracking and property-changed notifications.
        /// </summary>
        private string fAddressGeocoded;
        /// <summary>
        /// Shared by all suppliers and built on first read of the static Fields property. It holds
        /// no per-record data.
        /// </summary>
        private static FieldsClass fFields;
        private SupplierAccountType _accountType;
        private SupplierCategory _category;
        private Contact _contactAccounts;
        private Contact _contactBusinessDevelopment;
        private Contact _contactMainOffice;
        private Contact _contactPurchasing;
        private Contact _contactWarehouse;
        private string _legalName;
        private SupplierStatus _status;
        private string fABN;
        private string fACN;
        private string fAddress2;
        private string fAddressLine1;
        private string fBankAccount;
        private string fBankAccountName;
        private string fBankBSB;
        private string fBankName;
        private string fComment;
        private string fCompany;
        /// <summary>
        /// AfterConstruction sets this to 1 for new records. GetMultiplier reads it only when no
        /// band applies, and only if it is greater than zero.
        /// </summary>
        private decimal fDefaultVendorCommissionMultiplier;
        private int fID;
        private string fPartAlertNote;
        private string fPostalAddressLine1;
        private string fPostalAddressLine2;
        private string fPostalPostCode;
        private string fPostalState;
        private string fPostalSuburb;
        private string fPostCode;
        private string fState;
        private string fSuburb;
        private string fWarehouseAddressLine1;
        private string fWarehouseAddressLine2;
        private string fWarehousePostCode;
        private string fWarehouseState;
        private string fWarehouseSuburb;
        private string fWebsite;
        private string fWebsitePassword;
        private string fWebsiteUsername;
        private double fLongitude;
        private double fLatitude;

        /// <summary>
        /// Binds the record to the unit of work it is loaded or created in. CreateUserViewActivity
        /// commits through this same session.
        /// </summary>
        public Supplier(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// One-to-many link matched to the other side by its association name. GetCollection loads
        /// the items from the session when the property is first read.
        /// </summary>
        [Association("tblSupplierVendorServiceProducts")]
        public XPCollection<VendorServiceProduct> Products => GetCollection<VendorServiceProduct>("Products");

        [Association("SupplierActivities")]
        public XPCollection<UserActivity> Activities => GetCollection<UserActivity>("Activities");

        /// <summary>
        /// XPO calls this only for newly created objects, not for records loaded from the database.
        /// Loaded suppliers therefore keep their stored multiplier.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // A new supplier starts with a neutral multiplier of 1, so GetMultiplier's no-band
            // fallback leaves amounts unchanged until someone edits it.
            DefaultVendorCommissionMultiplier = 1;
        }

        public override AttachmentType GetAttachmentType()
        {
            return AttachmentType.Supplier;
        }

        /// <summary>
        /// Supplies editor validation feedback. Only a missing Category produces an error here;
        /// every other property returns without setting info.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            // Compares the two names lower-cased as a prefix, so nested paths that begin with the
            // category property name are flagged too. The error is raised only while Category is
            // null.
            if (propertyName.ToLower().StartsWith(Fields.Category.PropertyName.ToLower()) &&
                Category == null)
            {
                info.ErrorText = "Type is required";
                // Marks the error as critical rather than a warning, so the editor shows it as a
                // blocking problem.
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            }
        }

        /// <summary>
        /// Passing true makes XPO generate the key value when the record is first saved; new
        /// unsaved objects hold the default until then.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue("ID", ref fID, value);
        }

        [Association("Supplier-Attachments")]
        public XPCollection<Attachment> Attachments => GetCollection<Attachment>("Attachments");

        [Size(50)]
        public string ABN
        {
            get => fABN;
            set => SetPropertyValue("ABN", ref fABN, value);
        }

        public SupplierAccountType AccountType
        {
            get => _accountType;
            set => SetPropertyValue("AccountType", ref _accountType, value);
        }

        [Size(50)]
        public string ACN
        {
            get => fACN;
            set => SetPropertyValue("ACN", ref fACN, value);
        }

        /// <summary>
        /// The alias expression is what database criteria and sorting use. It joins every part with
        /// fixed separators. The getter below is used in memory and skips empty parts, so the two
        /// strings can differ when a line is blank.
        /// </summary>
        [PersistentAlias("Concat(AddressLine1, ', ', AddressLine2, ', ', Suburb, ' ', State, ' ', ToStr(PostCode))")]
        public string Address
        {
            get
            {
                // Builds the address piece by piece so that a separator is added only when
                // something already precedes it. Example: AddressLine1 "12 Main St", AddressLine2
                // empty, Suburb "Hill", State "NSW", PostCode "800" gives "12 Main St, Hill NSW
                // 0800".
                var address = string.Empty;
                if (!string.IsNullOrEmpty(AddressLine1))
                    address += AddressLine1;
                if (!string.IsNullOrEmpty(AddressLine2))
                {
                    if (!string.IsNullOrEmpty(address))
                        address += ", ";
                    address += AddressLine2;
                }

                if (!string.IsNullOrEmpty(Suburb))
                {
                    if (!string.IsNullOrEmpty(address))
                        address += ", ";
                    address += Suburb;
                }

                // State is appended after a space with no comma. If every earlier part is empty,
                // the result starts with a leading space.
                if (!string.IsNullOrEmpty(State))
                    address += " " + State;
                // The postcode is added only when it parses as a positive number. "0", an empty
                // value and non-numeric text are all dropped. A short numeric code is left-padded
                // with zeros to four characters.
                if (double.TryParse(PostCode, out var postCodeNumber) && postCodeNumber > 0)
                    address += " " + PostCode.PadLeft(4, '0');
                return address;
            }
        }


        /// <summary>
        /// Explicit interface members that map the interface's Address1 and Address2 onto
        /// AddressLine1 and AddressLine2. Reading or writing through the interface therefore goes
        /// through the same setters and change tracking.
        /// </summary>
        string IAddressDetailObject.Address1
        {
            get => AddressLine1;
            set => AddressLine1 = value;
        }

        [Size(200)]
        public string AddressLine1
        {
            get => fAddressLine1;
            set => SetPropertyValue(Fields.AddressLine1, ref fAddressLine1, value);
        }


        string IAddressDetailObject.Address2
        {
            get => AddressLine2;
            set => AddressLine2 = value;
        }

        /// <summary>
        /// The property name differs from the stored column. Persistent keeps the column as
        /// Address2, while code and criteria use AddressLine2.
        /// </summary>
        [Size(200), Persistent("Address2")]
        public string AddressLine2
        {
            get => fAddress2;
            set => SetPropertyValue(Fields.AddressLine2, ref fAddress2, value);
        }

        /// <summary>
        /// Plain concatenation with no empty checks, so null parts leave their separators behind.
        /// For example, a null Suburb with State "NSW" and PostCode "2000" gives ", NSW 2000". The
        /// Suburb, State and PostCode setters raise change notification for this property.
        /// </summary>
        [PersistentAlias("Concat(Suburb, ', ', State,' ',PostCode)")]
        public string AddressLine3 => Suburb + ", " + State + " " + PostCode;

        [Association("SupplierBands")]
        public XPCollection<SupplierBand> Bands => GetCollection<SupplierBand>("Bands");

        /// <summary>
        /// Returns the band assignment whose period contains the given moment, using the current
        /// local time when no moment is passed. The start is inclusive and the end is exclusive, so
        /// a band that ends at T does not cover T itself. A null EffectiveTill means the band has
        /// no end.
        /// </summary>
        public SupplierBand GetCurrentBandAssignedAsOf(DateTime? DateAsOf = null)
        {
            if (!DateAsOf.HasValue)
                DateAsOf = DateTime.Now;
            // Filters the Bands collection in memory and returns the first match in collection
            // order. If several assignments cover the same moment, the order in which they were
            // loaded decides which one wins. It returns null when none match.
            return Bands.Where(assignment =>
                    assignment.EffectiveFrom <= DateAsOf &&
                    (assignment.EffectiveTill == null || assignment.EffectiveTill > DateAsOf))
                .FirstOrDefault();
        }

        [Size(50)]
        public string BankAccount
        {
            get => fBankAccount;
            set => SetPropertyValue("BankAccount", ref fBankAccount, value);
        }

        [Size(50)]
        public string BankAccountName
        {
            get => fBankAccountName;
            set => SetPropertyValue("BankAccountName", ref fBankAccountName, value);
        }

        [Size(50)]
        public string BankBSB
        {
            get => fBankBSB;
            set => SetPropertyValue("BankBSB", ref fBankBSB, value);
        }

        [Size(50)]
        public string BankName
        {
            get => fBankName;
            set => SetPropertyValue("BankName", ref fBankName, value);
        }

        public SupplierCategory Category
        {
            get => _category;
            set => SetPropertyValue("Category", ref _category, value);
        }

        /// <summary>
        /// Size -1 declares an unlimited-length text column instead of the default fixed length.
        /// </summary>
        [Size(-1)]
        public string Comment
        {
            get => fComment;
            set => SetPropertyValue("Comment", ref fComment, value);
        }

        [Size(100)]
        [LookupDisplay]
        [LookupColumn("Company", Width = 250, Order = 1)]
        public string Company
        {
            get => fCompany;
            set => SetPropertyValue("Company", ref fCompany, value);
        }

        public Contact ContactAccounts
        {
            get => _contactAccounts;
            set => SetPropertyValue("ContactAccounts", ref _contactAccounts, value);
        }

        public Contact ContactBusinessDevelopment
        {
            get => _contactBusinessDevelopment;
            set => SetPropertyValue("ContactBusinessDevelopment", ref _contactBusinessDevelopment, value);
        }

        public Contact ContactMainOffice
        {
            get => _contactMainOffice;
            set => SetPropertyValue("ContactMainOffice", ref _contactMainOffice, value);
        }

        public Contact ContactPurchasing
        {
            get => _contactPurchasing;
            set => SetPropertyValue("ContactPurchasing", ref _contactPurchasing, value);
        }

        /// <summary>
        /// UseAssociationNameAsIntermediateTableName names the link table of this many-to-many
        /// relation after the association, tblSupplierContacts.
        /// </summary>
        [Association("tblSupplierContacts", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Contact> Contacts => GetCollection<Contact>("Contacts");

        public Contact ContactWarehouse
        {
            get => _contactWarehouse;
            set => SetPropertyValue("ContactWarehouse", ref _contactWarehouse, value);
        }


        /// <summary>
        /// Chooses the commission multiplier for a product on a date. When a band is in force, only
        /// its rates are considered. The best-scoring rate is used if its score is at least 1;
        /// otherwise defaultMultiplier is returned, even if the supplier has its own default. With
        /// no band in force, DefaultVendorCommissionMultiplier is used when it is positive, and
        /// otherwise defaultMultiplier.
        /// </summary>
        public decimal GetMultiplier(IVendorServiceProductInfo info, DateTime effectiveDate,
            decimal defaultMultiplier = 1)
        {
            var multiplier = defaultMultiplier;
            // Passes the effective date through, so the band is chosen as of that date rather than
            // the current time.
            var currentBand = GetCurrentBandAssignedAsOf(effectiveDate);
            if (currentBand != null)
            {
                // Sorts the band's rates by match score, highest first. The sort is stable, so
                // when scores tie the rate that comes first in the Rates collection is picked. An
                // empty Rates collection yields null.
                var rst = (from r in currentBand.Rates
                        let score = r.GetProductMatchScore(info)
                        orderby score descending
                        select r).FirstOrDefault();
                // Example: rates scoring 0 and 2 select the rate scoring 2, and its Multiplier is
                // returned. If every rate scores 0, the threshold fails and the caller's
                // defaultMultiplier stays in place.
                if (rst != null && rst.GetProductMatchScore(info) >= 1)
                    multiplier = rst.Multiplier;
            }
            else
            {
                // A zero or negative stored default is ignored, so defaultMultiplier is returned
                // instead. For example, a stored 0 with defaultMultiplier 1 returns 1.
                if (DefaultVendorCommissionMultiplier > 0)
                    multiplier = DefaultVendorCommissionMultiplier;
            }

            return multiplier;
        }

        /// <summary>
        /// Creates a view activity for this supplier through UserActivity.CreateViewActivity and
        /// returns it. Pass false to commit later, together with other edits in the same unit of
        /// work.
        /// </summary>
        public UserActivity CreateUserViewActivity(User user, bool CommitChanges = true)
        {
            var acty = UserActivity.CreateViewActivity(this);
            // CommitChanges saves every pending change in the session, not only the new activity,
            // so any unsaved supplier edits are written at the same time.
            if (CommitChanges)
                Session.CommitChanges();
            return acty;
        }



        public decimal DefaultVendorCommissionMultiplier
        {
            get => fDefaultVendorCommissionMultiplier;
            set => SetPropertyValue("DefaultVendorCommissionMultiplier", ref fDefaultVendorCommissionMultiplier, value);
        }

        /// <summary>
        /// The database expression and the in-memory getter both treat a missing Status, or a
        /// status without a State, as active (false). This keeps criteria and loaded objects in
        /// agreement.
        /// </summary>
        [PersistentAlias("IIf(IsNull(Status.State.IsInactive), false, Status.State.IsInactive)")]
        public bool Inactive => Status?.State?.IsInactive ?? false;

        [Size(200)]
        public string LegalName
        {
            get => _legalName;
            set => SetPropertyValue("LegalName", ref _legalName, value);
        }

        [Association("Supplier-Notes", typeof(Note))]
        public XPCollection<Note> Notes => GetCollection<Note>("Notes");

        [Size(255)]
        public string PartAlertNote
        {
            get => fPartAlertNote;
            set => SetPropertyValue(Fields.PartAlertNote.PropertyName, ref fPartAlertNote, value);
        }

        /// <summary>
        /// Follows the same rules as Address. Here the postcode check uses int.TryParse, so only
        /// whole numbers greater than zero are appended and padded to four digits.
        /// </summary>
        [PersistentAlias(
            "Concat(PostalAddressLine1, ', ', PostalAddressLine2, ', ', PostalSuburb, ' ', PostalState, ' ', ToStr(PostalPostCode))")]
        public string PostalAddress
        {
            get
            {
                var address = string.Empty;
                if (!string.IsNullOrEmpty(PostalAddressLine1))
                    address += PostalAddressLine1;
                if (!string.IsNullOrEmpty(PostalAddressLine2))
                {
                    if (!string.IsNullOrEmpty(address))
                        address += ", ";
                    address += PostalAddressLine2;
                }

                if (!string.IsNullOrEmpty(PostalSuburb))
                {
                    if (!string.IsNullOrEmpty(address))
                        address += ", ";
                    address += PostalSuburb;
                }

                if (!string.IsNullOrEmpty(PostalState))
                    address += " " + PostalState;
                if (int.TryParse(PostalPostCode, out var postCodeNumber) && postCodeNumber > 0)
                    address += " " + PostalPostCode.PadLeft(4, '0');
                return address;
            }
        }

        [Size(200)]
        public string PostalAddressLine1
        {
            get => fPostalAddressLine1;
            set => SetPropertyValue(Fields.PostalAddressLine1, ref fPostalAddressLine1, value);
        }

        [Size(200)]
        public string PostalAddressLine2
        {
            get => fPostalAddressLine2;
            set => SetPropertyValue(Fields.PostalAddressLine2, ref fPostalAddressLine2, value);
        }

        /// <summary>
        /// Same unchecked concatenation as AddressLine3, built from the postal fields. The postal
        /// suburb, state and postcode setters raise its change notification.
        /// </summary>
        [PersistentAlias("Concat(PostalSuburb, ', ', PostalState,' ', PostalPostCode)")]
        public string PostalAddressLine3 => PostalSuburb + ", " + PostalState + " " + PostalPostCode;

        [Size(5)]
        public string PostalPostCode
        {
            get => fPostalPostCode;
            set
            {
                // The value is stored first and then AddressLine3's postal counterpart is
                // announced as changed. Without the second call, bound views showing
                // PostalAddressLine3 would keep the old text.
                SetPropertyValue(Fields.PostalPostCode, ref fPostalPostCode, value);
                OnChanged(Fields.PostalAddressLine3);
            }
        }

        [Size(50)]
        public string PostalState
        {
            get => fPostalState;
            set
            {
                SetPropertyValue(Fields.PostalState, ref fPostalState, value);
                OnChanged(Fields.PostalAddressLine3);
            }
        }

        [Size(50)]
        public string PostalSuburb
        {
            get => fPostalSuburb;
            set
            {
                SetPropertyValue(Fields.PostalSuburb, ref fPostalSuburb, value);
                OnChanged(Fields.PostalAddressLine3);
            }
        }

        [Size(5)]
        public string PostCode
        {
            get => fPostCode;
            set
            {
                // The stored value and its own notification come first. OnChanged then tells
                // listeners that the computed AddressLine3 now has a different value, since XPO
                // cannot see that dependency by itself.
                SetPropertyValue(nameof(PostCode), ref fPostCode, value);
                OnChanged(Fields.AddressLine3);
            }
        }

        [Size(50)]
        public string State
        {
            get => fState;
            set
            {
                SetPropertyValue(nameof(State), ref fState, value);
                OnChanged(Fields.AddressLine3);
            }
        }

        public SupplierStatus Status
        {
            get => _status;
            set => SetPropertyValue("Status", ref _status, value);
        }

        [Size(50)]
        public string Suburb
        {
            get => fSuburb;
            set
            {
                SetPropertyValue(nameof(Suburb), ref fSuburb, value);
                OnChanged(Fields.AddressLine3);
            }
        }

        [Association("tblSupplierTasks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ItemValue> Tasks => GetCollection<ItemValue>("Tasks");

        /// <summary>
        /// Same building rules as PostalAddress, applied to the warehouse fields. The postcode is
        /// appended only if it parses as a positive whole number, padded to four digits.
        /// </summary>
        [PersistentAlias(
            "Concat(WarehouseAddressLine1, ', ', WarehouseAddressLine2, ', ', WarehouseSuburb, ' ', WarehouseState, ' ', ToStr(WarehousePostCode))")]
        public string WarehouseAddress
        {
            get
            {
                var address = string.Empty;
                if (!string.IsNullOrEmpty(WarehouseAddressLine1))
                    address += WarehouseAddressLine1;
                if (!string.IsNullOrEmpty(WarehouseAddressLine2))
                {
                    if (!string.IsNullOrEmpty(address))
                        address += ", ";
                    address += WarehouseAddressLine2;
                }

                if (!string.IsNullOrEmpty(WarehouseSuburb))
                {
                    if (!string.IsNullOrEmpty(address))
                        address += ", ";
                    address += WarehouseSuburb;
                }

                if (!string.IsNullOrEmpty(WarehouseState))
                    address += " " + WarehouseState;
                if (int.TryParse(WarehousePostCode, out var postCodeNumber) && postCodeNumber > 0)
                    address += " " + WarehousePostCode.PadLeft(4, '0');
                return address;
            }
        }

        [Size(200)]
        public string WarehouseAddressLine1
        {
            get => fWarehouseAddressLine1;
            set => SetPropertyValue(Fields.WarehouseAddressLine1, ref fWarehouseAddressLine1, value);
        }

        [Size(200)]
        public string WarehouseAddressLine2
        {
            get => fWarehouseAddressLine2;
            set => SetPropertyValue(Fields.WarehouseAddressLine2, ref fWarehouseAddressLine2, value);
        }

        /// <summary>
        /// Unchecked concatenation of the warehouse suburb, state and postcode. Those three setters
        /// raise its change notification.
        /// </summary>
        [PersistentAlias("Concat(WarehouseSuburb, ', ', WarehouseState,' ', WarehousePostCode)")]
        public string WarehouseAddressLine3 => WarehouseSuburb + ", " + WarehouseState + " " + WarehousePostCode;

        [Size(5)]
        public string WarehousePostCode
        {
            get => fWarehousePostCode;
            set
            {
                SetPropertyValue(Fields.WarehousePostCode, ref fWarehousePostCode, value);
                OnChanged(Fields.WarehouseAddressLine3);
            }
        }

        [Size(50)]
        public string WarehouseState
        {
            get => fWarehouseState;
            set
            {
                SetPropertyValue(Fields.WarehouseState, ref fWarehouseState, value);
                OnChanged(Fields.WarehouseAddressLine3);
            }
        }

        [Size(50)]
        public string WarehouseSuburb
        {
            get => fWarehouseSuburb;
            set
            {
                SetPropertyValue(Fields.WarehouseSuburb, ref fWarehouseSuburb, value);
                OnChanged(Fields.WarehouseAddressLine3);
            }
        }

        [Size(255)]
        public string Website
        {
            get => fWebsite;
            set => SetPropertyValue("Website", ref fWebsite, value);
        }

        [Size(50)]
        public string WebsitePassword
        {
            get => fWebsitePassword;
            set => SetPropertyValue("WebsitePassword", ref fWebsitePassword, value);
        }

        [Size(50)]
        public string WebsiteUsername
        {
            get => fWebsiteUsername;
            set => SetPropertyValue("WebsiteUsername", ref fWebsiteUsername, value);
        }


        /// <summary>
        /// Hides BaseObject.Fields with the supplier-specific operand set. The instance is created
        /// on first access and reused afterwards, so every caller shares one root FieldsClass.
        /// </summary>
        public new static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }


        /// <summary>
        /// Exposes the supplier itself through the address-detail interface. Edits made through it
        /// go straight to this record's address properties.
        /// </summary>
        public IAddressDetailObject AddressDetail => this;

        /// <summary>
        /// Stored as unlimited-length text alongside Latitude and Longitude. Nothing in this class
        /// updates these three values when the address fields change.
        /// </summary>
        [Size(-1)]
        public String AddressGeocoded
        {
            get => fAddressGeocoded;
            set => SetPropertyValue("AddressGeocoded", ref fAddressGeocoded, value);
        }

        public double Latitude
        {
            get => fLatitude;
            set => SetPropertyValue("Latitude", ref fLatitude, value);
        }

        public double Longitude
        {
            get => fLongitude;
            set => SetPropertyValue("Longitude", ref fLongitude, value);
        }


        /// <summary>
        /// Typed helpers for building DevExpress criteria. Each property returns an
        /// OperandProperty, or a nested FieldsClass for reference properties, whose path is
        /// produced by GetNestedName from the name constant. Reference properties return the
        /// related type's FieldsClass, so a path such as Status can be extended into that type's
        /// own fields.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            /// <summary>
            /// Used when a Supplier is reached through another object's reference. The given
            /// property name becomes the prefix that GetNestedName places in front of each field
            /// name here.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }


            public const string ProductsFieldName = "Products";

            /// <summary>
            /// A new operand is built on every read, so callers can combine it freely in criteria
            /// without sharing instances.
            /// </summary>
            public OperandProperty Products => new OperandProperty(GetNestedName(ProductsFieldName));

            public const string ActivitiesFieldName = "Activities";

            public OperandProperty Activities => new OperandProperty(GetNestedName(ActivitiesFieldName));

            /// <summary>
            /// Redeclares the base class constant with new, so code referring to the constant
            /// through this class resolves to Supplier's key name.
            /// </summary>
            public new const string IDFieldName = "ID";

            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));

            public const string AttachmentsFieldName = "Attachments";

            public OperandProperty Attachments => new OperandProperty(GetNestedName(AttachmentsFieldName));

            public const string ABNFieldName = "ABN";

            public OperandProperty ABN => new OperandProperty(GetNestedName(ABNFieldName));

            public const string AccountTypeFieldName = "AccountType";

            /// <summary>
            /// Returns the account type's own FieldsClass rooted at this path, so criteria can
            /// reach fields of the related record through AccountType.
            /// </summary>
            public SupplierAccountType.FieldsClass AccountType =>
                new SupplierAccountType.FieldsClass(GetNestedName(AccountTypeFieldName));

            public const string ACNFieldName = "ACN";

            public OperandProperty ACN => new OperandProperty(GetNestedName(ACNFieldName));

            public const string AddressFieldName = "Address";

            public OperandProperty Address => new OperandProperty(GetNestedName(AddressFieldName));

            public const string AddressLine1FieldName = "AddressLine1";

            public OperandProperty AddressLine1 => new OperandProperty(GetNestedName(AddressLine1FieldName));

            public const string AddressLine2FieldName = "AddressLine2";

            public OperandProperty AddressLine2 => new OperandProperty(GetNestedName(AddressLine2FieldName));

            public const string AddressLine3FieldName = "AddressLine3";

            public OperandProperty AddressLine3 => new OperandProperty(GetNestedName(AddressLine3FieldName));

            public const string BandsFieldName = "Bands";

            public OperandProperty Bands => new OperandProperty(GetNestedName(BandsFieldName));

            public const string BankAccountFieldName = "BankAccount";

            public OperandProperty BankAccount => new OperandProperty(GetNestedName(BankAccountFieldName));

            public const string BankAccountNameFieldName = "BankAccountName";

            public OperandProperty BankAccountName => new OperandProperty(GetNestedName(BankAccountNameFieldName));

            public const string BankBSBFieldName = "BankBSB";

            public OperandProperty BankBSB => new OperandProperty(GetNestedName(BankBSBFieldName));

            public const string BankNameFieldName = "BankName";

            public OperandProperty BankName => new OperandProperty(GetNestedName(BankNameFieldName));

            public const string CategoryFieldName = "Category";

            /// <summary>
            /// Nested field set for the category reference. OnGetPropertyError compares editor
            /// property names with the name this object reports.
            /// </summary>
            public SupplierCategory.FieldsClass Category =>
                new SupplierCategory.FieldsClass(GetNestedName(CategoryFieldName));

            public const string CommentFieldName = "Comment";

            public OperandProperty Comment => new OperandProperty(GetNestedName(CommentFieldName));

            public const string CompanyFieldName = "Company";

            public OperandProperty Company => new OperandProperty(GetNestedName(CompanyFieldName));

            public const string ContactAccountsFieldName = "ContactAccounts";

            public Contact.FieldsClass ContactAccounts =>
                new Contact.FieldsClass(GetNestedName(ContactAccountsFieldName));

            public const string ContactBusinessDevelopmentFieldName = "ContactBusinessDevelopment";

            public Contact.FieldsClass ContactBusinessDevelopment =>
                new Contact.FieldsClass(GetNestedName(ContactBusinessDevelopmentFieldName));

            public const string ContactMainOfficeFieldName = "ContactMainOffice";

            public Contact.FieldsClass ContactMainOffice =>
                new Contact.FieldsClass(GetNestedName(ContactMainOfficeFieldName));

            public const string ContactPurchasingFieldName = "ContactPurchasing";

            public Contact.FieldsClass ContactPurchasing =>
                new Contact.FieldsClass(GetNestedName(ContactPurchasingFieldName));

            public const string ContactsFieldName = "Contacts";

            public OperandProperty Contacts => new OperandProperty(GetNestedName(ContactsFieldName));

            public const string ContactWarehouseFieldName = "ContactWarehouse";

            public Contact.FieldsClass ContactWarehouse =>
                new Contact.FieldsClass(GetNestedName(ContactWarehouseFieldName));

            public const string DefaultVendorCommissionMultiplierFieldName = "DefaultVendorCommissionMultiplier";

            public OperandProperty DefaultVendorCommissionMultiplier =>
                new OperandProperty(GetNestedName(DefaultVendorCommissionMultiplierFieldName));

            public const string InactiveFieldName = "Inactive";

            public OperandProperty Inactive => new OperandProperty(GetNestedName(InactiveFieldName));

            public const string LegalNameFieldName = "LegalName";

            public OperandProperty LegalName => new OperandProperty(GetNestedName(LegalNameFieldName));

            public const string NotesFieldName = "Notes";

            public OperandProperty Notes => new OperandProperty(GetNestedName(NotesFieldName));

            public const string PartAlertNoteFieldName = "PartAlertNote";

            public OperandProperty PartAlertNote => new OperandProperty(GetNestedName(PartAlertNoteFieldName));

            public const string PostalAddressFieldName = "PostalAddress";

            public OperandProperty PostalAddress => new OperandProperty(GetNestedName(PostalAddressFieldName));

            public const string PostalAddressLine1FieldName = "PostalAddressLine1";

            public OperandProperty PostalAddressLine1 =>
                new OperandProperty(GetNestedName(PostalAddressLine1FieldName));

            public const string PostalAddressLine2FieldName = "PostalAddressLine2";

            public OperandProperty PostalAddressLine2 =>
                new OperandProperty(GetNestedName(PostalAddressLine2FieldName));

            public const string PostalAddressLine3FieldName = "PostalAddressLine3";

            public OperandProperty PostalAddressLine3 =>
                new OperandProperty(GetNestedName(PostalAddressLine3FieldName));

            public const string PostalPostCodeFieldName = "PostalPostCode";

            public OperandProperty PostalPostCode => new OperandProperty(GetNestedName(PostalPostCodeFieldName));

            public const string PostalStateFieldName = "PostalState";

            public OperandProperty PostalState => new OperandProperty(GetNestedName(PostalStateFieldName));

            public const string PostalSuburbFieldName = "PostalSuburb";

            public OperandProperty PostalSuburb => new OperandProperty(GetNestedName(PostalSuburbFieldName));

            public const string PostCodeFieldName = "PostCode";

            public OperandProperty PostCode => new OperandProperty(GetNestedName(PostCodeFieldName));

            public const string StateFieldName = "State";

            public OperandProperty State => new OperandProperty(GetNestedName(StateFieldName));

            public const string StatusFieldName = "Status";

            public SupplierStatus.FieldsClass Status => new SupplierStatus.FieldsClass(GetNestedName(StatusFieldName));

            public const string SuburbFieldName = "Suburb";

            public OperandProperty Suburb => new OperandProperty(GetNestedName(SuburbFieldName));

            public const string TasksFieldName = "Tasks";

            public OperandProperty Tasks => new OperandProperty(GetNestedName(TasksFieldName));

            public const string WarehouseAddressFieldName = "WarehouseAddress";

            public OperandProperty WarehouseAddress => new OperandProperty(GetNestedName(WarehouseAddressFieldName));

            public const string WarehouseAddressLine1FieldName = "WarehouseAddressLine1";

            public OperandProperty WarehouseAddressLine1 =>
                new OperandProperty(GetNestedName(WarehouseAddressLine1FieldName));

            public const string WarehouseAddressLine2FieldName = "WarehouseAddressLine2";

            public OperandProperty WarehouseAddressLine2 =>
                new OperandProperty(GetNestedName(WarehouseAddressLine2FieldName));

            public const string WarehouseAddressLine3FieldName = "WarehouseAddressLine3";

            public OperandProperty WarehouseAddressLine3 =>
                new OperandProperty(GetNestedName(WarehouseAddressLine3FieldName));

            public const string WarehousePostCodeFieldName = "WarehousePostCode";

            public OperandProperty WarehousePostCode => new OperandProperty(GetNestedName(WarehousePostCodeFieldName));

            public const string WarehouseStateFieldName = "WarehouseState";

            public OperandProperty WarehouseState => new OperandProperty(GetNestedName(WarehouseStateFieldName));

            public const string WarehouseSuburbFieldName = "WarehouseSuburb";

            public OperandProperty WarehouseSuburb => new OperandProperty(GetNestedName(WarehouseSuburbFieldName));

            public const string WebsiteFieldName = "Website";

            public OperandProperty Website => new OperandProperty(GetNestedName(WebsiteFieldName));

            public const string WebsitePasswordFieldName = "WebsitePassword";

            public OperandProperty WebsitePassword => new OperandProperty(GetNestedName(WebsitePasswordFieldName));

            public const string WebsiteUsernameFieldName = "WebsiteUsername";

            public OperandProperty WebsiteUsername => new OperandProperty(GetNestedName(WebsiteUsernameFieldName));
        }
    }
}
