/*
 * Defines the persistent record for a service job, with its client, billing, dealer, vendor,
 * scheduling and invoicing data. It also owns aggregated collections of actions, expenses,
 * materials, notes and work items. Cost, sell and gross-profit totals for actions, expenses and
 * materials are summed lazily from their items into stored fields, and any change to a group
 * pushes a recomputation of the job-wide totals. That job-wide step applies Minimum_Charge as a
 * floor on the sell price. Collection add and remove events, property setters and the
 * Minimum_Charge setter drive these recomputations, while security checks decide read-only state
 * and validation errors for Status and Category. The nested FieldsClass supplies typed criteria
 * operands so queries can name these properties and follow their associations.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Expand.Attributes.Data;
using Expand.Core;
using Expand.Extensions;
using Expand.Mapping;
using Expand.Security;
using static Expand.Core.CommonModule;

namespace Expand.Data.Objects {
    /// <summary>
    /// Maps the job to the tblJob table and tags it for job attachments. Several properties keep
    /// each other in step through their setters: Dealer sets BillFromDealer, MasterJob and
    /// IsMasterJob exclude each other, and Status stamps LastStatusChange. Most of these links run
    /// only when IsReady() returns true.
    /// </summary>
    [Persistent("tblJob"), AttachmentSupported(AttachmentType.Job)]
    public class Job : BaseObject,
                               ITaxableObject,
                               IExpandMapItem,
                               IAddressObject {
        private string fAddress;
        private decimal fTaxRate;
        /// <summary>
        /// Backs Created, which is a separate value from the CreatedOn that OnChanged watches when
        /// it keeps CallDate in step.
        /// </summary>
        private DateTime _created;
        private Entity fBillTo;
        private DateTime fCallDate;
        private decimal fCallout_Charge;
        private JobCategory fCategory;
        private string fClient2AltPhone;
        private string fClient2Contact;
        private string fClient2Email;
        private string fClient2Fax;
        private string fClient2Phone;
        private Entity fClient;
        private string fClientAltPhone;
        private string fClientContact;
        private string fClientEmail;
        private string fClientFax;
        private string fClientPhone;
        private string fClientReference;
        private DateTime fCompletedDate;
        private User fConfirmedBy;
        /// <summary>
        /// Nullable, so an unconfirmed job can hold no confirmation time at all. Nothing in this
        /// class writes it when ConfirmedBy changes.
        /// </summary>
        private DateTime? fConfirmedOn;
        private string fConfirmedWith;
        private DateTime? fCurrentETA;
        private Dealer fDealer;
        private int fDuration;
        private int fEquippedEnds;
        private string fErrorType;
        private bool fFixedTravel;
        private decimal fHour_Charge;
        private int fID;
        private bool fInvoiced;
        /// <summary>
        /// Holds a plain integer rather than a User reference, so it is not resolved to a user
        /// anywhere in this class.
        /// </summary>
        private int fInvoicedBy;
        private DateTime fInvoicedOn;
        private bool fIsMasterJob;
        private string fLoggedBy;
        /// <summary>
        /// Self-reference to a parent job. The MasterJob and IsMasterJob setters clear each other
        /// so that a job is not both a child and a master.
        /// </summary>
        private Job fMasterJob;
        private decimal fMinimum_Charge;
        private string fComment;
        private decimal fPartMarkup_Charge;
        private DateTime? fRequiredBy;
        private Sale fSale;
        private bool fScall;
        private JobSLA fSLA;
        private bool fSpecialRate;
        private JobStatus fStatus;
        private User fTechAssigned;
        private decimal fTelAssist_Charge;
        private decimal fTravel_Charge;
        private decimal fTravelKM_Charge;
        /// <summary>
        /// Free-text vendor stored in the column named Vendor. The Vendor object property is stored
        /// separately in VendorID.
        /// </summary>
        private string fVendorLegacy;
        private string fVendorContact;
        private string fVendorContactAltPhone;
        private string fVendorContactEmail;
        private string fVendorContactFax;
        private string fVendorContactPhone;
        private string fVendorPartsArrived;
        private string fVendorPartsSent;
        private string fVendorPartsSentTo;
        private string fVendorReference;
        private bool fWeb;
        private int fWebJobType;
        private int fWebStatus;
        private Dealer fBillFromDealer;
        private string fInvoiceReference;

        #region Fields

        /// <summary>
        /// Typed criteria helper. Each value property returns an OperandProperty for its name, and
        /// each reference property returns the related class's FieldsClass built from
        /// GetNestedName. This lets criteria be chained across associations, as in
        /// Fields.MasterJob.Status or Fields.BillTo.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass {
            /// <summary>
            /// Root form, used by the shared static Fields instance, where names are taken relative
            /// to Job itself.
            /// </summary>
            public FieldsClass() : base() {
            }

            /// <summary>
            /// Nested form, built when another class's FieldsClass reaches a Job through an
            /// association. The given property name becomes the path prefix handed to
            /// GetNestedName.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) {
            }

            /// <summary>
            /// Property-name constants. Setters in this class pass some of them, through Fields
            /// members or PropertyName, to SetPropertyValue, so a renamed property must keep its
            /// constant in step or change notifications go out under the wrong name.
            /// </summary>
            public const string ActionsFieldName = "Actions";
            public const string ActionsTotalCostPriceFieldName = "ActionsTotalCostPrice";
            public const string ActionsTotalGrossProfitFieldName = "ActionsTotalGrossProfit";
            public const string ActionsTotalSellPriceFieldName = "ActionsTotalSellPrice";
            public const string AddressFieldName = "Address";
            public const string BillFromDealerFieldName = "BillFromDealer";
            public const string BillToAccountStatusTitleFieldName = "BillToAccountStatusTitle";
            public const string BillToFieldName = "BillTo";
            public const string CallDateFieldName = "CallDate";
            public const string Callout_ChargeFieldName = "Callout_Charge";
            public const string CategoryFieldName = "Category";
            public const string Client2AltPhoneFieldName = "Client2AltPhone";
            public const string Client2ContactFieldName = "Client2Contact";
            public const string Client2EmailFieldName = "Client2Email";
            public const string Client2FaxFieldName = "Client2Fax";
            public const string Client2PhoneFieldName = "Client2Phone";
            public const string ClientAltPhoneFieldName = "ClientAltPhone";
            public const string ClientContactFieldName = "ClientContact";
            public const string ClientEmailFieldName = "ClientEmail";
            public const string ClientFaxFieldName = "ClientFax";
            public const string ClientFieldName = "Client";
            public const string ClientPhoneFieldName = "ClientPhone";
            public const string ClientReferenceFieldName = "ClientReference";
            public const string ClientTradingNameFieldName = "ClientTradingName";
            public const string CommentFieldName = "Comment";
            public const string CompletedDateFieldName = "CompletedDate";
            public const string ConfirmedByFieldName = "ConfirmedBy";
            public const string ConfirmedByFullNameFieldName = "ConfirmedByFullName";
            public const string ConfirmedFieldName = "Confirmed";
            public const string ConfirmedOnFieldName = "ConfirmedOn";
            public const string ConfirmedWithFieldName = "ConfirmedWith";
            public const string CreatedFieldName = "Created";
            public const string CurrentETAFieldName = "CurrentETA";
            public const string DealerFieldName = "Dealer";
            public const string DurationFieldName = "Duration";
            public const string EquippedEndsFieldName = "EquippedEnds";
            public const string ErrorTypeFieldName = "ErrorType";
            public const string ExpensesFieldName = "Expenses";
            public const string ExpensesTotalCostPriceFieldName = "ExpensesTotalCostPrice";
            public const string ExpensesTotalGrossProfitFieldName = "ExpensesTotalGrossProfit";
            public const string ExpensesTotalSellPriceFieldName = "ExpensesTotalSellPrice";
            /// <summary>
            /// Constants with the f prefix name the private persistent fields that hold stored
            /// totals. The public totals point at these through PersistentAlias, and exposing them
            /// here lets criteria reach the stored columns directly.
            /// </summary>
            public const string fActionsTotalCostPriceFieldName = "fActionsTotalCostPrice";
            public const string fActionsTotalGrossProfitFieldName = "fActionsTotalGrossProfit";
            public const string fActionsTotalSellPriceFieldName = "fActionsTotalSellPrice";
            public const string fExpensesTotalCostPriceFieldName = "fExpensesTotalCostPrice";
            public const string fExpensesTotalGrossProfitFieldName = "fExpensesTotalGrossProfit";
            public const string fExpensesTotalSellPriceFieldName = "fExpensesTotalSellPrice";
            public const string FixedTravelFieldName = "FixedTravel";
            public const string fLastStatusChangeFieldName = "fLastStatusChange";
            public const string fMaterialsTotalCostPriceFieldName = "fMaterialsTotalCostPrice";
            public const string fMaterialsTotalGrossProfitFieldName = "fMaterialsTotalGrossProfit";
            public const string fMaterialsTotalSellPriceFieldName = "fMaterialsTotalSellPrice";
            public const string fQuotedPriceLegacyFieldName = "fQuotedPriceLegacy";
            public const string fTotalCostPriceFieldName = "fTotalCostPrice";
            public const string fTotalGrossProfitFieldName = "fTotalGrossProfit";
            public const string fTotalSellPriceFieldName = "fTotalSellPrice";
            public const string Hour_ChargeFieldName = "Hour_Charge";
            public const string IDFieldName = "ID";
            public const string InvoicedByFieldName = "InvoicedBy";
            public const string InvoicedFieldName = "Invoiced";
            public const string InvoicedOnFieldName = "InvoicedOn";
            public const string InvoiceReferenceFieldName = "InvoiceReference";
            public const string IsMasterJobFieldName = "IsMasterJob";
            public const string LastStatusChangeFieldName = "LastStatusChange";
            public const string LoggedByFieldName = "LoggedBy";
            public const string MasterJobFieldName = "MasterJob";
            public const string MaterialsAllocatedFieldName = "MaterialsAllocated";
            public const string MaterialsArrivedFieldName = "MaterialsArrived";
            public const string MaterialsAwaitingFieldName = "MaterialsAwaiting";
            public const string MaterialsBackOrderedFieldName = "MaterialsBackOrdered";
            public const string MaterialsCountFieldName = "MaterialsCount";
            public const string MaterialsFieldName = "Materials";
            public const string MaterialsOrderedFieldName = "MaterialsOrdered";
            public const string MaterialsQuantityAllocatedFieldName = "MaterialsQuantityAllocated";
            public const string MaterialsQuantityArrivedFieldName = "MaterialsQuantityArrived";
            public const string MaterialsQuantityAwaitingFieldName = "MaterialsQuantityAwaiting";
            public const string MaterialsQuantityBackOrderedFieldName = "MaterialsQuantityBackOrdered";
            public const string MaterialsQuantityOrderedFieldName = "MaterialsQuantityOrdered";
            public const string MaterialsQuantityStockFieldName = "MaterialsQuantityStock";
            public const string MaterialsQuantityTotalFieldName = "MaterialsQuantityTotal";
            public const string MaterialsQuantityUnallocatedFieldName = "MaterialsQuantityUnallocated";
            public const string MaterialsStockFieldName = "MaterialsStock";
            public const string MaterialsTotalCostPriceFieldName = "MaterialsTotalCostPrice";
            public const string MaterialsTotalGrossProfitFieldName = "MaterialsTotalGrossProfit";
            public const string MaterialsTotalSellPriceFieldName = "MaterialsTotalSellPrice";
            public const string MaterialsUnallocatedFieldName = "MaterialsUnallocated";
            public const string Minimum_ChargeFieldName = "Minimum_Charge";
            public const string NotesFieldName = "Notes";
            public const string PartMarkup_ChargeFieldName = "PartMarkup_Charge";
            public const string ProjectsFieldName = "Projects";
            public const string QuotedPriceFieldName = "QuotedPrice";
            public const string QuotedPriceLegacyFieldName = "QuotedPriceLegacy";
            public const string RelatedJobsFieldName = "RelatedJobs";
            public const string RequiredByFieldName = "RequiredBy";
            public const string SaleFieldName = "Sale";
            public const string SalePersonFieldName = "SalePerson";
            public const string SalePersonNameFieldName = "SalePersonName";
            public const string SaleTotalPriceFieldName = "SaleTotalPrice";
            public const string ScallFieldName = "Scall";
            public const string SLAFieldName = "SLA";
            public const string SpecialRateFieldName = "SpecialRate";
            public const string StatusFieldName = "Status";
            public const string TaxRateFieldName = "TaxRate";
            public const string TechnicianAssignedFieldName = "TechnicianAssigned";
            public const string TelAssist_ChargeFieldName = "TelAssist_Charge";
            public const string TotalCostPriceFieldName = "TotalCostPrice";
            public const string TotalGrossProfitFieldName = "TotalGrossProfit";
            public const string TotalSellPriceFieldName = "TotalSellPrice";
            public const string Travel_ChargeFieldName = "Travel_Charge";
            public const string TravelKM_ChargeFieldName = "TravelKM_Charge";
            public const string VendorContactAltPhoneFieldName = "VendorContactAltPhone";
            public const string VendorContactEmailFieldName = "VendorContactEmail";
            public const string VendorContactFaxFieldName = "VendorContactFax";
            public const string VendorContactFieldName = "VendorContact";
            public const string VendorContactPhoneFieldName = "VendorContactPhone";
            public const string VendorFieldName = "Vendor";
            public const string VendorLegacyFieldName = "VendorLegacy";
            public const string VendorPartsArrivedFieldName = "VendorPartsArrived";
            public const string VendorPartsSentFieldName = "VendorPartsSent";
            public const string VendorPartsSentToFieldName = "VendorPartsSentTo";
            public const string VendorReferenceFieldName = "VendorReference";
            public const string WebFieldName = "Web";
            public const string WebJobTypeFieldName = "WebJobType";
            public const string WebStatusFieldName = "WebStatus";
            public const string WorkItemsFieldName = "WorkItems";
            
            /// <summary>
            /// Every access builds a new OperandProperty, so nothing is cached and each call gives
            /// a separate instance.
            /// </summary>
            public OperandProperty Actions {get{return new OperandProperty(GetNestedName(ActionsFieldName));}}
            public OperandProperty ActionsTotalCostPrice {get{return new OperandProperty(GetNestedName(ActionsTotalCostPriceFieldName));}}
            public OperandProperty ActionsTotalGrossProfit {get{return new OperandProperty(GetNestedName(ActionsTotalGrossProfitFieldName));}}
            public OperandProperty ActionsTotalSellPrice {get{return new OperandProperty(GetNestedName(ActionsTotalSellPriceFieldName));}}
            public OperandProperty Address {get{return new OperandProperty(GetNestedName(AddressFieldName));}}
            /// <summary>
            /// A reference member returns the Dealer class's own FieldsClass rooted at this path,
            /// so criteria can keep going into dealer properties.
            /// </summary>
            public Dealer.FieldsClass BillFromDealer {get{return new Dealer.FieldsClass(GetNestedName(BillFromDealerFieldName));}}
            public Entity.FieldsClass BillTo {get{return new Entity.FieldsClass(GetNestedName(BillToFieldName));}}
            public OperandProperty BillToAccountStatusTitle {get{return new OperandProperty(GetNestedName(BillToAccountStatusTitleFieldName));}}
            public OperandProperty CallDate {get{return new OperandProperty(GetNestedName(CallDateFieldName));}}
            public OperandProperty Callout_Charge {get{return new OperandProperty(GetNestedName(Callout_ChargeFieldName));}}
            public JobCategory.FieldsClass Category {get{return new JobCategory.FieldsClass(GetNestedName(CategoryFieldName));}}
            public Entity.FieldsClass Client {get{return new Entity.FieldsClass(GetNestedName(ClientFieldName));}}
            public OperandProperty Client2AltPhone {get{return new OperandProperty(GetNestedName(Client2AltPhoneFieldName));}}
            public OperandProperty Client2Contact {get{return new OperandProperty(GetNestedName(Client2ContactFieldName));}}
            public OperandProperty Client2Email {get{return new OperandProperty(GetNestedName(Client2EmailFieldName));}}
            public OperandProperty Client2Fax {get{return new OperandProperty(GetNestedName(Client2FaxFieldName));}}
            public OperandProperty Client2Phone {get{return new OperandProperty(GetNestedName(Client2PhoneFieldName));}}
            public OperandProperty ClientAltPhone {get{return new OperandProperty(GetNestedName(ClientAltPhoneFieldName));}}
            public OperandProperty ClientContact {get{return new OperandProperty(GetNestedName(ClientContactFieldName));}}
            public OperandProperty ClientEmail {get{return new OperandProperty(GetNestedName(ClientEmailFieldName));}}
            public OperandProperty ClientFax {get{return new OperandProperty(GetNestedName(ClientFaxFieldName));}}
            public OperandProperty ClientPhone {get{return new OperandProperty(GetNestedName(ClientPhoneFieldName));}}
            public OperandProperty ClientReference {get{return new OperandProperty(GetNestedName(ClientReferenceFieldName));}}
            public OperandProperty ClientTradingName {get{return new OperandProperty(GetNestedName(ClientTradingNameFieldName));}}
            public OperandProperty Comment {get{return new OperandProperty(GetNestedName(CommentFieldName));}}
            public OperandProperty CompletedDate {get{return new OperandProperty(GetNestedName(CompletedDateFieldName));}}
            public OperandProperty Confirmed {get{return new OperandProperty(GetNestedName(ConfirmedFieldName));}}
            public User.FieldsClass ConfirmedBy {get{return new User.FieldsClass(GetNestedName(ConfirmedByFieldName));}}
            public OperandProperty ConfirmedByFullName {get{return new OperandProperty(GetNestedName(ConfirmedByFullNameFieldName));}}
            public OperandProperty ConfirmedOn {get{return new OperandProperty(GetNestedName(ConfirmedOnFieldName));}}
            public OperandProperty ConfirmedWith {get{return new OperandProperty(GetNestedName(ConfirmedWithFieldName));}}
            public OperandProperty Created {get{return new OperandProperty(GetNestedName(CreatedFieldName));}}
            public OperandProperty CurrentETA {get{return new OperandProperty(GetNestedName(CurrentETAFieldName));}}
            public Dealer.FieldsClass Dealer {get{return new Dealer.FieldsClass(GetNestedName(DealerFieldName));}}
            public OperandProperty Duration {get{return new OperandProperty(GetNestedName(DurationFieldName));}}
            public OperandProperty EquippedEnds {get{return new OperandProperty(GetNestedName(EquippedEndsFieldName));}}
            public OperandProperty ErrorType {get{return new OperandProperty(GetNestedName(ErrorTypeFieldName));}}
            public OperandProperty Expenses {get{return new OperandProperty(GetNestedName(ExpensesFieldName));}}
            public OperandProperty ExpensesTotalCostPrice {get{return new OperandProperty(GetNestedName(ExpensesTotalCostPriceFieldName));}}
            public OperandProperty ExpensesTotalGrossProfit {get{return new OperandProperty(GetNestedName(ExpensesTotalGrossProfitFieldName));}}
            public OperandProperty ExpensesTotalSellPrice {get{return new OperandProperty(GetNestedName(ExpensesTotalSellPriceFieldName));}}
            public OperandProperty fActionsTotalCostPrice {get{return new OperandProperty(GetNestedName(fActionsTotalCostPriceFieldName));}}
            public OperandProperty fActionsTotalGrossProfit {get{return new OperandProperty(GetNestedName(fActionsTotalGrossProfitFieldName));}}
            public OperandProperty fActionsTotalSellPrice {get{return new OperandProperty(GetNestedName(fActionsTotalSellPriceFieldName));}}
            public OperandProperty fExpensesTotalCostPrice {get{return new OperandProperty(GetNestedName(fExpensesTotalCostPriceFieldName));}}
            public OperandProperty fExpensesTotalGrossProfit {get{return new OperandProperty(GetNestedName(fExpensesTotalGrossProfitFieldName));}}
            public OperandProperty fExpensesTotalSellPrice {get{return new OperandProperty(GetNestedName(fExpensesTotalSellPriceFieldName));}}
            public OperandProperty FixedTravel {get{return new OperandProperty(GetNestedName(FixedTravelFieldName));}}
            public OperandProperty fLastStatusChange {get{return new OperandProperty(GetNestedName(fLastStatusChangeFieldName));}}
            public OperandProperty fMaterialsTotalCostPrice {get{return new OperandProperty(GetNestedName(fMaterialsTotalCostPriceFieldName));}}
            public OperandProperty fMaterialsTotalGrossProfit {get{return new OperandProperty(GetNestedName(fMaterialsTotalGrossProfitFieldName));}}
            public OperandProperty fMaterialsTotalSellPrice {get{return new OperandProperty(GetNestedName(fMaterialsTotalSellPriceFieldName));}}
            public OperandProperty fQuotedPriceLegacy {get{return new OperandProperty(GetNestedName(fQuotedPriceLegacyFieldName));}}
            public OperandProperty fTotalCostPrice {get{return new OperandProperty(GetNestedName(fTotalCostPriceFieldName));}}
            public OperandProperty fTotalGrossProfit {get{return new OperandProperty(GetNestedName(fTotalGrossProfitFieldName));}}
            public OperandProperty fTotalSellPrice {get{return new OperandProperty(GetNestedName(fTotalSellPriceFieldName));}}
            public OperandProperty Hour_Charge {get{return new OperandProperty(GetNestedName(Hour_ChargeFieldName));}}
            public OperandProperty ID {get{return new OperandProperty(GetNestedName(IDFieldName));}}
            public OperandProperty Invoiced {get{return new OperandProperty(GetNestedName(InvoicedFieldName));}}
            public OperandProperty InvoicedBy {get{return new OperandProperty(GetNestedName(InvoicedByFieldName));}}
            public OperandProperty InvoicedOn {get{return new OperandProperty(GetNestedName(InvoicedOnFieldName));}}
            public OperandProperty InvoiceReference {get{return new OperandProperty(GetNestedName(InvoiceReferenceFieldName));}}
            public OperandProperty IsMasterJob {get{return new OperandProperty(GetNestedName(IsMasterJobFieldName));}}
            public OperandProperty LastStatusChange {get{return new OperandProperty(GetNestedName(LastStatusChangeFieldName));}}
            public OperandProperty LoggedBy {get{return new OperandProperty(GetNestedName(LoggedByFieldName));}}
            /// <summary>
            /// Returns another Job.FieldsClass, so master-job paths can be nested to any depth, one
            /// level per access.
            /// </summary>
            public Job.FieldsClass MasterJob {get{return new Job.FieldsClass(GetNestedName(MasterJobFieldName));}}
            public OperandProperty Materials {get{return new OperandProperty(GetNestedName(MaterialsFieldName));}}
            public OperandProperty MaterialsAllocated {get{return new OperandProperty(GetNestedName(MaterialsAllocatedFieldName));}}
            public OperandProperty MaterialsArrived {get{return new OperandProperty(GetNestedName(MaterialsArrivedFieldName));}}
            public OperandProperty MaterialsAwaiting {get{return new OperandProperty(GetNestedName(MaterialsAwaitingFieldName));}}
            public OperandProperty MaterialsBackOrdered {get{return new OperandProperty(GetNestedName(MaterialsBackOrderedFieldName));}}
            public OperandProperty MaterialsCount {get{return new OperandProperty(GetNestedName(MaterialsCountFieldName));}}
            public OperandProperty MaterialsOrdered {get{return new OperandProperty(GetNestedName(MaterialsOrderedFieldName));}}
            public OperandProperty MaterialsQuantityAllocated {get{return new OperandProperty(GetNestedName(MaterialsQuantityAllocatedFieldName));}}
            public OperandProperty MaterialsQuantityArrived {get{return new OperandProperty(GetNestedName(MaterialsQuantityArrivedFieldName));}}
            public OperandProperty MaterialsQuantityAwaiting {get{return new OperandProperty(GetNestedName(MaterialsQuantityAwaitingFieldName));}}
            public OperandProperty MaterialsQuantityBackOrdered {get{return new OperandProperty(GetNestedName(MaterialsQuantityBackOrderedFieldName));}}
            public OperandProperty MaterialsQuantityOrdered {get{return new OperandProperty(GetNestedName(MaterialsQuantityOrderedFieldName));}}
            public OperandProperty MaterialsQuantityStock {get{return new OperandProperty(GetNestedName(MaterialsQuantityStockFieldName));}}
            public OperandProperty MaterialsQuantityTotal {get{return new OperandProperty(GetNestedName(MaterialsQuantityTotalFieldName));}}
            public OperandProperty MaterialsQuantityUnallocated {get{return new OperandProperty(GetNestedName(MaterialsQuantityUnallocatedFieldName));}}
            public OperandProperty MaterialsStock {get{return new OperandProperty(GetNestedName(MaterialsStockFieldName));}}
            public OperandProperty MaterialsTotalCostPrice {get{return new OperandProperty(GetNestedName(MaterialsTotalCostPriceFieldName));}}
            public OperandProperty MaterialsTotalGrossProfit {get{return new OperandProperty(GetNestedName(MaterialsTotalGrossProfitFieldName));}}
            public OperandProperty MaterialsTotalSellPrice {get{return new OperandProperty(GetNestedName(MaterialsTotalSellPriceFieldName));}}
            public OperandProperty MaterialsUnallocated {get{return new OperandProperty(GetNestedName(MaterialsUnallocatedFieldName));}}
            public OperandProperty Minimum_Charge {get{return new OperandProperty(GetNestedName(Minimum_ChargeFieldName));}}
            public OperandProperty Notes {get{return new OperandProperty(GetNestedName(NotesFieldName));}}
            public OperandProperty PartMarkup_Charge {get{return new OperandProperty(GetNestedName(PartMarkup_ChargeFieldName));}}
            public OperandProperty Projects {get{return new OperandProperty(GetNestedName(ProjectsFieldName));}}
            public OperandProperty QuotedPrice {get{return new OperandProperty(GetNestedName(QuotedPriceFieldName));}}
            public OperandProperty QuotedPriceLegacy {get{return new OperandProperty(GetNestedName(QuotedPriceLegacyFieldName));}}
            public OperandProperty RelatedJobs {get{return new OperandProperty(GetNestedName(RelatedJobsFieldName));}}
            public OperandProperty RequiredBy {get{return new OperandProperty(GetNestedName(RequiredByFieldName));}}
            public Sale.FieldsClass Sale {get{return new Sale.FieldsClass(GetNestedName(SaleFieldName));}}
            public User.FieldsClass SalePerson {get{return new User.FieldsClass(GetNestedName(SalePersonFieldName));}}
            public OperandProperty SalePersonName {get{return new OperandProperty(GetNestedName(SalePersonNameFieldName));}}
            public OperandProperty SaleTotalPrice {get{return new OperandProperty(GetNestedName(SaleTotalPriceFieldName));}}
            public OperandProperty Scall {get{return new OperandProperty(GetNestedName(ScallFieldName));}}
            public JobSLA.FieldsClass SLA {get{return new JobSLA.FieldsClass(GetNestedName(SLAFieldName));}}
            public OperandProperty SpecialRate {get{return new OperandProperty(GetNestedName(SpecialRateFieldName));}}
            public JobStatus.FieldsClass Status {get{return new JobStatus.FieldsClass(GetNestedName(StatusFieldName));}}
            public OperandProperty TaxRate {get{return new OperandProperty(GetNestedName(TaxRateFieldName));}}
            public User.FieldsClass TechnicianAssigned {get{return new User.FieldsClass(GetNestedName(TechnicianAssignedFieldName));}}
            public OperandProperty TelAssist_Charge {get{return new OperandProperty(GetNestedName(TelAssist_ChargeFieldName));}}
            public OperandProperty TotalCostPrice {get{return new OperandProperty(GetNestedName(TotalCostPriceFieldName));}}
            public OperandProperty TotalGrossProfit {get{return new OperandProperty(GetNestedName(TotalGrossProfitFieldName));}}
            public OperandProperty TotalSellPrice {get{return new OperandProperty(GetNestedName(TotalSellPriceFieldName));}}
            public OperandProperty Travel_Charge {get{return new OperandProperty(GetNestedName(Travel_ChargeFieldName));}}
            public OperandProperty TravelKM_Charge {get{return new OperandProperty(GetNestedName(TravelKM_ChargeFieldName));}}
            public Vendor.FieldsClass Vendor {get{return new Vendor.FieldsClass(GetNestedName(VendorFieldName));}}
            public OperandProperty VendorContact {get{return new OperandProperty(GetNestedName(VendorContactFieldName));}}
            public OperandProperty VendorContactAltPhone {get{return new OperandProperty(GetNestedName(VendorContactAltPhoneFieldName));}}
            public OperandProperty VendorContactEmail {get{return new OperandProperty(GetNestedName(VendorContactEmailFieldName));}}
            public OperandProperty VendorContactFax {get{return new OperandProperty(GetNestedName(VendorContactFaxFieldName));}}
            public OperandProperty VendorContactPhone {get{return new OperandProperty(GetNestedName(VendorContactPhoneFieldName));}}
            public OperandProperty VendorLegacy {get{return new OperandProperty(GetNestedName(VendorLegacyFieldName));}}
            public OperandProperty VendorPartsArrived {get{return new OperandProperty(GetNestedName(VendorPartsArrivedFieldName));}}
            public OperandProperty VendorPartsSent {get{return new OperandProperty(GetNestedName(VendorPartsSentFieldName));}}
            public OperandProperty VendorPartsSentTo {get{return new OperandProperty(GetNestedName(VendorPartsSentToFieldName));}}
            public OperandProperty VendorReference {get{return new OperandProperty(GetNestedName(VendorReferenceFieldName));}}
            public OperandProperty Web {get{return new OperandProperty(GetNestedName(WebFieldName));}}
            public OperandProperty WebJobType {get{return new OperandProperty(GetNestedName(WebJobTypeFieldName));}}
            public OperandProperty WebStatus {get{return new OperandProperty(GetNestedName(WebStatusFieldName));}}
            public OperandProperty WorkItems {get{return new OperandProperty(GetNestedName(WorkItemsFieldName));}}
        }

        /// <summary>
        /// Created lazily on the first read of Fields and then shared by every Job instance, since
        /// FieldsClass holds only names.
        /// </summary>
        private static FieldsClass fFields;
        public static FieldsClass Fields {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                
                return fFields;
            }
        }
        #endregion
        #region Properties

        #region Actions Collection

        /// <summary>
        /// Aggregated, so XPO treats actions as owned by the job. The constructor subscribes to
        /// this collection's CollectionChanged so that adding or removing an action recomputes the
        /// action totals.
        /// </summary>
        [Association("Job-Actions"), Aggregated]
        public XPCollection<Action> Actions {
            get {
                return GetCollection<Action>(nameof(Actions));
            }
        }
        #endregion

        /// <summary>
        /// The alias lets criteria and sorting use the client's address on the server. In memory
        /// the getter returns null when Client is null.
        /// </summary>
        [PersistentAlias("Client.Address")]
        public string Address {
            get {
                return Client?.Address;
            }
        }

        /// <summary>
        /// Exposes the client itself as the address-detail object, so it is null whenever Client is
        /// null.
        /// </summary>
        public IAddressDetailObject AddressDetail {
            get {
                return Client;
            }
        }

        #region Attachments Collection

        /// <summary>
        /// Unlike Actions, Expenses, Materials, Notes and WorkItems, attachments are not marked
        /// Aggregated.
        /// </summary>
        [Association("Job-Attachments")]
        public XPCollection<Attachment> Attachments {
            get {
                return GetCollection<Attachment>(nameof(Attachments));
            }
        }
        #endregion

        /// <summary>
        /// Stored in BillingID. The setter raises a change for BillToAccountStatusTitle right after
        /// the assignment so bound views refresh the derived title. It does so on every set, even
        /// when the value stays the same.
        /// </summary>
        [Association("Client-JobsBilled"), Persistent("BillingID")]
        public Entity BillTo {
            get {
                return fBillTo;
            }
            set {
                SetPropertyValue<Entity>(nameof(BillTo), ref fBillTo, value);
                OnChanged(Fields.BillToAccountStatusTitle);
            }
        }

        /// <summary>
        /// Normally filled by the Dealer setter. It can still be assigned directly, and the next
        /// Dealer assignment made while IsReady() is true overwrites it.
        /// </summary>
        public Dealer BillFromDealer {
            get {
                return fBillFromDealer;
            }
            set {
                SetPropertyValue<Dealer>(nameof(BillFromDealer), ref fBillFromDealer, value);
            }
        }

        /// <summary>
        /// Shown as the first lookup column, Date. OnChanged overwrites it with CreatedOn whenever
        /// CreatedOn changes and the two differ.
        /// </summary>
        [Expand.Attributes.Data.LookupColumn("Date", Order = 1, Width = 100), ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime CallDate {
            get {
                return fCallDate;
            }
            set {
                SetPropertyValue<DateTime>(nameof(CallDate), ref fCallDate, value);
            }
        }

        /// <summary>
        /// Stored charge amount. No code in this class uses it in the computed totals.
        /// </summary>
        public decimal Callout_Charge {
            get {
                return fCallout_Charge;
            }
            set {
                SetPropertyValue<decimal>(nameof(Callout_Charge), ref fCallout_Charge, value);
            }
        }

        /// <summary>
        /// Stored in the PriorityID column and indexed. Lookups display Category.Title as the Type
        /// column. New jobs get a session default in AfterConstruction, and IsReadOnly and
        /// OnGetPropertyError both check the user's access to the chosen category.
        /// </summary>
        [Expand.Attributes.Data.LookupColumn("Type", CustomField = "Category.Title", Order = 2, Width = 90), Persistent("PriorityID"), Indexed()]
        public JobCategory Category {
            get {
                return fCategory;
            }
            set {
                SetPropertyValue<JobCategory>(nameof(Category), ref fCategory, value);
            }
        }

        /// <summary>
        /// The Size attributes on the contact strings set the column lengths: 50 for phone and fax,
        /// 150 for email and 255 for contact names.
        /// </summary>
        [Size(50)]
        public string Client2AltPhone {
            get {
                return fClient2AltPhone;
            }
            set {
                SetPropertyValue<string>(nameof(Client2AltPhone), ref fClient2AltPhone, value);
            }
        }

        [Size(255)]
        public string Client2Contact {
            get {
                return fClient2Contact;
            }
            set {
                SetPropertyValue<string>(nameof(Client2Contact), ref fClient2Contact, value);
            }
        }

        [Size(150)]
        public string Client2Email {
            get {
                return fClient2Email;
            }
            set {
                SetPropertyValue<string>(nameof(Client2Email), ref fClient2Email, value);
            }
        }

        [Size(50)]
        public string Client2Fax {
            get {
                return fClient2Fax;
            }
            set {
                SetPropertyValue<string>(nameof(Client2Fax), ref fClient2Fax, value);
            }
        }

        [Size(50)]
        public string Client2Phone {
            get {
                return fClient2Phone;
            }
            set {
                SetPropertyValue<string>(nameof(Client2Phone), ref fClient2Phone, value);
            }
        }

        /// <summary>
        /// Stored in ClientID through the Client-Jobs association. The setter raises a change for
        /// ClientTradingName because that value is read through Client.
        /// </summary>
        [Association("Client-Jobs"), Persistent("ClientID")]
        public Entity Client {
            get {
                return fClient;
            }
            set {
                SetPropertyValue<Entity>(nameof(Client), ref fClient, value);
                OnChanged(nameof(ClientTradingName));
            }
        }

        /// <summary>
        /// The alias lets queries reach BillTo.AccountStatus.Title. In memory the getter uses
        /// BillTo.AccountStatusTitle and returns an empty string, not null, when there is no
        /// BillTo.
        /// </summary>
        [PersistentAlias("BillTo.AccountStatus.Title")]
        public string BillToAccountStatusTitle {
            get {
                if (BillTo != null)
                    return BillTo.AccountStatusTitle;
                else return String.Empty;
            }
        }

        [Size(50)]
        public string ClientAltPhone {
            get {
                return fClientAltPhone;
            }
            set {
                SetPropertyValue<string>(nameof(ClientAltPhone), ref fClientAltPhone, value);
            }
        }

        [Size(255)]
        public string ClientContact {
            get {
                return fClientContact;
            }
            set {
                SetPropertyValue<string>(nameof(ClientContact), ref fClientContact, value);
            }
        }

        [Size(150)]
        public string ClientEmail {
            get {
                return fClientEmail;
            }
            set {
                SetPropertyValue<string>(nameof(ClientEmail), ref fClientEmail, value);
            }
        }

        [Size(50)]
        public string ClientFax {
            get {
                return fClientFax;
            }
            set {
                SetPropertyValue<string>(nameof(ClientFax), ref fClientFax, value);
            }
        }

        [Size(50)]
        public string ClientPhone {
            get {
                return fClientPhone;
            }
            set {
                SetPropertyValue<string>(nameof(ClientPhone), ref fClientPhone, value);
            }
        }

        /// <summary>
        /// Client-side reference text, up to 200 characters.
        /// </summary>
        [Size(200)]
        public string ClientReference {
            get {
                return fClientReference;
            }
            set {
                SetPropertyValue<string>(nameof(ClientReference), ref fClientReference, value);
            }
        }

        /// <summary>
        /// Empty string when there is no client. GetTitle relies on this, so a job without a client
        /// still formats without a null.
        /// </summary>
        [PersistentAlias("Client.TradingName")]
        public string ClientTradingName {
            get {
                if (Client != null)
                    return Client.TradingName;
                else return string.Empty;
            }
        }

        /// <summary>
        /// A non-nullable DateTime, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime CompletedDate {
            get {
                return fCompletedDate;
            }
            set {
                SetPropertyValue<DateTime>(nameof(CompletedDate), ref fCompletedDate, value);
            }
        }

        /// <summary>
        /// The setter raises a change for ConfirmedByFullName. It does not set ConfirmedOn or
        /// ConfirmedWith, which stay independent values.
        /// </summary>
        public User ConfirmedBy {
            get {
                return fConfirmedBy;
            }
            set {
                SetPropertyValue<User>(nameof(ConfirmedBy), ref fConfirmedBy, value);
                OnChanged(nameof(ConfirmedByFullName));
            }
        }

        /// <summary>
        /// In memory this reads the user's Fullname and returns an empty string when nobody has
        /// confirmed. In queries the alias is used instead.
        /// </summary>
        [PersistentAlias("ConfirmedBy.FullName")]
        public string ConfirmedByFullName {
            get {
                if (ConfirmedBy != null)
                    return ConfirmedBy.Fullname;
                else return string.Empty;
            }
        }

        /// <summary>
        /// Not stored. It is true exactly when ConfirmedBy is set. The alias lets queries express
        /// the same test as ConfirmedBy.ID &gt; 0. ConfirmedOn plays no part.
        /// </summary>
        [PersistentAlias("ConfirmedBy.ID > 0")]
        public bool Confirmed {
            get {
                return ConfirmedBy != null;
            }
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? ConfirmedOn {
            get {
                return fConfirmedOn;
            }
            set {
                SetPropertyValue<DateTime?>(nameof(ConfirmedOn), ref fConfirmedOn, value);
            }
        }

        [Size(50)]
        public string ConfirmedWith {
            get {
                return fConfirmedWith;
            }
            set {
                SetPropertyValue<string>(nameof(ConfirmedWith), ref fConfirmedWith, value);
            }
        }

        /// <summary>
        /// Plain stored DateTime with no DateTimeZoneConverter, unlike the other dates on this job.
        /// </summary>
        public DateTime Created {
            get {
                return _created;
            }
            set {
                SetPropertyValue<DateTime>(nameof(Created), ref _created, value);
            }
        }

        /// <summary>
        /// Nullable, so a job can carry no ETA.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? CurrentETA {
            get {
                return fCurrentETA;
            }
            set {
                SetPropertyValue<DateTime?>(nameof(CurrentETA), ref fCurrentETA, value);
            }
        }

        /// <summary>
        /// Stored in the Location column. When IsReady() is true, the setter also picks the billing
        /// dealer. If the new dealer has its own BillFromDealer, that one is used; otherwise the
        /// dealer itself is used. For example, a branch dealer whose BillFromDealer is its head
        /// office leaves the job billed from the head office. Setting Dealer to null also sets
        /// BillFromDealer to null.
        /// </summary>
        [Persistent("Location")]
        public Dealer Dealer {
            get {
                return fDealer;
            }
            set {
                SetPropertyValue<Dealer>(nameof(Dealer), ref fDealer, value);
                if (IsReady())
                    if ((Dealer != null) && (Dealer.BillFromDealer != null))
                        BillFromDealer = Dealer.BillFromDealer;
                    else BillFromDealer = Dealer;
            }
        }

        /// <summary>
        /// Passes the name from Fields rather than nameof. Both give the same string,
        /// InvoiceReference.
        /// </summary>
        [Size(50)]
        public string InvoiceReference {
            get {
                return fInvoiceReference;
            }
            set {
                SetPropertyValue<string>(Fields.InvoiceReference.PropertyName, ref fInvoiceReference, value);
            }
        }

        /// <summary>
        /// Whole-number duration. No unit is fixed by this class.
        /// </summary>
        public int Duration {
            get {
                return fDuration;
            }
            set {
                SetPropertyValue<int>(nameof(Duration), ref fDuration, value);
            }
        }

        /// <summary>
        /// Stored integer with no logic attached in this class.
        /// </summary>
        public int EquippedEnds {
            get {
                return fEquippedEnds;
            }
            set {
                SetPropertyValue<int>(nameof(EquippedEnds), ref fEquippedEnds, value);
            }
        }

        /// <summary>
        /// Free text, up to 200 characters.
        /// </summary>
        [Size(200)]
        public string ErrorType {
            get {
                return fErrorType;
            }
            set {
                SetPropertyValue<string>(nameof(ErrorType), ref fErrorType, value);
            }
        }

        #region Expenses Collection

        /// <summary>
        /// Aggregated. Adding or removing an expense recomputes the expense totals through
        /// CollectionChanged.
        /// </summary>
        [Association("Job-Expenses"), Aggregated]
        public XPCollection<Expense> Expenses {
            get {
                return GetCollection<Expense>(nameof(Expenses));
            }
        }
        #endregion

        /// <summary>
        /// Stored flag. No code in this class reads it.
        /// </summary>
        public bool FixedTravel {
            get {
                return fFixedTravel;
            }
            set {
                SetPropertyValue<bool>(nameof(FixedTravel), ref fFixedTravel, value);
            }
        }

        /// <summary>
        /// Stored rate. It is not part of the computed totals here.
        /// </summary>
        public decimal Hour_Charge {
            get {
                return fHour_Charge;
            }
            set {
                SetPropertyValue<decimal>(nameof(Hour_Charge), ref fHour_Charge, value);
            }
        }

        [Key(true), Persistent("ServiceID"), Expand.Attributes.Data.LookupDisplay(), Expand.Attributes.Data.LookupColumn("Job #", Width = 40)]
        public int ID {
            get {
                return fID;
            }
            set {
                SetPropertyValue<int>(nameof(ID), ref fID, value);
            }
        }

        /// <summary>
        /// Integer marker, not tied to a User object here.
        /// </summary>
        public int InvoicedBy {
            get {
                return fInvoicedBy;
            }
            set {
                SetPropertyValue<int>(nameof(InvoicedBy), ref fInvoicedBy, value);
            }
        }

        /// <summary>
        /// Independent of InvoicedOn and InvoicedBy; setting one does not set the others.
        /// </summary>
        public bool Invoiced {
            get {
                return fInvoiced;
            }
            set {
                SetPropertyValue<bool>(nameof(Invoiced), ref fInvoiced, value);
            }
        }

        /// <summary>
        /// Non-nullable, so an uninvoiced job reads DateTime.MinValue.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime InvoicedOn {
            get {
                return fInvoicedOn;
            }
            set {
                SetPropertyValue<DateTime>(nameof(InvoicedOn), ref fInvoicedOn, value);
            }
        }

        /// <summary>
        /// Stored in the ysnMasterID column. When IsReady() is true and this is set to true while a
        /// MasterJob exists, the master link is cleared. It writes the backing field through
        /// SetPropertyValue instead of the MasterJob setter, so that setter's own logic does not
        /// run. Example: a child of job 500 marked as master ends up with MasterJob null.
        /// </summary>
        [Persistent("ysnMasterID")]
        public bool IsMasterJob {
            get {
                return fIsMasterJob;
            }
            set {
                SetPropertyValue<bool>(nameof(IsMasterJob), ref fIsMasterJob, value);
                if (IsReady())
                    if (IsMasterJob && (MasterJob != null))
                        SetPropertyValue<Job>(nameof(MasterJob), ref fMasterJob, null);
            }
        }

        #region Actions Total Amounts
        /// <summary>
        /// Per-instance cache flag. The first read of any action total recomputes all three; later
        /// reads return the stored fields until a caller passes OverrideChecked true.
        /// </summary>
        bool ActionsTotalAmountsChecked;
        /// <summary>
        /// Sums TotalCostPrice, TotalSellPrice and TotalGrossProfit over every action. It compares
        /// the sums with the private fields, not the public getters, because the getters call back
        /// into this method. Only changed values are written. The flag is set before
        /// UpdateTotalAmounts(true) runs, so the getters read during that call return at once.
        /// Example: actions with cost 10 and 15 and sell 20 and 30 give cost 25 and sell 50. The
        /// gross profit is the sum of the items' own gross profits, not sell minus cost. When
        /// IsReady() is false nothing happens and the stored values stand.
        /// </summary>
        public void UpdateActionsTotalAmounts(bool OverrideChecked = false) {
            bool fChanged = false;
            if (IsReady() && (!ActionsTotalAmountsChecked || OverrideChecked)) {
                decimal fNewTotalCostPrice = 0;
                decimal fNewTotalSellPrice = 0;
                decimal fNewTotalGrossProfit = 0;
                foreach (var item in Actions) {
                    fNewTotalCostPrice = fNewTotalCostPrice + item.TotalCostPrice;
                    fNewTotalSellPrice = fNewTotalSellPrice + item.TotalSellPrice;
                    fNewTotalGrossProfit = fNewTotalGrossProfit + item.TotalGrossProfit;
                }
                if (fNewTotalCostPrice != fActionsTotalCostPrice) {
                    SetActionsTotalCostPrice(fNewTotalCostPrice);
                    fChanged = true;
                }
                if (fNewTotalSellPrice != fActionsTotalSellPrice) {
                    SetActionsTotalSellPrice(fNewTotalSellPrice);
                    fChanged = true;
                }
                if (fNewTotalGrossProfit != fActionsTotalGrossProfit) {
                    SetActionsTotalGrossProfit(fNewTotalGrossProfit);
                    fChanged = true;
                }
                ActionsTotalAmountsChecked = true;
                if (fChanged) UpdateTotalAmounts(true);
            }
        }
        /// <summary>
        /// Stored in the JobActionCharge column, so queries and sorts can use the action sell total
        /// without loading the actions.
        /// </summary>
        [Persistent("JobActionCharge")]
        decimal fActionsTotalSellPrice;
        /// <summary>
        /// Writes through SetPropertyValue under the public property's name, so change notification
        /// names ActionsTotalSellPrice rather than the private field. Being virtual, a subclass can
        /// change how the value is stored.
        /// </summary>
        protected virtual void SetActionsTotalSellPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.ActionsTotalSellPrice, ref fActionsTotalSellPrice, Value);
        }
        /// <summary>
        /// Read-only from outside. Each read first makes sure the lazy recomputation has run once.
        /// The alias points queries at the stored column.
        /// </summary>
        [PersistentAlias("fActionsTotalSellPrice")]
        public decimal ActionsTotalSellPrice {
            get {
                UpdateActionsTotalAmounts();
                return fActionsTotalSellPrice;
            }
        }

        /// <summary>
        /// Stored in the JobActionCost column and changed only through SetActionsTotalCostPrice.
        /// </summary>
        [Persistent("JobActionCost")]
        decimal fActionsTotalCostPrice;
        protected virtual void SetActionsTotalCostPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.ActionsTotalCostPrice, ref fActionsTotalCostPrice, Value);
        }
        /// <summary>
        /// Same lazy pattern as the sell total: it recomputes once, then serves the stored value.
        /// </summary>
        [PersistentAlias("fActionsTotalCostPrice")]
        public decimal ActionsTotalCostPrice {
            get {
                UpdateActionsTotalAmounts();
                return fActionsTotalCostPrice;
            }
        }

        /// <summary>
        /// Stored in the JobActionGP column. It holds the summed item gross profits.
        /// </summary>
        [Persistent("JobActionGP")]
        decimal fActionsTotalGrossProfit;
        protected virtual void SetActionsTotalGrossProfit(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.ActionsTotalGrossProfit, ref fActionsTotalGrossProfit, Value);
        }
        /// <summary>
        /// Reads trigger the same one-time recomputation as the other action totals.
        /// </summary>
        [PersistentAlias("fActionsTotalGrossProfit")]
        public decimal ActionsTotalGrossProfit {
            get {
                UpdateActionsTotalAmounts();
                return fActionsTotalGrossProfit;
            }
        }
        #endregion
        #region Expenses Total Amounts
        /// <summary>
        /// Cache flag for the expense group. It works like the action flag and is reset only by
        /// calling with OverrideChecked true.
        /// </summary>
        bool ExpensesTotalAmountsChecked;
        /// <summary>
        /// Mirrors the action version over Expenses. It sums the three item amounts, writes only
        /// the ones that changed, marks the group checked, then refreshes the job totals if
        /// anything moved. The private fields are compared directly to avoid re-entering this
        /// method through the getters. Example: one expense with cost 40 and sell 55 leaves an
        /// expense cost of 40 and sell of 55, and calls UpdateTotalAmounts(true) when these differ
        /// from the stored values.
        /// </summary>
        public void UpdateExpensesTotalAmounts(bool OverrideChecked = false) {
            bool fChanged = false;
            if (IsReady() && (!ExpensesTotalAmountsChecked || OverrideChecked)) {
                decimal fNewTotalCostPrice = 0;
                decimal fNewTotalSellPrice = 0;
                decimal fNewTotalGrossProfit = 0;
                foreach (var item in Expenses) {
                    fNewTotalCostPrice = fNewTotalCostPrice + item.TotalCostPrice;
                    fNewTotalSellPrice = fNewTotalSellPrice + item.TotalSellPrice;
                    fNewTotalGrossProfit = fNewTotalGrossProfit + item.TotalGrossProfit;
                }
                if (fNewTotalCostPrice != fExpensesTotalCostPrice) {
                    SetExpensesTotalCostPrice(fNewTotalCostPrice);
                    fChanged = true;
                }
                if (fNewTotalSellPrice != fExpensesTotalSellPrice) {
                    SetExpensesTotalSellPrice(fNewTotalSellPrice);
                    fChanged = true;
                }
                if (fNewTotalGrossProfit != fExpensesTotalGrossProfit) {
                    SetExpensesTotalGrossProfit(fNewTotalGrossProfit);
                    fChanged = true;
                }
                ExpensesTotalAmountsChecked = true;
                if (fChanged) UpdateTotalAmounts(true);
            }
        }
        /// <summary>
        /// Stored in the JobExpenseCharge column.
        /// </summary>
        [Persistent("JobExpenseCharge")]
        decimal fExpensesTotalSellPrice;
        protected virtual void SetExpensesTotalSellPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.ExpensesTotalSellPrice, ref fExpensesTotalSellPrice, Value);
        }
        /// <summary>
        /// Lazy read: it recomputes the expense group once, then returns the stored sum.
        /// </summary>
        [PersistentAlias("fExpensesTotalSellPrice")]
        public decimal ExpensesTotalSellPrice {
            get {
                UpdateExpensesTotalAmounts();
                return fExpensesTotalSellPrice;
            }
        }

        /// <summary>
        /// Stored in the JobExpenseCost column.
        /// </summary>
        [Persistent("JobExpenseCost")]
        decimal fExpensesTotalCostPrice;
        protected virtual void SetExpensesTotalCostPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.ExpensesTotalCostPrice, ref fExpensesTotalCostPrice, Value);
        }
        [PersistentAlias("fExpensesTotalCostPrice")]
        public decimal ExpensesTotalCostPrice {
            get {
                UpdateExpensesTotalAmounts();
                return fExpensesTotalCostPrice;
            }
        }

        /// <summary>
        /// Stored in the JobExpenseGP column, summed from each expense's own gross profit.
        /// </summary>
        [Persistent("JobExpenseGP")]
        decimal fExpensesTotalGrossProfit;
        protected virtual void SetExpensesTotalGrossProfit(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.ExpensesTotalGrossProfit, ref fExpensesTotalGrossProfit, Value);
        }
        [PersistentAlias("fExpensesTotalGrossProfit")]
        public decimal ExpensesTotalGrossProfit {
            get {
                UpdateExpensesTotalAmounts();
                return fExpensesTotalGrossProfit;
            }
        }
        #endregion
        #region Materials Total Amounts
        /// <summary>
        /// Cache flag for the materials group, set after the first recomputation.
        /// </summary>
        bool MaterialsTotalAmountsChecked;
        /// <summary>
        /// Same algorithm as the action and expense versions, applied over Materials. It only runs
        /// when IsReady() is true. An empty collection gives zero for all three, which overwrites
        /// any non-zero stored value and then refreshes the job totals.
        /// </summary>
        public void UpdateMaterialsTotalAmounts(bool OverrideChecked = false) {
            bool fChanged = false;
            if (IsReady() && (!MaterialsTotalAmountsChecked || OverrideChecked)) {
                decimal fNewTotalCostPrice = 0;
                decimal fNewTotalSellPrice = 0;
                decimal fNewTotalGrossProfit = 0;
                foreach (var item in Materials) {
                    fNewTotalCostPrice = fNewTotalCostPrice + item.TotalCostPrice;
                    fNewTotalSellPrice = fNewTotalSellPrice + item.TotalSellPrice;
                    fNewTotalGrossProfit = fNewTotalGrossProfit + item.TotalGrossProfit;
                }
                if (fNewTotalCostPrice != fMaterialsTotalCostPrice) {
                    SetMaterialsTotalCostPrice(fNewTotalCostPrice);
                    fChanged = true;
                }
                if (fNewTotalSellPrice != fMaterialsTotalSellPrice) {
                    SetMaterialsTotalSellPrice(fNewTotalSellPrice);
                    fChanged = true;
                }
                if (fNewTotalGrossProfit != fMaterialsTotalGrossProfit) {
                    SetMaterialsTotalGrossProfit(fNewTotalGrossProfit);
                    fChanged = true;
                }
                MaterialsTotalAmountsChecked = true;
                if (fChanged) UpdateTotalAmounts(true);
            }
        }
        /// <summary>
        /// Stored in the JobMaterialsCharge column.
        /// </summary>
        [Persistent("JobMaterialsCharge")]
        decimal fMaterialsTotalSellPrice;
        protected virtual void SetMaterialsTotalSellPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.MaterialsTotalSellPrice, ref fMaterialsTotalSellPrice, Value);
        }
        /// <summary>
        /// c2 is the .NET currency format with two decimals. The alias points queries at the stored
        /// column.
        /// </summary>
        [Format("c2"), PersistentAlias("fMaterialsTotalSellPrice")]
        public decimal MaterialsTotalSellPrice {
            get {
                UpdateMaterialsTotalAmounts();
                return fMaterialsTotalSellPrice;
            }
        }

        /// <summary>
        /// Stored in the JobMaterialsCost column.
        /// </summary>
        [Persistent("JobMaterialsCost")]
        decimal fMaterialsTotalCostPrice;
        protected virtual void SetMaterialsTotalCostPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.MaterialsTotalCostPrice, ref fMaterialsTotalCostPrice, Value);
        }
        [PersistentAlias("fMaterialsTotalCostPrice"), Format("c2")]
        public decimal MaterialsTotalCostPrice {
            get {
                UpdateMaterialsTotalAmounts();
                return fMaterialsTotalCostPrice;
            }
        }

        /// <summary>
        /// Stored in the JobMaterialsGP column.
        /// </summary>
        [Persistent("JobMaterialsGP")]
        decimal fMaterialsTotalGrossProfit;
        protected virtual void SetMaterialsTotalGrossProfit(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.MaterialsTotalGrossProfit, ref fMaterialsTotalGrossProfit, Value);
        }
        [Format("c2"), PersistentAlias("fMaterialsTotalGrossProfit")]
        public decimal MaterialsTotalGrossProfit {
            get {
                UpdateMaterialsTotalAmounts();
                return fMaterialsTotalGrossProfit;
            }
        }

        /// <summary>
        /// In memory it counts materials with QuantityUnallocated above zero by walking the loaded
        /// collection. The alias lets the server compute the same count and falls back to 0 through
        /// IsNull. Example: quantities 0, 2 and 5 give 2.
        /// </summary>
        [PersistentAlias("IsNull([Materials][QuantityUnallocated > 0].Count(),ToInt(0.0000))")]
        public int MaterialsUnallocated { get { return Materials.Where(item => item.QuantityUnallocated > 0).Count(); } }
        /// <summary>
        /// Counts materials with any allocated quantity, the same way as MaterialsUnallocated.
        /// </summary>
        [PersistentAlias("IsNull([Materials][QuantityAllocated > 0].Count(),ToInt(0.0000))")]
        public int MaterialsAllocated { get { return Materials.Where(item => item.QuantityAllocated > 0).Count(); } }
        [PersistentAlias("IsNull([Materials][QuantityAwaiting > 0].Count(),ToInt(0.0000))")]
        public int MaterialsAwaiting { get { return Materials.Where(item => item.QuantityAwaiting > 0).Count(); } }
        /// <summary>
        /// Plain count of all materials, whatever their quantities.
        /// </summary>
        [PersistentAlias("IsNull([Materials][].Count(),ToInt(0.000))")]
        public int MaterialsCount { get { return Materials.Count; } }
        /// <summary>
        /// The count properties each test a different quantity field above zero. A material can be
        /// counted in several of them, so their results need not add up to MaterialsCount.
        /// </summary>
        [PersistentAlias("IsNull([Materials][QuantityBackOrdered > 0].Count(), ToInt(0.0000))")]
        public int MaterialsBackOrdered { get { return Materials.Where(item => item.QuantityBackOrdered > 0).Count(); } }
        [PersistentAlias("IsNull([Materials][QuantityArrived > 0].Count(), ToInt(0.0000))")]
        public int MaterialsArrived { get { return Materials.Where(item => item.QuantityArrived > 0).Count(); } }
        [PersistentAlias("IsNull([Materials][QuantityStock > 0].Count(), ToInt(0.0000))")]
        public int MaterialsStock { get { return Materials.Where(item => item.QuantityStock > 0).Count(); } }
        [PersistentAlias("IsNull([Materials][QuantityOrdered > 0].Count(), ToInt(0.0000))")]
        public int MaterialsOrdered { get { return Materials.Where(item => item.QuantityOrdered > 0).Count(); } }

        /// <summary>
        /// Sums QuantityUnallocated over all materials as a decimal. The alias's IsNull gives 0 on
        /// the server when there are no rows, matching the empty in-memory Sum. Example: 1.5 and 2
        /// give 3.5.
        /// </summary>
        [PersistentAlias("IsNull([Materials][].Sum(QuantityUnallocated),ToDecimal(0.0000))")]
        public decimal MaterialsQuantityUnallocated { get { return Materials.Sum(item => item.QuantityUnallocated); } }
        [PersistentAlias("IsNull([Materials][].Sum(QuantityAllocated),ToDecimal(0.0000))")]
        public decimal MaterialsQuantityAllocated { get { return Materials.Sum(item => item.QuantityAllocated); } }
        [PersistentAlias("IsNull([Materials][].Sum(QuantityAwaiting),ToDecimal(0.0000))")]
        public decimal MaterialsQuantityAwaiting { get { return Materials.Sum(item => item.QuantityAwaiting); } }
        /// <summary>
        /// Sums the raw Quantity of every material, without regard to allocation or ordering state.
        /// </summary>
        [PersistentAlias("IsNull([Materials][].Sum(Quantity),ToDecimal(0.0000))")]
        public decimal MaterialsQuantityTotal { get { return Materials.Sum(item => item.Quantity); } }
        [PersistentAlias("IsNull([Materials][].Sum(QuantityBackOrdered), ToDecimal(0.0000))")]
        public decimal MaterialsQuantityBackOrdered { get { return Materials.Sum(item => item.QuantityBackOrdered); } }
        [PersistentAlias("IsNull([Materials][].Sum(QuantityArrived), ToDecimal(0.0000))")]
        public decimal MaterialsQuantityArrived { get { return Materials.Sum(item => item.QuantityArrived); } }
        [PersistentAlias("IsNull([Materials][].Sum(QuantityStock), ToDecimal(0.0000))")]
        public decimal MaterialsQuantityStock { get { return Materials.Sum(item => item.QuantityStock); } }
        [PersistentAlias("IsNull([Materials][].Sum(QuantityOrdered), ToDecimal(0.0000))")]
        public decimal MaterialsQuantityOrdered { get { return Materials.Sum(item => item.QuantityOrdered); } }
        #endregion
        #region Total Amounts
        /// <summary>
        /// Cache flag for the job-wide totals. It is set only once a recomputation has run, and the
        /// group updates bypass it with OverrideChecked true.
        /// </summary>
        bool TotalAmountsChecked;
        /// <summary>
        /// Builds job totals from the three group getters, and reading them may trigger their own
        /// lazy recomputation. A group that changes calls back here with override. The nesting ends
        /// because each group sets its flag before it calls back. The sell total is raised to
        /// Minimum_Charge when it is below it, and gross profit is the floored sell minus cost.
        /// Example: sells of 30, 0 and 40 with a minimum of 100 give a sell of 100; with costs
        /// totalling 50 the gross profit is 50. Sale amounts are not included.
        /// </summary>
        public void UpdateTotalAmounts(bool OverrideChecked = false) {
            if ( IsReady() && ( !TotalAmountsChecked || OverrideChecked) ) {
                decimal fNewTotalCostPrice = MaterialsTotalCostPrice + ActionsTotalCostPrice + ExpensesTotalCostPrice;
                decimal fNewTotalSellPrice = MaterialsTotalSellPrice + ActionsTotalSellPrice + ExpensesTotalSellPrice;
                if (Minimum_Charge > fNewTotalSellPrice)
                    fNewTotalSellPrice = Minimum_Charge;
                decimal fNewTotalGrossProfit = fNewTotalSellPrice - fNewTotalCostPrice;
                if (fNewTotalCostPrice != this.fTotalCostPrice)
                    SetTotalCostPrice(fNewTotalCostPrice);
                if (fNewTotalSellPrice != this.fTotalSellPrice)
                    SetTotalSellPrice(fNewTotalSellPrice);
                if (fNewTotalGrossProfit != this.fTotalGrossProfit)
                    SetTotalGrossProfit(fNewTotalGrossProfit);
                TotalAmountsChecked = true;
            }
        }
        /// <summary>
        /// Stored in the JobTotalCharge column. It holds the sell total after the Minimum_Charge
        /// floor.
        /// </summary>
        [Persistent("JobTotalCharge")]
        decimal fTotalSellPrice;
        protected virtual void SetTotalSellPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.TotalSellPrice, ref fTotalSellPrice, Value);
        }
        /// <summary>
        /// Lazy read: it recomputes the job totals once per instance, then returns the stored
        /// value.
        /// </summary>
        [PersistentAlias("fTotalSellPrice")]
        public decimal TotalSellPrice {
            get {
                UpdateTotalAmounts();
                return fTotalSellPrice;
            }
        }

        /// <summary>
        /// Stored in the JobTotalCost column, the plain sum of the three group costs.
        /// </summary>
        [Persistent("JobTotalCost")]
        decimal fTotalCostPrice;
        protected virtual void SetTotalCostPrice(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.TotalCostPrice, ref fTotalCostPrice, Value);
        }
        [PersistentAlias("fTotalCostPrice")]
        public decimal TotalCostPrice {
            get {
                UpdateTotalAmounts();
                return fTotalCostPrice;
            }
        }

        /// <summary>
        /// Stored in the JobTotalGP column. Unlike the group gross profits, it is derived from the
        /// floored sell minus cost.
        /// </summary>
        [Persistent("JobTotalGP")]
        decimal fTotalGrossProfit;
        protected virtual void SetTotalGrossProfit(decimal Value) {
            SetPropertyValue<decimal>(Job.Fields.TotalGrossProfit, ref fTotalGrossProfit, Value);
        }
        [PersistentAlias("fTotalGrossProfit")]
        public decimal TotalGrossProfit {
            get {
                UpdateTotalAmounts();
                return fTotalGrossProfit;
            }
        }
        #endregion

        /// <summary>
        /// Shown and audited under the label Current ETA Comment, and limited to 200 characters.
        /// Both the XPO and ComponentModel display-name attributes carry that label.
        /// </summary>
        [Expand.Attributes.Data.AuditProperty("Current ETA Comment"),Size(200), DevExpress.Xpo.DisplayName("Current ETA Comment"), System.ComponentModel.DisplayName("Current ETA Comment")]
        public string LoggedBy {
            get {
                return fLoggedBy;
            }
            set {
                SetPropertyValue<string>(nameof(LoggedBy), ref fLoggedBy, value);
            }
        }

        /// <summary>
        /// Stored in the MasterServiceID column. It forms the child end of the Job-RelatedJobs
        /// association whose collection side is RelatedJobs. When IsReady() is true, assigning a
        /// non-null master clears IsMasterJob by writing its field directly, which bypasses the
        /// IsMasterJob setter.
        /// </summary>
        [Association("Job-RelatedJobs", typeof(Job)), Persistent("MasterServiceID")]
        public Job MasterJob {
            get {
                return fMasterJob;
            }
            set {
                SetPropertyValue<Job>(nameof(MasterJob), ref fMasterJob, value);
                if (IsReady())
                    if (MasterJob != null)
                        SetPropertyValue<bool>(nameof(IsMasterJob), ref fIsMasterJob, false);
            }
        }

        #region Materials Collection

        /// <summary>
        /// Aggregated. Adding or removing materials recomputes the materials totals through
        /// CollectionChanged, and GetSummaryText lists them.
        /// </summary>
        [Association("Job-Materials"), Aggregated]
        public XPCollection<Material> Materials {
            get {
                return GetCollection<Material>(nameof(Materials));
            }
        }
        #endregion

        /// <summary>
        /// Feeds the sell-price floor in UpdateTotalAmounts. The setter recomputes the totals with
        /// override when IsReady() is true, so the new floor takes effect at once. Example: raising
        /// it from 0 to 120 on a job whose items sell for 80 moves TotalSellPrice to 120.
        /// </summary>
        public decimal Minimum_Charge {
            get {
                return fMinimum_Charge;
            }
            set {
                SetPropertyValue<decimal>(nameof(Minimum_Charge), ref fMinimum_Charge, value);
                if (IsReady())
                    UpdateTotalAmounts(true);
            }
        }

        /// <summary>
        /// Stored in the Note column with unlimited size. It is separate from the Notes collection.
        /// </summary>
        [Size(SizeAttribute.Unlimited), Persistent("Note")]
        public string Comment {
            get {
                return fComment;
            }
            set {
                SetPropertyValue<string>(Job.Fields.Comment.PropertyName, ref fComment, value);
            }
        }

        #region Notes Collection

        /// <summary>
        /// Aggregated notes. They are not subscribed to CollectionChanged because they do not feed
        /// any total.
        /// </summary>
        [Association("Job-Notes", typeof(Note)), Aggregated]
        public XPCollection<Note> Notes {
            get {
                return GetCollection<Note>(nameof(Notes));
            }
        }
        #endregion

        /// <summary>
        /// Stored markup value. Material prices here come from the items themselves, and this value
        /// is not applied in this class.
        /// </summary>
        public decimal PartMarkup_Charge {
            get {
                return fPartMarkup_Charge;
            }
            set {
                SetPropertyValue<decimal>(nameof(PartMarkup_Charge), ref fPartMarkup_Charge, value);
            }
        }

        #region Projects Collection

        /// <summary>
        /// Many-to-many link whose intermediate table takes the association name, tblProjectJobs.
        /// </summary>
        [Association("tblProjectJobs", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Project> Projects {
            get {
                return GetCollection<Project>(nameof(Projects));
            }
        }
        #endregion

        /// <summary>
        /// Read from the QoutePrice column and never set by this class.
        /// </summary>
        [Persistent("QoutePrice")]
        decimal fQuotedPriceLegacy;
        /// <summary>
        /// Read-only view of the stored quoted price. The alias lets queries use the same column.
        /// </summary>
        [PersistentAlias("fQuotedPriceLegacy")]
        public decimal QuotedPriceLegacy {
            get {
                return fQuotedPriceLegacy;
            }
        }

        #region RelatedJobs Collection

        /// <summary>
        /// Jobs whose MasterJob points at this one. It is not aggregated, so children are not owned
        /// by the master.
        /// </summary>
        [Association("Job-RelatedJobs")]
        public XPCollection<Job> RelatedJobs {
            get {
                return GetCollection<Job>(nameof(RelatedJobs));
            }
        }
        #endregion

        /// <summary>
        /// Nullable due date, with time-zone conversion like the other job dates.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? RequiredBy {
            get {
                return fRequiredBy;
            }
            set {
                SetPropertyValue<DateTime?>(nameof(RequiredBy), ref fRequiredBy, value);
            }
        }

        /// <summary>
        /// Stored in the SaleID column. The setter calls UpdateTotalAmounts without override, so it
        /// only computes totals if they have not been checked yet on this instance. The sale's own
        /// amounts never enter those totals.
        /// </summary>
        [Persistent("SaleID")]
        public Sale Sale {
            get {
                return fSale;
            }
            set {
                SetPropertyValue<Sale>(nameof(Sale), ref fSale, value);
                if (IsReady())
                    UpdateTotalAmounts();
            }
        }

        public bool Scall {
            get {
                return fScall;
            }
            set {
                SetPropertyValue<bool>(nameof(Scall), ref fScall, value);
            }
        }

        /// <summary>
        /// Stored in the SLAID column. Nothing here reacts to a change.
        /// </summary>
        [Persistent("SLAID")]
        public JobSLA SLA {
            get {
                return fSLA;
            }
            set {
                SetPropertyValue<JobSLA>(nameof(SLA), ref fSLA, value);
            }
        }

        public bool SpecialRate {
            get {
                return fSpecialRate;
            }
            set {
                SetPropertyValue<bool>(nameof(SpecialRate), ref fSpecialRate, value);
            }
        }

        /// <summary>
        /// Stored in the StatusID column and indexed, and shown as the Status lookup column. When
        /// IsReady() is true, every assignment stamps LastStatusChange with
        /// CommonModule.GetCurrentDate(), even when the same status is assigned again.
        /// </summary>
        [Expand.Attributes.Data.LookupColumn("Status", CustomField = "Status.Title", Order = 3, Width = 90), Persistent("StatusID"), Indexed()]
        public JobStatus Status {
            get {
                return fStatus;
            }
            set {
                SetPropertyValue<JobStatus>(nameof(Status), ref fStatus, value);
                if (IsReady())
                    SetLastStatusChange(CommonModule.GetCurrentDate());
            }
        }
        /// <summary>
        /// Stored in the LastStatusChange column and written only through SetLastStatusChange.
        /// </summary>
        [Persistent("LastStatusChange")]
        DateTime? fLastStatusChange;

        /// <summary>
        /// Reports the change under the LastStatusChange property name, so listeners see the public
        /// name rather than the field.
        /// </summary>
        protected virtual void SetLastStatusChange(DateTime? Value) {
            SetPropertyValue<DateTime?>(Job.Fields.LastStatusChange.PropertyName, ref fLastStatusChange, Value);
        }

        /// <summary>
        /// Read-only outside the class. The alias lets queries read the stored column.
        /// </summary>
        [PersistentAlias("fLastStatusChange")]
        public DateTime? LastStatusChange { get { return fLastStatusChange; } }

        /// <summary>
        /// Passes the Fields operand rather than nameof. The TaxRate name is the same either way.
        /// </summary>
        public decimal TaxRate {
            get {
                return fTaxRate;
            }
            set {
                SetPropertyValue<decimal>(Fields.TaxRate, ref fTaxRate, value);
            }
        }

        /// <summary>
        /// Stored in the TechAssigned column. GetSummaryText shows a placeholder when it is null.
        /// </summary>
        [Persistent("TechAssigned")]
        public User TechnicianAssigned {
            get {
                return fTechAssigned;
            }
            set {
                SetPropertyValue<User>(nameof(TechnicianAssigned), ref fTechAssigned, value);
            }
        }

        /// <summary>
        /// Stored charge. It is not included in the computed totals.
        /// </summary>
        public decimal TelAssist_Charge {
            get {
                return fTelAssist_Charge;
            }
            set {
                SetPropertyValue<decimal>(nameof(TelAssist_Charge), ref fTelAssist_Charge, value);
            }
        }

        public decimal Travel_Charge {
            get {
                return fTravel_Charge;
            }
            set {
                SetPropertyValue<decimal>(nameof(Travel_Charge), ref fTravel_Charge, value);
            }
        }

        public decimal TravelKM_Charge {
            get {
                return fTravelKM_Charge;
            }
            set {
                SetPropertyValue<decimal>(nameof(TravelKM_Charge), ref fTravelKM_Charge, value);
            }
        }

        /// <summary>
        /// Legacy free-text vendor in the Vendor column. It coexists with the Vendor object
        /// reference stored in VendorID.
        /// </summary>
        [Persistent("Vendor")]
        public string VendorLegacy {
            get {
                return fVendorLegacy;
            }
            set {
                SetPropertyValue<string>(nameof(VendorLegacy), ref fVendorLegacy, value);
            }
        }
        /// <summary>
        /// Backing field for Vendor, declared here beside its property rather than with the other
        /// fields.
        /// </summary>
        Vendor fVendor;
        /// <summary>
        /// Stored in the VendorID column. The setter takes its name from Fields.Vendor.
        /// </summary>
        [Persistent("VendorID")]
        public Vendor Vendor {
            get {
                return fVendor;
            }
            set {
                SetPropertyValue<Vendor>(Fields.Vendor.PropertyName, ref fVendor, value);
            }
        }

        /// <summary>
        /// The vendor contact and parts strings below are all capped at 50 characters.
        /// </summary>
        [Size(50)]
        public string VendorContact {
            get {
                return fVendorContact;
            }
            set {
                SetPropertyValue<string>(nameof(VendorContact), ref fVendorContact, value);
            }
        }

        [Size(50)]
        public string VendorContactAltPhone {
            get {
                return fVendorContactAltPhone;
            }
            set {
                SetPropertyValue<string>(nameof(VendorContactAltPhone), ref fVendorContactAltPhone, value);
            }
        }

        [Size(50)]
        public string VendorContactEmail {
            get {
                return fVendorContactEmail;
            }
            set {
                SetPropertyValue<string>(nameof(VendorContactEmail), ref fVendorContactEmail, value);
            }
        }

        [Size(50)]
        public string VendorContactFax {
            get {
                return fVendorContactFax;
            }
            set {
                SetPropertyValue<string>(nameof(VendorContactFax), ref fVendorContactFax, value);
            }
        }

        [Size(50)]
        public string VendorContactPhone {
            get {
                return fVendorContactPhone;
            }
            set {
                SetPropertyValue<string>(nameof(VendorContactPhone), ref fVendorContactPhone, value);
            }
        }

        /// <summary>
        /// Stored as text, not as a date, so its content is not checked here.
        /// </summary>
        [Size(50)]
        public string VendorPartsArrived {
            get {
                return fVendorPartsArrived;
            }
            set {
                SetPropertyValue<string>(nameof(VendorPartsArrived), ref fVendorPartsArrived, value);
            }
        }

        [Size(50)]
        public string VendorPartsSent {
            get {
                return fVendorPartsSent;
            }
            set {
                SetPropertyValue<string>(nameof(VendorPartsSent), ref fVendorPartsSent, value);
            }
        }

        [Size(50)]
        public string VendorPartsSentTo {
            get {
                return fVendorPartsSentTo;
            }
            set {
                SetPropertyValue<string>(nameof(VendorPartsSentTo), ref fVendorPartsSentTo, value);
            }
        }

        [Size(50)]
        public string VendorReference {
            get {
                return fVendorReference;
            }
            set {
                SetPropertyValue<string>(nameof(VendorReference), ref fVendorReference, value);
            }
        }

        /// <summary>
        /// Stored flag, paired with WebJobType and WebStatus, which are plain integers with no
        /// mapping in this class.
        /// </summary>
        public bool Web {
            get {
                return fWeb;
            }
            set {
                SetPropertyValue<bool>(nameof(Web), ref fWeb, value);
            }
        }

        public int WebJobType {
            get {
                return fWebJobType;
            }
            set {
                SetPropertyValue<int>(nameof(WebJobType), ref fWebJobType, value);
            }
        }

        public int WebStatus {
            get {
                return fWebStatus;
            }
            set {
                SetPropertyValue<int>(nameof(WebStatus), ref fWebStatus, value);
            }
        }

        #region WorkItems Collection

        /// <summary>
        /// Aggregated work items. GetSummaryText prints them with their time and author under the
        /// Problem Description heading.
        /// </summary>
        [Association("Job-WorkItems"), Aggregated]
        public XPCollection<JobItem> WorkItems {
            get {
                return GetCollection<JobItem>(nameof(WorkItems));
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Subscribes to the three collections that feed the totals as soon as the object exists.
        /// This covers both new jobs and ones loaded from the database, so later adds and removes
        /// update the matching group. Reading each collection here also creates it through
        /// GetCollection.
        /// </summary>
        public Job(UnitOfWork Session) : base(Session) {
            Materials.CollectionChanged += CollectionChanged;
            Expenses.CollectionChanged += CollectionChanged;
            Actions.CollectionChanged += CollectionChanged;
        }
        /// <summary>
        /// XPO runs AfterConstruction for newly created objects. When a session exists, the job
        /// takes the current user's dealer and the session defaults for status and category. Going
        /// through the setters means that, when IsReady() is true, BillFromDealer is derived and
        /// LastStatusChange is stamped. If no dealer matches the user's DealerId, Dealer stays null
        /// and validation later reports it.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();

            if (ISession != null) {
                Dealer = ISession.GetObjectByKey<Dealer>(ISession.User.DealerId);

                Status = ISession.GetDefault<JobStatus> ();
                Category = ISession.GetDefault<JobCategory>();
            }
        }

        /// <summary>
        /// Matches the AttachmentSupported type declared on the class.
        /// </summary>
        public override AttachmentType GetAttachmentType() { return AttachmentType.Job; }

        
        /// <summary>
        /// Locks the job when the base says so. It also locks the job when the current user lacks
        /// Editable access to the present status or category. A null status or category never locks
        /// it. Example: a user allowed to edit every category but not a Closed status sees the
        /// whole job read-only.
        /// </summary>
        public override bool IsReadOnly() {
            if (base.IsReadOnly())
                return true;
            else {
                bool ret = false;
                if ((Status != null) && !SecuritySystem.HasAccess<JobStatus>(ISession.User, UserRoleObjectAccess.VisibilityEnum.Editable, Status.ID))
                    ret = true;
                if ((Category != null) && !SecuritySystem.HasAccess<JobCategory>(ISession.User, UserRoleObjectAccess.VisibilityEnum.Editable, Category.ID))
                    ret = true;
                return ret;
            }
        }
        /// <summary>
        /// When CreatedOn changes, CallDate is copied from it. The inequality check avoids a
        /// redundant set. The CallDate assignment raises its own change, which does not match
        /// CreatedOn, so this does not loop.
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue) {
            base.OnChanged(propertyName, oldValue, newValue);

            if(Fields.CreatedOn.Is(propertyName))
                if ( CallDate != CreatedOn)
                    CallDate = CreatedOn;

        }

        /// <summary>
        /// Reacts only after an add or remove, and forces the matching group to recompute. Edits to
        /// the amounts of an item already in a collection are not seen here.
        /// </summary>
        void CollectionChanged(object sender, XPCollectionChangedEventArgs e) {
            if ((e.CollectionChangedType == XPCollectionChangedType.AfterAdd) || (e.CollectionChangedType == XPCollectionChangedType.AfterRemove))
                if (sender == Expenses)
                    UpdateExpensesTotalAmounts(true);
                else if (sender == Actions)
                    UpdateActionsTotalAmounts(true);
                else if (sender == Materials)
                    UpdateMaterialsTotalAmounts(true);
        }

        /// <summary>
        /// Returns a validation error for the property being asked about. Dealer, Category and
        /// Status are required. A category or status counts as restricted only when it was changed
        /// in this session, as shown by ChangedMembers, and the user lacks ReadOnlyButAssignable
        /// access. A restricted value loaded unchanged raises no error. Names are compared with
        /// nulls treated as empty strings.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info) {
            if(Fields.Dealer.Is(propertyName))
                if (Dealer == null) {
                    info.ErrorText = "Dealer must be entered";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            if (Fields.Category.Is(propertyName))
                if (Category == null) {
                    info.ErrorText = "Category must be entered";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                } else if (ChangedMembers.FirstOrDefault(item => (item.Name ?? "") == (Fields.Category.PropertyName ?? "")) != null)
                    if (!SecuritySystem.HasAccess<JobCategory>(ISession.User, UserRoleObjectAccess.VisibilityEnum.ReadOnlyButAssignable, Category.ID)) {
                        info.ErrorText = "Job category is restricted, you don't have permission to assign this category";
                        info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    }
            if(Fields.Status.Is(propertyName))
                if (Status == null) {
                    info.ErrorText = "Status must be entered";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                } else if (ChangedMembers.FirstOrDefault(item => (item.Name ?? "") == (Fields.Status.PropertyName ?? "")) != null)
                    if (!SecuritySystem.HasAccess<JobStatus>(ISession.User, UserRoleObjectAccess.VisibilityEnum.ReadOnlyButAssignable, Status.ID)) {
                        info.ErrorText = "Job status is restricted, you don't have permission to assign this status";
                        info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    }

        }

        /// <summary>
        /// Builds a plain-text summary from a template marked with br tags. The tags are turned
        /// into Environment.NewLine at the very end, so any br tag inside the data is converted
        /// too. Slot 10 holds the work-item log under the Problem Description heading. Slot 12 is
        /// only added to the template when a sale exists; otherwise the extra argument is ignored.
        /// Example line: 3 x (P100) Cable.
        /// </summary>
        public string GetSummaryText() {
            string fMaterials = string.Empty;
            string fJobMaterials = string.Empty;
            string fWorkNotes = string.Empty;

            string fSummary = "Job #: {0}<br/>" +
                                "Company: {1}<br/>" +
                                "Logged: {2:dd/MMM/yy HH:mm} by {3}<br/>" +
                                "Assigned To: {4}<br/>" +
                                "Job Type: {5}<br/>" +
                                "Status: {6}<br/>" +
                                "Contact Name: {7} (Ph: {8}, Alt Ph: {9})<br/><br/>" +
                                "Problem Description:<br/>{10}<br/>" +
                                "Job Materials:<br/>{11}<br/>";
            // Sale materials are gathered only when a sale is linked. A missing part prints as
            // <part missing> instead of failing on a null.
            if (Sale != null) {
                fSummary = fSummary +
                "Sale Materials:<br/>{12}";
                foreach (var item in Sale.Materials) {
                    fMaterials = fMaterials + string.Format("{0} x ({1}) {2}", item.Quantity, (item.Part!=null)?item.Part.Code:"<part missing>", item.Description) + Environment.NewLine;

                }
            }
            // Each work item becomes a time-stamped line, with the author's initials or <missing>
            // when no author is set.
            foreach (var item in WorkItems) {
                fWorkNotes = fWorkNotes + string.Format("{0:dd/MMM/yy HH:mm} {1}: {2}", item.CreatedOn, item.CreatedBy != null ? item.CreatedBy.Initials : "<missing>", item.Note) + Environment.NewLine;
            }
            foreach (var item in Materials) {
                fJobMaterials = fJobMaterials + string.Format("{0} x ({1}) {2}", item.Quantity, (item.Part != null) ? item.Part.Code : "<part missing>", item.Description) + Environment.NewLine;

            }
            // Null references fall back to bracketed placeholders. The one exception is the
            // logger's name, which falls back to an empty string. Dates use the dd/MMM/yy HH:mm
            // pattern from the template.
            return string.Format(fSummary, ID,
                                            Client != null ? Client.TradingName : "<no client assigned>",
                                            CreatedOn, CreatedBy != null ? CreatedBy.Fullname : string.Empty,
                                            TechnicianAssigned != null ? TechnicianAssigned.Fullname : "<no tech assigned>",
                                            Category != null ? Category.Title : "<no type assigned>",
                                            Status != null ? Status.Title : "<no status assigned>",
                                            ClientContact, ClientPhone, ClientAltPhone, fWorkNotes, fJobMaterials, fMaterials).Replace("<br/>", Environment.NewLine);
        }

        /// <summary>
        /// Gives the ID followed by the client's trading name, or just the ID when there is no
        /// client. Example: job 1042 without a client shows 1042.
        /// </summary>
        public override string ToString() {
            if (Client != null)
                return ID.ToString() + " " + Client.TradingName;
            else return ID.ToString();
        }

        /// <summary>
        /// Explicit map-item implementation, so the ID is returned only when the job is used
        /// through IExpandMapItem.
        /// </summary>
        int IExpandMapItem.GetID() {
            return ID;
        }

        /// <summary>
        /// Formats as (Job 1042) followed by the trading name. With no client the name part is
        /// empty, because ClientTradingName returns an empty string.
        /// </summary>
        public string GetTitle() {
            return string.Format("(Job {0}) {1}", ID, ClientTradingName);
        }

        /// <summary>
        /// Always reports the Job map image.
        /// </summary>
        public ExpandMapImageEnum GetImageType() {
            return ExpandMapImageEnum.Job;
        }
    }
}
