/*
 * Persists to tblDealerVendor one vendor record for a Dealer, held in the LocationID column. The
 * record carries its vendor type, manufacturer, quote tool, account reference, validity dates, and
 * certification, experience and validation details. The IsCertified and ExperienceLevel setters
 * keep each other consistent, and the IsValidated setter stamps or clears who validated the record
 * and when; these side effects run only when IsReady returns true. ValidatedBy and ValidatedOn
 * have no setters and are persisted through private fields. ToDealerVendorInfo hands out a cached
 * DealerVendorInfo built from the ID, the type, the quote tool and the manufacturer.
 */
namespace Expand.Data.Objects {
  using System;
  using DevExpress.Data.Filtering;
  using DevExpress.Xpo;
  using DevExpress.Xpo.Metadata;
  using DevExpress.Xpo.DB;
    using Expand.Attributes.Data;
using System.ComponentModel.DataAnnotations.Schema;


    [PersistentAttribute("tblDealerVendor")]
    public partial class DealerVendor : BaseObject  {
        /// <summary>
        /// Persisted as the underlying integers, so renumbering a member changes the meaning of
        /// rows already stored.
        /// </summary>
        public enum VendorTypeEnum {
            Unknown = 0,
            Direct = 1,
            TBS = 2,
            Indirect = 3,
        }

        /// <summary>
        /// Levels are spaced by ten. The IsCertified setter compares with less-than Basic, so any
        /// level added below Basic would also be raised to Basic on certification.
        /// </summary>
        public enum VendorExperienceLevelEnum {
            None = 0,
            Basic = 10,
            Intermediate = 20,
            Advanced = 30
        }

        private VendorExperienceLevelEnum fExperienceLevel;

        private string fExperienceComment;

        private string fCertificationReference;

        private bool fIsCertified;

        private bool fIsExpired;

        private string fValidatedComment;
    
        /// <summary>
        /// Maps the private field to the ValidatedBy column. The public ValidatedBy is a read-only
        /// alias, so within this class only the IsValidated setter writes the field.
        /// </summary>
        [Persistent("ValidatedBy")]
        private User fValidatedBy;
    
        /// <summary>
        /// Same pattern for ValidatedOn, which is stamped with local DateTime.Now.
        /// </summary>
        [Persistent("ValidatedOn")]
        private DateTime? fValidatedOn;

        private bool fIsValidated;

        /// <summary>
        /// Cache that the first ToDealerVendorInfo call fills; later calls return it unchanged.
        /// </summary>
        private DealerVendorInfo fDealerVendorInfo;

        private int _iD;

        private Dealer _dealer;

        private QuoteTool _tBSPT;

        private VendorTypeEnum _vendorType;
    
        private DealerManufacturer _manufacturer;

        private DateTime? _effectiveDate;

        private DateTime? _expiryDate;

        private string _accountRef;


        /// <summary>
        /// Builds the snapshot once and returns the same instance on every later call, so changes
        /// to ID, VendorType, TBSPT or Manufacturer made after the first call do not appear in it.
        /// A null TBSPT or Manufacturer leaves the matching member null.
        /// </summary>
        public DealerVendorInfo ToDealerVendorInfo() {
            if (fDealerVendorInfo == null)
                this.fDealerVendorInfo = new DealerVendorInfo {
                    ID = this.ID,
                    Type = this.VendorType,
                    TBSPT = this.TBSPT?.ToQuoteToolInfo(),
                    Manufacturer = this.Manufacturer?.ToDealerManufacturerInfo()
                };
            return this.fDealerVendorInfo;
        }

