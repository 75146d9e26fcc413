/*
 * Groups dealer payments and RCTIs into a payment run and keeps a readable RunCode label for it.
 * The label is set on construction, rebuilt after each save while the run has no DateProcessed,
 * and rebuilt whenever DateProcessed changes on a ready object. An unprocessed run is labelled by
 * its ID, and a processed one by financial year, week and a running number counted from stored and
 * pending runs that share the same prefix.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    [Persistent("tblDealerPaymentRun")]
    public class DealerPaymentRun : BaseObject
    {
        bool fIsProcessed;
        DateTime? fDateProcessed;
        string fRunCode;
        int fID;
        static FieldsClass fFields;

        public DealerPaymentRun(UnitOfWork Session) : base(Session) { }

        [Key(true)]
        public int ID { get => fID; set => SetPropertyValue(nameof(ID), ref fID, value); }

        /// <summary>
        /// Gives a new run a label at once; before the first save the ID still has its default of
        /// 0, so the label starts as "0 - not processed".
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            UpdateRunCode();
        }

        protected override void OnSaved()
        {
            base.OnSaved();
            // The ID is assigned on the first save, so the label of an unprocessed run is rebuilt here.
            if (DateProcessed == null)
                UpdateRunCode();
        }

        /// <summary>
        /// IsProcessed is kept separately from DateProcessed; the label depends only on
        /// DateProcessed.
        /// </summary>
        public bool IsProcessed { get => fIsProcessed; set => SetPropertyValue(nameof(IsProcessed), ref fIsProcessed, value); }

        [Size(50)]
        public string RunCode { get => fRunCode; set => SetPropertyValue(nameof(RunCode), ref fRunCode, value); }

        [Association("DealerRCTIPaymentRun")]
        public XPCollection<DealerRCTI> RCTIs => GetCollection<DealerRCTI>(nameof(RCTIs));

        public DateTime? DateProcessed
        {
            get => fDateProcessed;
            set
            {
                SetPropertyValue(nameof(DateProcessed), ref fDateProcessed, value);
                // When IsReady() is true, setting a date switches the label to the dated form, and
                // clearing it switches back to the ID form.
                if(IsReady())
                    UpdateRunCode();
            }
        }

        [Association("DealerPaymentPaymentRun")]
        public XPCollection<DealerPayment> Payments => GetCollection<DealerPayment>(nameof(Payments));

        public void UpdateRunCode()
        {
            if (DateProcessed == null)
            {
                // Example: after a save that assigns ID 57, the label becomes "57 - not
                // processed".
                RunCode = $"{ID} - not processed";
            }
            else
            {
                
                // The year is padded to four digits and the week to two, so financial year 5 and
                // week 3 give the prefix FY0005W03.
                var fy = $"FY{DateExtensionModule.FinancialYear(DateProcessed.Value):0000}";
                var w = $"W{DateExtensionModule.FinancialYearWeek(DateProcessed.Value):00}";
                string datecode = $"{fy}{w}";
                // Without an ISession no count is possible, and the run is numbered 1.
                var number = 1;
                if (ISession != null)
                {
                    // Counts stored runs whose code starts with the prefix, then adds runs waiting
                    // to be saved in this session with the same prefix, so several runs dated into
                    // one week before a commit get different numbers. Example: two stored and one
                    // pending give 4, so the code is FY0005W03-4.
                    number = ISession.GetObjectCount<DealerPaymentRun>(CriteriaOperator.Parse($"StartsWith({Fields.RunCode.PropertyName},?)", datecode), true, false) + 1;
                    number += Session
                        .GetObjectsToSave()
                        .OfType<DealerPaymentRun>()
                        .Count(p => p.RunCode?.StartsWith(datecode) ?? false);
                }

                RunCode = $"{datecode}-{number}";
            }
        }

        /// <summary>
        /// Built once on first access and reused.
        /// </summary>
        public static FieldsClass Fields => fFields ?? (fFields = new FieldsClass());
        /// <summary>
        /// Property-name constants and criteria operands for the run; UpdateRunCode uses RunCode's
        /// name in its StartsWith criteria.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";
            public const string IsProcessedFieldName = "IsProcessed";
            public const string RunCodeFieldName = "RunCode";
            public const string RCTIsFieldName = "RCTIs";
            public const string DateProcessedFieldName = "DateProcessed";
            public const string PaymentsFieldName = "Payments";

            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            #region Properties
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
            public OperandProperty IsProcessed => new OperandProperty(GetNestedName(IsProcessedFieldName));
            public OperandProperty RunCode => new OperandProperty(GetNestedName(RunCodeFieldName));
            public OperandProperty RCTIs => new OperandProperty(GetNestedName(RCTIsFieldName));
            public OperandProperty DateProcessed => new OperandProperty(GetNestedName(DateProcessedFieldName));
            public OperandProperty Payments => new OperandProperty(GetNestedName(PaymentsFieldName));
            #endregion
        }
    }
}
