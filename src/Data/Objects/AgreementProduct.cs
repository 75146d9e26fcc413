/*
 * Describes an agreement product with revenue, rep gross profit and installment figures, persisted
 * as an XPO object in table tblAgreementProduct. Several properties map to columns with other
 * names. Two obsolete properties are aliases that read and write TotalRevenue and RepGrossProfit,
 * so older callers and criteria keep working. Setting IsObsolete on a ready object stamps
 * ObsoleteOn with the current time. Most setters take their names from the shared Fields instance,
 * whose constants and OperandProperty getters give one source of names for criteria.
 */
#region

using System;
using Expand.Attributes.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblAgreementProduct"), ExcludeFromReferentialCheck]
    public class AgreementProduct : BaseObject {
        public AgreementProduct(UnitOfWork session) : base(session) { }
        private string fDescription;
        private decimal fTotalRevenue;
        private int fID;
        private bool fIsObsolete;
        private string fTitle;
        private DateTime? fObsoleteOn;
        private decimal fRepGrossProfit;
        private decimal fInstallmentAmount;
        private int fInstallmentInterval;
        private int fInstallmentCount;

        [SizeAttribute(255)]
        public string Description {
            get {
                return fDescription;
            }
            set {
                // Takes its property name from Fields instead of a literal, as do the other
                // setters in this class except TotalRevenue.
                SetPropertyValue(Fields.Description, ref fDescription, value);
            }
        }

        /// <summary>
        /// The value lives in column GrossMargin despite the property name. UpfrontPayment reads
        /// and writes this same value.
        /// </summary>
        [PersistentAttribute("GrossMargin")]
        public decimal TotalRevenue {
            get {
                return fTotalRevenue;
            }
            set {
                SetPropertyValue<decimal>("TotalRevenue", ref fTotalRevenue, value);
            }
        }

        /// <summary>
        /// PersistentAlias makes criteria on UpfrontPayment evaluate TotalRevenue, and both
        /// accessors forward to it, so this property has no storage of its own. Assigning 10 here
        /// leaves TotalRevenue at 10.
        /// </summary>
        [Obsolete("Use TotalRevenue instead")]
        [PersistentAlias("TotalRevenue")]
        public decimal UpfrontPayment {
            get {
                return TotalRevenue;
            }
            set {
                TotalRevenue = value;
            }
        }

        [KeyAttribute(true)]
        public int ID {
            get {
                return fID;
            }
            set {
                SetPropertyValue(Fields.ID, ref fID, value);
            }
        }

        /// <summary>
        /// Stored in column isObsolete. CallPlanProduct names this property as its active-flag
        /// field.
        /// </summary>
        [PersistentAttribute("isObsolete")]
        public bool IsObsolete {
            get {
                return fIsObsolete;
            }
            set {
                SetPropertyValue(Fields.IsObsolete, ref fIsObsolete, value);
                // Runs after the store, so the check sees the new value. Clearing the flag leaves
                // ObsoleteOn unchanged, and no stamp is made while IsReady() is false. Because the
                // test is on the current value rather than on a change, assigning true again to an
                // already obsolete product moves ObsoleteOn to the new local time.
                if (IsReady() && IsObsolete) ObsoleteOn = DateTime.Now;
            }
        }

        [SizeAttribute(50), PersistentAttribute("Name")]
        public string Title {
            get {
                return fTitle;
            }
            set {
                SetPropertyValue(Fields.Title, ref fTitle, value);
            }
        }

        /// <summary>
        /// Nullable; it stays null until the product is first marked obsolete while ready, unless
        /// it is set directly.
        /// </summary>
        public DateTime? ObsoleteOn {
            get {
                return fObsoleteOn;
            }
            set {
                SetPropertyValue(Fields.ObsoleteOn, ref fObsoleteOn, value);
            }
        }

        /// <summary>
        /// Alias of RepGrossProfit kept for older callers and hidden from browsable property lists.
        /// It stores nothing itself.
        /// </summary>
        [Obsolete("Use RepGrossProfit instead")]
        [PersistentAlias("RepGrossProfit")]
        [System.ComponentModel.Browsable(false)]
        public decimal SalePersonGrossProfit {
            get {
                return RepGrossProfit;
            }
            set {
                RepGrossProfit = value;
            }
        }

        /// <summary>
        /// Stored in column RepGP and also reached through SalePersonGrossProfit.
        /// </summary>
        [PersistentAttribute("RepGP")]
        public decimal RepGrossProfit {
            get {
                return fRepGrossProfit;
            }
            set {
                SetPropertyValue(Fields.RepGrossProfit, ref fRepGrossProfit, value);
            }
        }

        /// <summary>
        /// The three installment properties map to the Trailings, TrailingsFrequency and
        /// TrailingsPeriod columns respectively.
        /// </summary>
        [PersistentAttribute("Trailings")]
        public decimal InstallmentAmount {
            get {
                return fInstallmentAmount;
            }
            set {
                SetPropertyValue(Fields.InstallmentAmount, ref fInstallmentAmount, value);
            }
        }

        [PersistentAttribute("TrailingsFrequency")]
        public int InstallmentInterval {
            get {
                return fInstallmentInterval;
            }
            set {
                SetPropertyValue(Fields.InstallmentInterval, ref fInstallmentInterval, value);
            }
        }

        [PersistentAttribute("TrailingsPeriod")]
        public int InstallmentCount {
            get {
                return fInstallmentCount;
            }
            set {
                SetPropertyValue(Fields.InstallmentCount, ref fInstallmentCount, value);
            }
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        public override string ToString() {
            // Returns null if Title is unset.
            return Title;
        }

        public override AttachmentType GetAttachmentType() {
            return AttachmentType.NotSupported;
        }

        #region Fields
        private static FieldsClass _fields;
        /// <summary>
        /// Created once on first access and shared by the setters above.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
        /// <summary>
        /// The constants name each property as a string. The getters wrap them in new
        /// OperandProperty objects nested through GetNestedName, including the alias names
        /// UpfrontPayment and SalePersonGrossProfit, which resolve through their PersistentAlias in
        /// criteria.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass {
            public const string DescriptionFieldName = "Description";

            public const string UpfrontPaymentFieldName = "UpfrontPayment";

            public const string TotalRevenueFieldName = "TotalRevenue";

            public const string RepGrossProfitFieldName = "RepGrossProfit";

            public const string IDFieldName = "ID";

            public const string IsObsoleteFieldName = "IsObsolete";

            public const string TitleFieldName = "Title";

            public const string ObsoleteOnFieldName = "ObsoleteOn";

            public const string SalePersonGrossProfitFieldName = "SalePersonGrossProfit";

            public const string InstallmentAmountFieldName = "InstallmentAmount";

            public const string InstallmentIntervalFieldName = "InstallmentInterval";

            public const string InstallmentCountFieldName = "InstallmentCount";

            public FieldsClass() {
            }

            public FieldsClass(string propertyName) : base(propertyName) {
            }

            public OperandProperty Description {
                get {
                    return new OperandProperty(GetNestedName(DescriptionFieldName));
                }
            }

            [Obsolete("Use TotalGrossProfit instead")]
            public OperandProperty UpfrontPayment {
                get {
                    return new OperandProperty(GetNestedName(UpfrontPaymentFieldName));
                }
            }

            public OperandProperty TotalRevenue {
                get {
                    return new OperandProperty(GetNestedName(TotalRevenueFieldName));
                }
            }

            public OperandProperty RepGrossProfit {
                get {
                    return new OperandProperty(GetNestedName(RepGrossProfitFieldName));
                }
            }

            public OperandProperty ID {
                get {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }

            public OperandProperty IsObsolete {
                get {
                    return new OperandProperty(GetNestedName(IsObsoleteFieldName));
                }
            }

            public OperandProperty Title {
                get {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }

            public OperandProperty ObsoleteOn {
                get {
                    return new OperandProperty(GetNestedName(ObsoleteOnFieldName));
                }
            }

            public OperandProperty SalePersonGrossProfit {
                get {
                    return new OperandProperty(GetNestedName(SalePersonGrossProfitFieldName));
                }
            }

            public OperandProperty InstallmentAmount {
                get {
                    return new OperandProperty(GetNestedName(InstallmentAmountFieldName));
                }
            }

            public OperandProperty InstallmentInterval {
                get {
                    return new OperandProperty(GetNestedName(InstallmentIntervalFieldName));
                }
            }

            public OperandProperty InstallmentCount {
                get {
                    return new OperandProperty(GetNestedName(InstallmentCountFieldName));
                }
            }
        }
        #endregion
    }
}