        public DealerVendor(UnitOfWork Session) : 
                base(Session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        [KeyAttribute(true)]
        public int ID {
            get {
                return this._iD;
            }
            set {
                this.SetPropertyValue("ID", ref this._iD, value);
            }
        }

        /// <summary>
        /// Stored in LocationID without a foreign key constraint, and paired with the Dealer side's
        /// collection by the association name LocationVendors.
        /// </summary>
        [PersistentAttribute("LocationID")]
        [NoForeignKeyAttribute]
        [Association("LocationVendors")]
        public Dealer Dealer {
            get {
                return this._dealer;
            }
            set {
                this.SetPropertyValue("Dealer", ref this._dealer, value);
            }
        }

        [AssociationAttribute]
        public QuoteTool TBSPT {
            get {
                return this._tBSPT;
            }
            set {
                this.SetPropertyValue("TBSPT", ref this._tBSPT, value);
            }
        }

        /// <summary>
        /// Trace with ExperienceLevel at None: setting IsCertified to true raises the level to
        /// Basic. That setter then sees Basic rather than None, so it leaves IsCertified alone and
        /// the cascade stops after one step. Setting IsCertified to false leaves the level as it
        /// is.
        /// </summary>
        public bool IsCertified {
            get {
                return this.fIsCertified;
            }
            set
            {
                this.SetPropertyValue("IsCertified", ref this.fIsCertified, value);

                // IsReady guards against cascading while the object is being loaded; only a real
                // edit to certified raises a level below Basic to Basic, keeping any higher level.
                if (this.IsReady() && this.IsCertified && this.ExperienceLevel < VendorExperienceLevelEnum.Basic) {
                    this.ExperienceLevel = VendorExperienceLevelEnum.Basic;
                }
            }
        }

        [SizeAttribute(200)]
        public string ExperienceComment {
            get {
                return this.fExperienceComment;
            }
            set {
                this.SetPropertyValue("ExperienceComment", ref this.fExperienceComment, value);
            }
        }

        [SizeAttribute(150)]
        public string CertificationReference {
            get {
                return this.fCertificationReference;
            }
            set {
                this.SetPropertyValue("CertificationReference", ref this.fCertificationReference, value);
            }
        }

        public VendorTypeEnum VendorType {
            get {
                return this._vendorType;
            }
            set {
                this.SetPropertyValue("VendorType", ref this._vendorType, value);
            }
        }

        /// <summary>
        /// Stored in ManufacturerID without a foreign key constraint and declared without an
        /// association attribute.
        /// </summary>
        [NoForeignKeyAttribute]
        [PersistentAttribute("ManufacturerID")]
        public DealerManufacturer Manufacturer {
            get {
                return this._manufacturer;
            }
            set {
                this.SetPropertyValue("Manufacturer", ref this._manufacturer, value);
            }
        }

        /// <summary>
        /// Converted by DateTimeZoneConverter between the property and the column; the setter goes
        /// through SetPropertyValueEx, which takes the value before the name.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? EffectiveDate {
            get {
                return this._effectiveDate;
            }
            set {
                this.SetPropertyValueEx(ref this._effectiveDate, value, "EffectiveDate");
            }
        }

        /// <summary>
        /// The SetPropertyValue result is ignored, so setting true again, even when the flag is
        /// already true, restamps ValidatedBy with the user keyed by ISession.UserId and
        /// ValidatedOn with local now. Setting false clears both. While IsReady is false the stored
        /// stamps are left alone.
        /// </summary>
        public bool IsValidated {
            get {
                return this.fIsValidated;
            }
            set
            {
                this.SetPropertyValue("IsValidated", ref this.fIsValidated, value);

                if (this.IsReady()) {
                    if (this.IsValidated) {
                        // Writes the private field through SetPropertyValue under the public
                        // property name, so change notification reaches ValidatedBy even though it
                        // has no setter.
                        this.SetPropertyValue("ValidatedBy", ref this.fValidatedBy, this.ISession.GetObjectByKey<User>(this.ISession.UserId));
                        this.SetPropertyValue("ValidatedOn", ref this.fValidatedOn, DateTime.Now);
                    }
                    else {
                        this.SetPropertyValue("ValidatedBy", ref this.fValidatedBy, null);
                        this.SetPropertyValue("ValidatedOn", ref this.fValidatedOn, null);
                    }
                }
            }
        }

        /// <summary>
        /// Stored flag; nothing here derives it from ExpiryDate.
        /// </summary>
        public bool IsExpired {
            get {
                return this.fIsExpired;
            }
            set {
                this.SetPropertyValue("IsExpired", ref this.fIsExpired, value);
            }
        }

        /// <summary>
        /// Alias to the private field member, so criteria on ValidatedBy resolve to the persisted
        /// field.
        /// </summary>
        [PersistentAliasAttribute("fValidatedBy")]
        public User ValidatedBy {
            get {
                return this.fValidatedBy;
            }
        }

        [PersistentAliasAttribute("fValidatedOn")]
        public DateTime? ValidatedOn {
            get {
                return this.fValidatedOn;
            }
        }

        [SizeAttribute(250)]
        public string ValidatedComment {
            get {
                return this.fValidatedComment;
            }
            set {
                this.SetPropertyValue("ValidatedComment", ref this.fValidatedComment, value);
            }
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? ExpiryDate {
            get {
                return this._expiryDate;
            }
            set {
                this.SetPropertyValueEx(ref this._expiryDate, value, "ExpiryDate");
            }
        }

        public string AccountRef {
            get {
                return this._accountRef;
            }
            set {
                this.SetPropertyValue("AccountRef", ref this._accountRef, value);
            }
        }

        /// <summary>
        /// Setting None clears IsCertified; the IsCertified setter then sees false and changes
        /// nothing more, so the pair does not loop. Any other level leaves IsCertified as it is.
        /// </summary>
        public VendorExperienceLevelEnum ExperienceLevel {
            get {
                return this.fExperienceLevel;
            }
            set
            {
                this.SetPropertyValue("ExperienceLevel", ref this.fExperienceLevel, value);
                if (this.IsReady() && this.ExperienceLevel == VendorExperienceLevelEnum.None) { // When no experience, disqualify certification
                    this.IsCertified = false;
                }
            }
        }

        /// <summary>
        /// Returns an empty string, so any display of this object shows no text.
        /// </summary>
        public override string ToString() {
            return "";
        }
   }

