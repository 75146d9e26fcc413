/*
 * Persists one vendor service qualification row in tblVendorServiceQualification and keeps its
 * audit fields in step with its workflow flags. Once IsReady() is true, setting CostApproval,
 * IsCompleted, IsSubmitted, PartnerAcknowledged or Status stamps the matching By/On fields with
 * the session's user and the current time, then prepends a line to Comments through AddComment.
 * Status drives the other flags: every change clears PartnerAcknowledged, and some values force
 * IsSubmitted and IsCompleted on, which runs their own stamping. The VendorService setter keeps
 * the two-way link with VendorService.ServiceQualification consistent, and the nested FieldsClass
 * supplies typed criteria operands for queries.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
using Expand.Helpers;
using Expand.Data.Helper;


namespace Expand.Data.Objects {
	[DevExpress.Xpo.Persistent(@"tblVendorServiceQualification")]
	[AttachmentSupported(AttachmentType.VendorServiceQualification)]
	public class VendorServiceQualification : BaseObject { // Inherit from a different class to provide a custom primary key, concurrency and deletion behavior, etc. (https://documentation.devexpress.com/eXpressAppFramework/114145/Concepts/Main-Concepts/Business-Model-Design-with-XAF/Ways-to-Create-a-Persistent-Class)
		private Decimal fEPCosts;
		private Decimal fUpfrontCosts;
		private String fCategory;
		private String fComments;
		private User fCompletedBy;
		private DateTime? fCompletedOn;
		private String fConnectionDetail;
		private CostApprovalEnum fCostApproval;
		private User fCostApprovalBy;
		private DateTime? fCostApprovalOn;
		private Int32 fID;
		private Boolean fIsCompleted;
		private Boolean fIsSubmitted;
		private Boolean fPartnerAcknowledged;
		private User fPartnerAcknowledgedBy;
		private DateTime? fPartnerAcknowledgedOn;
		private String fResultDetails;
		private Sale fSale;
		private Entity fSite;
		private StatusEnum fStatus;
		private String fSubmissionReference;
		private User fSubmittedBy;
		private DateTime? fSubmittedOn;
		private VendorService fVendorService;

		public VendorServiceQualification(UnitOfWork session)
			: base(session) {
		}
		public override void AfterConstruction() {
			base.AfterConstruction();
		}

		/// <summary>
		/// Prepends rather than appends, so Comments reads newest first. Each entry is a local
		/// timestamp in dd-MMM-yy HH:mm form, the current user's DisplayName, the text, then a
		/// newline. When Comments is null the interpolation yields just the new entry.
		/// </summary>
		private void AddComment(string comment) {
			this.Comments = $"{DateTime.Now:dd-MMM-yy HH:mm} - {ISession.GetCurrentUser().DisplayName} {comment}{Environment.NewLine}{this.Comments}";
		}

		[Key(true)]
		public Int32 ID {
			get { return fID; }
			set { SetPropertyValue<Int32>("ID", ref fID, value); }
		}

		/// <summary>
		/// Unlimited because AddComment keeps prepending to this text and nothing here trims it.
		/// </summary>
		[Size(SizeAttribute.Unlimited)]
		public String Comments {
			get { return fComments; }
			set { SetPropertyValue<String>("Comments", ref fComments, value); }
		}

		[Size(200)]
		public String ConnectionDetail {
			get { return fConnectionDetail; }
			set { SetPropertyValue<String>("ConnectionDetail", ref fConnectionDetail, value); }
		}

		/// <summary>
		/// The value is written first, and the audit pair is derived only when IsReady().
		/// NoResponse clears CostApprovalOn and CostApprovalBy, while Approved or Declined stamps
		/// the current time and GetCurrentUser(). For example, Declined adds an entry ending
		/// "marked cost approval as DECLINED". A log entry is added even when switching back to
		/// NoResponse.
		/// </summary>
		public CostApprovalEnum CostApproval {
			get { return fCostApproval; }
			set {
				SetPropertyValue<CostApprovalEnum>("CostApproval", ref fCostApproval, value);
				if(IsReady()) {
					CostApprovalOn = CostApproval == CostApprovalEnum.NoResponse ? (DateTime?)null : DateTime.Now;
					CostApprovalBy = CostApproval != CostApprovalEnum.NoResponse ? ISession.GetCurrentUser() : null;

					AddComment("marked cost approval as " + (CostApproval == CostApprovalEnum.Approved ? "APPROVED" : CostApproval == CostApprovalEnum.Declined ? "DECLINED" : "No Response"));
				}
			}
		}
		public User CostApprovalBy {
			get { return fCostApprovalBy; }
			set { SetPropertyValue<User>("CostApprovalBy", ref fCostApprovalBy, value); }
		}

		[ValueConverter(typeof(DateTimeZoneConverter))]
		public DateTime? CostApprovalOn {
			get { return fCostApprovalOn; }
			set { SetPropertyValue<DateTime?>("CostApprovalOn", ref fCostApprovalOn, value); }
		}

		/// <summary>
		/// Read-only alias of UpfrontCosts. PersistentAlias lets criteria written against
		/// EstimatedCosts resolve to the UpfrontCosts column, Browsable(false) keeps it out of
		/// property lists, and Obsolete warns callers at compile time.
		/// </summary>
		[Format("c0")]
		[Browsable(false)]
		[Obsolete("Use UpfrontCosts")]
		[PersistentAlias("UpfrontCosts")]
		public Decimal EstimatedCosts {
			get { return UpfrontCosts; }
		}

		/// <summary>
		/// c0 formats as currency with no decimal places, so 1234.56 is shown rounded to 1,235
		/// under an English culture.
		/// </summary>
		[Format("c0")]
		public Decimal UpfrontCosts {
			get { return fUpfrontCosts; }
			set { SetPropertyValue<Decimal>("UpfrontCosts", ref fUpfrontCosts, value); }
		}

		/// <summary>
		/// Read-only alias of EPCosts, built the same way as EstimatedCosts is for UpfrontCosts.
		/// </summary>
		[Format("c0")]
		[Browsable(false)]
		[PersistentAlias("EPCosts")]
		[Obsolete("Use EPCosts")]
		public Decimal FinalisedCosts {
			get { return EPCosts; }
		}

		[Format("c0")]
		public Decimal EPCosts {
			get { return fEPCosts; }
			set { SetPropertyValue<Decimal>("EPCosts", ref fEPCosts, value); }
		}

		/// <summary>
		/// Unlike CostApproval, CompletedBy is loaded by key from ISession.UserId instead of
		/// through GetCurrentUser(). Clearing the flag blanks both CompletedOn and CompletedBy, so
		/// the earlier stamp remains only in the Comments entry written at that time.
		/// </summary>
		public Boolean IsCompleted {
			get { return fIsCompleted; }
			set {
				SetPropertyValue<Boolean>("IsCompleted", ref fIsCompleted, value);
				if(IsReady()) {
					CompletedOn = IsCompleted ? (DateTime?)DateTime.Now : null;
					CompletedBy = IsCompleted ? ISession.GetObjectByKey<User>(ISession.UserId) : null;

					AddComment("marked qualification as " + (IsCompleted ? string.Empty : "NOT") + " completed");
				}
			}
		}
		/// <summary>
		/// Same stamping pattern as IsCompleted. The Status setter turns this on for any status
		/// above 0 but never turns it back off.
		/// </summary>
		public Boolean IsSubmitted {
			get { return fIsSubmitted; }
			set {
				SetPropertyValue<Boolean>("IsSubmitted", ref fIsSubmitted, value);
				if(IsReady()) {
					SubmittedBy = IsSubmitted ? ISession.GetObjectByKey<User>(ISession.UserId) : null;
					SubmittedOn = IsSubmitted ? (DateTime?)DateTime.Now : null;
					AddComment("marked qualification as " + (IsSubmitted ? string.Empty : "NOT") + " submitted");
				}
			}
		}

		/// <summary>
		/// PartnerAcknowledgedOn is written through SetPropertyValue on its backing field under the
		/// property's name, with the same effect as assigning the property. Because every Status
		/// change sets this flag back to false, an acknowledgement is cleared by the next status
		/// change, and that clearing logs its own entry.
		/// </summary>
		public Boolean PartnerAcknowledged {
			get { return fPartnerAcknowledged; }
			set {
				SetPropertyValue<Boolean>("PartnerAcknowledged", ref fPartnerAcknowledged, value);
				if(IsReady()) {
					PartnerAcknowledgedBy = PartnerAcknowledged ? ISession.GetCurrentUser() : null;
					SetPropertyValue<DateTime?>("PartnerAcknowledgedOn", ref fPartnerAcknowledgedOn, PartnerAcknowledged ? (DateTime?)DateTime.Now : null);
					AddComment(" marked qualification as " + (this.PartnerAcknowledged ? String.Empty : "NOT") + " acknowledged");
				}
			}
		}
		public User PartnerAcknowledgedBy {
			get { return fPartnerAcknowledgedBy; }
			set { SetPropertyValue<User>("PartnerAcknowledgedBy", ref fPartnerAcknowledgedBy, value); }
		}

		[ValueConverter(typeof(DateTimeZoneConverter))]
		public DateTime? PartnerAcknowledgedOn {
			get { return fPartnerAcknowledgedOn; }
			set { SetPropertyValue<DateTime?>("PartnerAcknowledgedOn", ref fPartnerAcknowledgedOn, value); }
		}

		[Size(SizeAttribute.Unlimited)]
		public String ResultDetails {
			get { return fResultDetails; }
			set { SetPropertyValue<String>("ResultDetails", ref fResultDetails, value); }
		}
		public User CompletedBy {
			get { return fCompletedBy; }
			set { SetPropertyValue<User>("CompletedBy", ref fCompletedBy, value); }
		}

		[ValueConverter(typeof(DateTimeZoneConverter))]
		public DateTime? CompletedOn {
			get { return fCompletedOn; }
			set { SetPropertyValue<DateTime?>("CompletedOn", ref fCompletedOn, value); }
		}

		/// <summary>
		/// Free text of up to 50 characters, with a non-unique index so filtering by category can
		/// use it.
		/// </summary>
		[Size(50), Indexed(Unique = false)]
		public String Category {
			get { return fCategory; }
			set { SetPropertyValue<String>("Category", ref fCategory, value); }
		}
		/// <summary>
		/// The Association name pairs this reference with the matching collection on Sale, so the
		/// name must be identical on both ends.
		/// </summary>
		[Association("VendorServiceQualificationSale")]
		public Sale Sale {
			get { return fSale; }
			set { SetPropertyValue<Sale>("Sale", ref fSale, value); }
		}
		[Association("VendorServiceQualificationSite")]
		public Entity Site {
			get { return fSite; }
			set { SetPropertyValue<Entity>("Site", ref fSite, value); }
		}

		/// <summary>
		/// Non-unique index, so lists filtered by status can use it.
		/// </summary>
		[Indexed(Unique = false)]
		public StatusEnum Status {
			get => fStatus;
			// oldValue is read before the write so the log entry can name both descriptions. When
			// IsReady(), it stamps StatusLastChanged, logs the change and clears the
			// acknowledgement. The numeric value then decides the flags: above 0 forces submitted,
			// and above 500 forces completed. For example, Awaiting (0) to IndicativeCosts (101)
			// sets IsSubmitted only, while a change to NotAvailable (501) sets both. Each forced
			// flag prepends its own entry above the status one. A lower status never clears either
			// flag.
			set {
				var oldValue = Status;
				SetPropertyValue<StatusEnum>("Status", ref fStatus, value);
				if(IsReady()) {
					// StatusLastChanged has no setter, so its backing field is written directly
					// under the property's name.
					SetPropertyValue<DateTime>("StatusLastChanged", ref fStatusLastChanged, DateTime.Now);
					AddComment("changed status from " + oldValue.GetEnumDescription() + " to " + Status.GetEnumDescription());
					if(PartnerAcknowledged)
						PartnerAcknowledged = false;
					if(Status > 0 && !IsSubmitted)
						IsSubmitted = true;
					if((int)Status > 500 && !IsCompleted)
						IsCompleted = true;
				}
			}
		}
		/// <summary>
		/// Read-only view of the private field. The PersistentAlias names that field, so criteria
		/// on StatusLastChanged resolve to the stored column.
		/// </summary>
		[PersistentAlias(FieldsClass.fStatusLastChangedFieldName)]
		public DateTime StatusLastChanged => fStatusLastChanged;
		/// <summary>
		/// The private field is the persisted member, mapped to the StatusLastChanged column by the
		/// Persistent attribute.
		/// </summary>
		[ValueConverter(typeof(DateTimeZoneConverter))]
		[DevExpress.Xpo.Persistent("StatusLastChanged")]
		private DateTime fStatusLastChanged;
		[Size(100)]
		public String SubmissionReference {
			get { return fSubmissionReference; }
			set { SetPropertyValue<String>("SubmissionReference", ref fSubmissionReference, value); }
		}
		public User SubmittedBy {
			get { return fSubmittedBy; }
			set { SetPropertyValue<User>("SubmittedBy", ref fSubmittedBy, value); }
		}

		[ValueConverter(typeof(DateTimeZoneConverter))]
		public DateTime? SubmittedOn {
			get { return fSubmittedOn; }
			set { SetPropertyValue<DateTime?>("SubmittedOn", ref fSubmittedOn, value); }
		}
		public VendorService VendorService {
			get => fVendorService;
			// Keeps the one-to-one pair consistent from this side. A previous VendorService that
			// still points here is detached, and the new one is pointed at this object. The
			// comparisons against this and value reassign only when the other side differs, so a
			// mirroring setter on VendorService stops after one round instead of recursing.
			set {
				var oldValue = VendorService;
				SetPropertyValue<VendorService>("VendorService", ref fVendorService, value);
				if(IsReady()) {
					if(oldValue != null && oldValue != value && oldValue.ServiceQualification == this)
						oldValue.ServiceQualification = null;
					if(VendorService != null && VendorService.ServiceQualification != this)
						VendorService.ServiceQualification = this;
				}
			}
		}



		/// <summary>
		/// Filled on the first read of Fields and reused afterwards. The new keyword hides
		/// BaseObject's Fields, so this type's operands are returned.
		/// </summary>
		private static FieldsClass fFields;
		public static new FieldsClass Fields => fFields ?? (fFields = new FieldsClass());
		/// <summary>
		/// Builds criteria operands from the name constants below. Reference properties return the
		/// related type's FieldsClass, created through the string constructor with the nested name,
		/// so a criterion can continue into that object's members.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass {
			/// <summary>
			/// Names the private field, not a property, because the StatusLastChanged alias
			/// resolves to it.
			/// </summary>
			public const string fStatusLastChangedFieldName = "fStatusLastChanged";
			public const string IDFieldName = "ID";
			public const string CategoryFieldName = "Category";
			public const string CommentsFieldName = "Comments";
			public const string CompletedByFieldName = "CompletedBy";
			public const string CompletedOnFieldName = "CompletedOn";
			public const string ConnectionDetailFieldName = "ConnectionDetail";
			public const string CostApprovalFieldName = "CostApproval";
			public const string CostApprovalByFieldName = "CostApprovalBy";
			public const string CostApprovalOnFieldName = "CostApprovalOn";
			public const string EstimatedCostsFieldName = "EstimatedCosts";
			public const string UpfrontCostsFieldName = "UpfrontCosts";
			public const string FinalisedCostsFieldName = "FinalisedCosts";
			public const string EPCostsFieldName = "EPCosts";
			public const string IsCompletedFieldName = "IsCompleted";
			public const string IsSubmittedFieldName = "IsSubmitted";
			public const string PartnerAcknowledgedFieldName = "PartnerAcknowledged";
			public const string PartnerAcknowledgedByFieldName = "PartnerAcknowledgedBy";
			public const string PartnerAcknowledgedOnFieldName = "PartnerAcknowledgedOn";
			public const string ResultDetailsFieldName = "ResultDetails";
			public const string SaleFieldName = "Sale";
			public const string SiteFieldName = "Site";
			public const string StatusFieldName = "Status";
			public const string StatusLastChangedFieldName = "StatusLastChanged";
			public const string SubmissionReferenceFieldName = "SubmissionReference";
			public const string SubmittedByFieldName = "SubmittedBy";
			public const string SubmittedOnFieldName = "SubmittedOn";
			public const string VendorServiceFieldName = "VendorService";
			public FieldsClass() { }
			public FieldsClass(string propertyName) : base(propertyName) { }
			public OperandProperty fStatusLastChanged => new OperandProperty(GetNestedName(fStatusLastChangedFieldName));
			public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
			public OperandProperty Category => new OperandProperty(GetNestedName(CategoryFieldName));
			public OperandProperty Comments => new OperandProperty(GetNestedName(CommentsFieldName));
			public User.FieldsClass CompletedBy => new User.FieldsClass(GetNestedName(CompletedByFieldName));
			public OperandProperty CompletedOn => new OperandProperty(GetNestedName(CompletedOnFieldName));
			public OperandProperty ConnectionDetail => new OperandProperty(GetNestedName(ConnectionDetailFieldName));
			public OperandProperty CostApproval => new OperandProperty(GetNestedName(CostApprovalFieldName));
			public User.FieldsClass CostApprovalBy => new User.FieldsClass(GetNestedName(CostApprovalByFieldName));
			public OperandProperty CostApprovalOn => new OperandProperty(GetNestedName(CostApprovalOnFieldName));

			/// <summary>
			/// Obsolete like the aliased EstimatedCosts and FinalisedCosts properties; the
			/// replacement operands are UpfrontCosts and EPCosts.
			/// </summary>
			[Obsolete]
			public OperandProperty EstimatedCosts => new OperandProperty(GetNestedName(EstimatedCostsFieldName));
			public OperandProperty UpfrontCosts => new OperandProperty(GetNestedName(UpfrontCostsFieldName));

			[Obsolete]
			public OperandProperty FinalisedCosts => new OperandProperty(GetNestedName(FinalisedCostsFieldName));
			public OperandProperty EPCosts => new OperandProperty(GetNestedName(EPCostsFieldName));
			public OperandProperty IsCompleted => new OperandProperty(GetNestedName(IsCompletedFieldName));
			public OperandProperty IsSubmitted => new OperandProperty(GetNestedName(IsSubmittedFieldName));
			public OperandProperty PartnerAcknowledged => new OperandProperty(GetNestedName(PartnerAcknowledgedFieldName));
			public User.FieldsClass PartnerAcknowledgedBy => new User.FieldsClass(GetNestedName(PartnerAcknowledgedByFieldName));
			public OperandProperty PartnerAcknowledgedOn => new OperandProperty(GetNestedName(PartnerAcknowledgedOnFieldName));
			public OperandProperty ResultDetails => new OperandProperty(GetNestedName(ResultDetailsFieldName));
			public Sale.FieldsClass Sale => new Sale.FieldsClass(GetNestedName(SaleFieldName));
			public Entity.FieldsClass Site => new Entity.FieldsClass(GetNestedName(SiteFieldName));
			public OperandProperty Status => new OperandProperty(GetNestedName(StatusFieldName));
			public OperandProperty StatusLastChanged => new OperandProperty(GetNestedName(StatusLastChangedFieldName));
			public OperandProperty SubmissionReference => new OperandProperty(GetNestedName(SubmissionReferenceFieldName));
			public User.FieldsClass SubmittedBy => new User.FieldsClass(GetNestedName(SubmittedByFieldName));
			public OperandProperty SubmittedOn => new OperandProperty(GetNestedName(SubmittedOnFieldName));
			public VendorService.FieldsClass VendorService => new VendorService.FieldsClass(GetNestedName(VendorServiceFieldName));
		}
		/// <summary>
		/// NoResponse is 0, so a new record starts in the state the CostApproval setter treats as
		/// cleared.
		/// </summary>
		public enum CostApprovalEnum {
			NoResponse,
			Approved,
			Declined
		}
		/// <summary>
		/// Declaration order differs from numeric order, and the Status setter compares the
		/// numbers. Awaiting (0) is the only value that leaves IsSubmitted alone, and 501 to 506
		/// force IsCompleted. Display names give the spaced labels for the multi-word members.
		/// </summary>
		public enum StatusEnum {
			Awaiting = 0,
			AwaitingAddressClarification = 1,
			AwaitingManualAssessment = 2,
			Available = 502,
			[System.ComponentModel.DataAnnotations.Display(Name = "Not Available")]
			NotAvailable = 501,
			[System.ComponentModel.DataAnnotations.Display(Name = "Indicative Costs")]
			IndicativeCosts = 101,
			[System.ComponentModel.DataAnnotations.Display(Name = "Finalised Costs")]
			FinalisedCosts = 503,
			[System.ComponentModel.DataAnnotations.Display(Name = "Finalised Awaiting")]
			FinalisedAwaiting = 3,
			[System.ComponentModel.DataAnnotations.Display(Name = "Finalised Available")]
			FinalisedAvailable = 504,
			[System.ComponentModel.DataAnnotations.Display(Name = "Finalised Manual Assessment")]
			FinalisedManualAssessment = 506,
			[System.ComponentModel.DataAnnotations.Display(Name = "Finalised Costs Accepted")]
			FinalisedCostsAccepted = 505
		}
	}
}
