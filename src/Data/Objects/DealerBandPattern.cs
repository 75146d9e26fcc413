/*
 * Persists one matching pattern of a dealer band in tblDealerBandPattern: a commission rate group,
 * five text data values, a group text and an optional sale category id. The class implements
 * IVendorServiceProductInfo. DealerBand.GetProductMatchScore passes each of its patterns as the
 * first argument to DataExtensions.GetProductMatchScore, together with the product being scored.
 * Patterns belong to their band through the aggregated DealerBand.Patterns collection.
 * ToDealerBandPatternInfo copies every value except the band into an info object that it builds
 * once and reuses.
 */
using DevExpress.Xpo;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    [DevExpress.Xpo.Persistent("tblDealerBandPattern")]
    public class DealerBandPattern : BaseObject, IVendorServiceProductInfo
    {
        #region Fields
        /// <summary>
        /// Criteria helpers. Band returns DealerBand's FieldsClass, so a path such as
        /// DealerBandPattern.Fields.Band.Code can be built. Every other member returns an
        /// OperandProperty.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public const string IDFieldName = nameof(DealerBandPattern.ID);
            public DevExpress.Data.Filtering.OperandProperty ID
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));
                }
            }

            public const string BandFieldName = nameof(DealerBandPattern.Band);
            public Objects.DealerBand.FieldsClass Band {
                get {
                    return new Objects.DealerBand.FieldsClass(GetNestedName(BandFieldName));
                }
            }

            public const string CommissionRateGroupFieldName = nameof(DealerBandPattern.CommissionRateGroup);
            public DevExpress.Data.Filtering.OperandProperty CommissionRateGroup
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(CommissionRateGroupFieldName));
                }
            }

            public const string Data1FieldName = nameof(DealerBandPattern.Data1);
            public DevExpress.Data.Filtering.OperandProperty Data1
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(Data1FieldName));
                }
            }

            public const string Data2FieldName = nameof(DealerBandPattern.Data2);
            public DevExpress.Data.Filtering.OperandProperty Data2
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(Data2FieldName));
                }
            }

            public const string Data3FieldName = nameof(DealerBandPattern.Data3);
            public DevExpress.Data.Filtering.OperandProperty Data3
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(Data3FieldName));
                }
            }

            public const string Data4FieldName = nameof(DealerBandPattern.Data4);
            public DevExpress.Data.Filtering.OperandProperty Data4
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(Data4FieldName));
                }
            }

            public const string Data5FieldName = nameof(DealerBandPattern.Data5);
            public DevExpress.Data.Filtering.OperandProperty Data5
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(Data5FieldName));
                }
            }

            public const string SaleCategoryIdFieldName = nameof(DealerBandPattern.SaleCategoryId);
            public DevExpress.Data.Filtering.OperandProperty SaleCategoryId
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(SaleCategoryIdFieldName));
                }
            }

            /// <summary>
            /// nameof(Group) resolves to this helper property's own name, which is the same text as
            /// DealerBandPattern.Group.
            /// </summary>
            public const string GroupFieldName = nameof(Group);
            public DevExpress.Data.Filtering.OperandProperty Group
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(GroupFieldName));
                }
            }
        }

        /// <summary>
        /// Cache for ToDealerBandPatternInfo; null until its first call.
        /// </summary>
        DealerBandPatternInfo fDealerBandPatternInfo;
        /// <summary>
        /// Copies every stored value except Band on the first call. DealerBand.ToDealerBandInfo
        /// adds the result under this pattern's ID. Later calls return the same object without
        /// reading the properties again.
        /// </summary>
        internal DealerBandPatternInfo ToDealerBandPatternInfo()
        {
            if (fDealerBandPatternInfo == null)
            {
                fDealerBandPatternInfo = new DealerBandPatternInfo
                {
                    ID = ID,
                    CommissionRateGroup = CommissionRateGroup,
                    Data1 = Data1,
                    Data2 = Data2,
                    Data3 = Data3,
                    Data4 = Data4,
                    Data5 = Data5,
                    Group = Group,
                    SaleCategoryId = SaleCategoryId,

                };
            }
            return fDealerBandPatternInfo;
        }
        /// <summary>
        /// Nullable, so a pattern can leave the sale category unset; the value, null included, is
        /// copied unchanged into the info object.
        /// </summary>
        int? fSaleCategoryId;
        int fID;

        DealerBand fBand;
        string fCommissionRateGroup;
        string fData1;
        string fData2;
        string fData3;
        string fData4;
        string fData5;

        string fGroup;

        static FieldsClass fFields;
        #endregion
        public DealerBandPattern(DevExpress.Xpo.UnitOfWork Session) : base(Session)
        {

        }


        [DevExpress.Xpo.Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }
        public int? SaleCategoryId
        {
            get { return fSaleCategoryId; }
            set { SetPropertyValue(nameof(SaleCategoryId), ref fSaleCategoryId, value); }
        }

        /// <summary>
        /// Owner reference for DealerBand.Patterns. Because that side is aggregated, deleting the
        /// band deletes this pattern as well.
        /// </summary>
        [DevExpress.Xpo.Association("tblDealerBandPatterns")]
        public DealerBand Band
        {
            get { return fBand; }
            set { SetPropertyValue(nameof(Band), ref fBand, value); }
        }
        /// <summary>
        /// Stored with a 50-character column size, half the size of the data fields.
        /// </summary>
        [DevExpress.Xpo.Size(50)]
        public string CommissionRateGroup
        {
            get { return fCommissionRateGroup; }
            set { SetPropertyValue(nameof(CommissionRateGroup), ref fCommissionRateGroup, value); }
        }

        /// <summary>
        /// Data1 to Data5 each store up to 100 characters and are copied unchanged into the info
        /// object.
        /// </summary>
        [DevExpress.Xpo.Size(100)]
        public string Data1
        {
            get { return fData1; }
            set { SetPropertyValue(nameof(Data1), ref fData1, value); }
        }

        [DevExpress.Xpo.Size(100)]
        public string Data2
        {
            get { return fData2; }
            set { SetPropertyValue(nameof(Data2), ref fData2, value); }
        }

        [DevExpress.Xpo.Size(100)]
        public string Data3
        {
            get { return fData3; }
            set { SetPropertyValue(nameof(Data3), ref fData3, value); }
        }

        [DevExpress.Xpo.Size(100)]
        public string Data4
        {
            get { return fData4; }
            set { SetPropertyValue(nameof(Data4), ref fData4, value); }
        }

        [DevExpress.Xpo.Size(100)]
        public string Data5
        {
            get { return fData5; }
            set { SetPropertyValue(nameof(Data5), ref fData5, value); }
        }

        /// <summary>
        /// Plain text, unlike the enum-typed Group on DealerBandCategory and DealerBandTemplate.
        /// </summary>
        [DevExpress.Xpo.Size(100)]
        public string Group {
            get {
                return fGroup;
            }
            set {
                SetPropertyValue(nameof(Group), ref fGroup, value);
            }
        }

        public static FieldsClass Fields
        {
            get {
                if (fFields is null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
    }
}