    public partial class DealerVendor
    {
        public partial class FieldsClass : Expand.Data.Objects.BaseObject.FieldsClass
        {
            /// <summary>
            /// Names of the private persisted fields, which let criteria reach them directly
            /// alongside the alias names below.
            /// </summary>
            public const string fValidatedByFieldName = "fValidatedBy";
            public const string fValidatedOnFieldName = "fValidatedOn";

            public const string IDFieldName = "ID";
            public const string DealerFieldName = "Dealer";
            public const string TBSPTFieldName = "TBSPT";
            public const string IsCertifiedFieldName = "IsCertified";
            public const string ExperienceCommentFieldName = "ExperienceComment";
            public const string CertificationReferenceFieldName = "CertificationReference";
            public const string VendorTypeFieldName = "VendorType";
            public const string ManufacturerFieldName = "Manufacturer";
            public const string EffectiveDateFieldName = "EffectiveDate";
            public const string IsValidatedFieldName = "IsValidated";
            public const string IsExpiredFieldName = "IsExpired";
            public const string ValidatedByFieldName = "ValidatedBy";
            public const string ValidatedOnFieldName = "ValidatedOn";
            public const string ValidatedCommentFieldName = "ValidatedComment";
            public const string ExpiryDateFieldName = "ExpiryDate";
            public const string AccountRefFieldName = "AccountRef";
            public const string ExperienceLevelFieldName = "ExperienceLevel";

            public FieldsClass() : 
                    base() {
            }

            public FieldsClass(string propertyName) : 
                    base(propertyName) {
            }

            /// <summary>
            /// Field set for the private user field, rooted so that criteria can walk into User
            /// properties.
            /// </summary>
            public User.FieldsClass fValidatedBy {
                get {
                    return new User.FieldsClass(this.GetNestedName(fValidatedByFieldName));
                }
            }

            public OperandProperty fValidatedOn {
                get {
                    return new OperandProperty(this.GetNestedName(fValidatedOnFieldName));
                }
            }

            public OperandProperty ID {
                get {
                    return new OperandProperty(this.GetNestedName(IDFieldName));
                }
            }

            public Dealer.FieldsClass Dealer {
                get {
                    return new Dealer.FieldsClass(this.GetNestedName(DealerFieldName));
                }
            }

            public QuoteTool.FieldsClass TBSPT {
                get {
                    return new QuoteTool.FieldsClass(this.GetNestedName(TBSPTFieldName));
                }
            }

            public OperandProperty IsCertified {
                get {
                    return new OperandProperty(this.GetNestedName(IsCertifiedFieldName));
                }
            }

            public OperandProperty ExperienceComment {
                get {
                    return new OperandProperty(this.GetNestedName(ExperienceCommentFieldName));
                }
            }

            public OperandProperty CertificationReference {
                get {
                    return new OperandProperty(this.GetNestedName(CertificationReferenceFieldName));
                }
            }

            public OperandProperty VendorType {
                get {
                    return new OperandProperty(this.GetNestedName(VendorTypeFieldName));
                }
            }

            public DealerManufacturer.FieldsClass Manufacturer {
                get {
                    return new DealerManufacturer.FieldsClass(this.GetNestedName(ManufacturerFieldName));
                }
            }

            public OperandProperty EffectiveDate {
                get {
                    return new OperandProperty(this.GetNestedName(EffectiveDateFieldName));
                }
            }

            public OperandProperty IsValidated {
                get {
                    return new OperandProperty(this.GetNestedName(IsValidatedFieldName));
                }
            }

            public OperandProperty IsExpired {
                get {
                    return new OperandProperty(this.GetNestedName(IsExpiredFieldName));
                }
            }

            public User.FieldsClass ValidatedBy {
                get {
                    return new User.FieldsClass(this.GetNestedName(ValidatedByFieldName));
                }
            }

            public OperandProperty ValidatedOn {
                get {
                    return new OperandProperty(this.GetNestedName(ValidatedOnFieldName));
                }
            }

            public OperandProperty ValidatedComment {
                get {
                    return new OperandProperty(this.GetNestedName(ValidatedCommentFieldName));
                }
            }

            public OperandProperty ExpiryDate {
                get {
                    return new OperandProperty(this.GetNestedName(ExpiryDateFieldName));
                }
            }

            public OperandProperty AccountRef {
                get {
                    return new OperandProperty(this.GetNestedName(AccountRefFieldName));
                }
            }

            public OperandProperty ExperienceLevel {
                get {
                    return new OperandProperty(this.GetNestedName(ExperienceLevelFieldName));
                }
            }
        }
    }

    public partial class DealerVendor
    {
        private static FieldsClass _fields;
    
        /// <summary>
        /// Root field set, created on first access in its own partial part and shared by every
        /// caller.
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
