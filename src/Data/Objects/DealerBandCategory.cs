/*
 * Persists a band category in tblDealerBandCategory, which groups DealerBand rows through the
 * DealerBandCategoryBands association and carries a group value, an inactive flag and a group
 * display flag. ToDealerBandCategoryInfo copies ID, Title and Group into an info object that it
 * builds once and reuses; DealerBand.ToDealerBandInfo embeds that object. The allowed multipliers
 * work as on DealerBand: a single semicolon-separated text column, parsed into a BindingList on
 * first read and rewritten in full whenever the list changes.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using Expand;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [DevExpress.Xpo.Persistent("tblDealerBandCategory")]
    [ActiveFlagField(nameof(Inactive))]
    public class DealerBandCategory : BaseObject
    {
        /// <summary>
        /// Criteria helpers. Every member here, Bands included, returns a plain OperandProperty
        /// built by GetNestedName, so paths cannot be chained further from a category.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            /// <summary>
            /// Names the private storage field behind the MultipliersAllowableData alias, so
            /// criteria can reach the raw column.
            /// </summary>
            public const string fMultipliersAllowableDataFieldName = nameof(DealerBandCategory.fMultipliersAllowableData);
            public DevExpress.Data.Filtering.OperandProperty fMultipliersAllowableData
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(fMultipliersAllowableDataFieldName));
                }
            }

            public const string InactiveFieldName = nameof(DealerBandCategory.Inactive);
            public DevExpress.Data.Filtering.OperandProperty Inactive
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(InactiveFieldName));
                }
            }

            public const string IsGroupDisplayMultiplierFieldName = nameof(DealerBandCategory.IsGroupDisplayMultiplier);
            public DevExpress.Data.Filtering.OperandProperty IsGroupDisplayMultiplier
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsGroupDisplayMultiplierFieldName));
                }
            }

            public const string IDFieldName = nameof(DealerBandCategory.ID);
            public DevExpress.Data.Filtering.OperandProperty ID
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));
                }
            }

            public const string BandsFieldName = nameof(DealerBandCategory.Bands);
            public DevExpress.Data.Filtering.OperandProperty Bands
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(BandsFieldName));
                }
            }

            public const string TitleFieldName = nameof(DealerBandCategory.Title);
            public DevExpress.Data.Filtering.OperandProperty Title {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName));
                }
            }

            public const string GroupFieldName = nameof(DealerBandCategory.Group);
            public DevExpress.Data.Filtering.OperandProperty Group {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(GroupFieldName));
                }
            }

            public const string MultipliersAllowableDataFieldName = nameof(DealerBandCategory.MultipliersAllowableData);
            public DevExpress.Data.Filtering.OperandProperty MultipliersAllowableData {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(MultipliersAllowableDataFieldName));
                }
            }

            public const string MultipliersAllowableFieldName = nameof(DealerBandCategory.MultipliersAllowable);
            public DevExpress.Data.Filtering.OperandProperty MultipliersAllowable {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(MultipliersAllowableFieldName));
                }
            }
        }

        bool fIsGroupDisplayMultiplier;

        bool fInactive;

        /// <summary>
        /// The column name is given explicitly, so renaming the field leaves the stored column
        /// unchanged. The alias uses nameof, so it follows the field.
        /// </summary>
        [DevExpress.Xpo.Persistent("MultipliersAllowableData")]
        string fMultipliersAllowableData;
        DealerBandCategoryGroupEnum fGroup;

        static FieldsClass fFields;

        int fID;
        string fTitle;

        /// <summary>
        /// Cache for ToDealerBandCategoryInfo. Every band that embeds this category's info gets the
        /// same instance, because later calls return it unchanged.
        /// </summary>
        DealerBandCategoryInfo fDealerBandCategoryInfo;

        /// <summary>
        /// Copies ID, Title and Group on the first call only. Bands, Inactive,
        /// IsGroupDisplayMultiplier and the multipliers are not included, and later edits do not
        /// reach the cached object.
        /// </summary>
        internal DealerBandCategoryInfo ToDealerBandCategoryInfo()
        {
            if (fDealerBandCategoryInfo == null)
            {
                fDealerBandCategoryInfo = new DealerBandCategoryInfo
                {
                    ID = ID,
                    Title = Title,
                    Group = Group,
                };
            }
            return fDealerBandCategoryInfo;
        }
        public DealerBandCategory(DevExpress.Xpo.UnitOfWork Session) : base(Session)
        {

        }

        public bool Inactive
        {
            get { return fInactive; }
            set { SetPropertyValue(nameof(Inactive), ref fInactive, value); }
        }

        public bool IsGroupDisplayMultiplier
        {
            get { return fIsGroupDisplayMultiplier; }
            set { SetPropertyValue(nameof(IsGroupDisplayMultiplier), ref fIsGroupDisplayMultiplier, value); }
        }
        [DevExpress.Xpo.Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }


        /// <summary>
        /// Filled from DealerBand.Category. DealerBandAssignment reads a band's category through
        /// this association.
        /// </summary>
        [DevExpress.Xpo.Association("DealerBandCategoryBands")]
        public DevExpress.Xpo.XPCollection<DealerBand> Bands
        {
            get { return GetCollection<DealerBand>(nameof(Bands)); }
        }
        /// <summary>
        /// Limited to 50 characters, compared with the 200 allowed for band and template titles.
        /// </summary>
        [DevExpress.Xpo.Size(50), LookupColumn("Category", DevExpress.Data.ColumnSortOrder.Ascending), LookupDisplay]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue(nameof(Title), ref fTitle, value); }
        }

        public DealerBandCategoryGroupEnum Group
        {
            get { return fGroup; }
            set { SetPropertyValue(nameof(Group), ref fGroup, value); }
        }
        /// <summary>
        /// Read-only; within this class only the MultipliersAllowable change handler writes the
        /// underlying field.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias(nameof(fMultipliersAllowableData))]
        public string MultipliersAllowableData
        {
            get
            {
                return fMultipliersAllowableData;
            }


        }

        /// <summary>
        /// Same parsing and write-back rules as DealerBand.MultipliersAllowable: values are split
        /// on ';', non-numeric pieces are dropped, and the stored text is rewritten with at least two
        /// decimals on every change.
        /// </summary>
        BindingList<string> fMultipliersAllowable;
        /// <summary>
        /// Built once per object. For example, stored "0.9; 1.25" loads as ["0.9", "1.25"]. Adding
        /// "1" in a culture that uses '.' as the decimal point writes back "0.90; 1.25; 1.00".
        /// </summary>
        public BindingList<string> MultipliersAllowable
        {
            get
            {
                if (fMultipliersAllowable == null)
                {
                    fMultipliersAllowable = new BindingList<string>();
                    if (!string.IsNullOrEmpty(MultipliersAllowableData))
                    {
                        foreach (string mult in MultipliersAllowableData.Split(new char[] { ';' }))
                        {
                            var theMult = mult.Trim();
                            if (!string.IsNullOrEmpty(theMult))
                            {
                                decimal multm;
                                if (decimal.TryParse(theMult, out multm))
                                {
                                    fMultipliersAllowable.Add(theMult);
                                }
                            }
                        }
                    }
                    // Rebuilds the text from all current items on every list change. Items that no
                    // longer parse are left out of the text but stay in the list until the object
                    // is reloaded.
                    fMultipliersAllowable.ListChanged += (o, e) =>
                    {
                        string allowableString = "";
                        foreach (var item in fMultipliersAllowable)
                        {
                            decimal output;
                            if (decimal.TryParse(item, out output))
                            {
                                // Each value gets at least two decimals, with no rounding, in the
                                // current culture, so a comma decimal culture writes "0,90", which
                                // can fail to parse under another culture.
                                allowableString += string.Format("{0:#,0.00##########################}; ", output);
                            }
                        }
                        // Strips the trailing "; " left by the loop. A list that is empty, or has
                        // no item that parses, stores an empty string.
                        allowableString = allowableString.TrimEnd("; ".ToCharArray());
                        // SetPropertyValue marks the object as modified, so the rewritten text is
                        // saved with the unit of work.
                        SetPropertyValue(nameof(MultipliersAllowableData), ref fMultipliersAllowableData, allowableString);


                    };
                }
                return fMultipliersAllowable;
            }
        }

        public static FieldsClass Fields
        {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
    }
}
