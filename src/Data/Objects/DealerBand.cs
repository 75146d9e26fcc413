/*
 * Persists a dealer band in tblDealerBand through XPO and links it to one category, to the dealer
 * assignments that point at it, and to a set of patterns that it owns. Product matching asks each
 * pattern for a score and keeps the highest, or returns -1 when there are no patterns.
 * ToDealerBandInfo copies the band, its category info and its pattern infos into one
 * DealerBandInfo, which it builds on the first call and then reuses. The allowed multipliers are
 * stored in one semicolon-separated text column. MultipliersAllowable parses that column into an
 * editable list on first read and writes the whole list back to it whenever the list changes.
 */
using DevExpress.Xpo;
using System;
using System.Linq;
using System.ComponentModel;
using Expand;
using Expand.Extensions;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [DevExpress.Xpo.Persistent("tblDealerBand")]
    [System.ComponentModel.DefaultProperty("DisplayName")]
    [ActiveFlagField(nameof(Inactive))]
    public class DealerBand : BaseObject
    {

        /// <summary>
        /// Criteria helpers. Each member returns an OperandProperty built from the member name by
        /// GetNestedName. Category instead returns the category's own FieldsClass, so a path such
        /// as DealerBand.Fields.Category.Title can be chained rather than typed as a string.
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
            /// Names the private storage field that the PersistentAlias on MultipliersAllowableData
            /// points at, so criteria can address the raw column.
            /// </summary>
            public const string fMultipliersAllowableDataFieldName = nameof(DealerBand.fMultipliersAllowableData);
            public DevExpress.Data.Filtering.OperandProperty fMultipliersAllowableData
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(fMultipliersAllowableDataFieldName));
                }
            }

            public const string IDFieldName = nameof(ID);
            public DevExpress.Data.Filtering.OperandProperty ID
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));
                }
            }

            public const string CategoryFieldName = nameof(DealerBand.Category);
            /// <summary>
            /// Passes this property's nested name into the category's FieldsClass, so that class's
            /// members resolve to paths that go through Category.
            /// </summary>
            public Objects.DealerBandCategory.FieldsClass Category {
                get {
                    return new Objects.DealerBandCategory.FieldsClass(GetNestedName(CategoryFieldName));
                }
            }

            public const string CodeFieldName = nameof(DealerBand.Code);
            public DevExpress.Data.Filtering.OperandProperty Code
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(CodeFieldName));
                }
            }

            public const string InactiveFieldName = nameof(DealerBand.Inactive);
            public DevExpress.Data.Filtering.OperandProperty Inactive
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(InactiveFieldName));
                }
            }

            public const string DealerAssignmentsFieldName = nameof(DealerBand.DealerAssignments);

            public DevExpress.Data.Filtering.OperandProperty DealerAssignments
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DealerAssignmentsFieldName));
                }
            }

            public const string RatesFieldName = "Rates";
            [Obsolete]
            public DevExpress.Data.Filtering.OperandProperty Rates
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(RatesFieldName));
                }
            }

            public const string PatternsFieldName = nameof(DealerBand.Patterns);
            public DevExpress.Data.Filtering.OperandProperty Patterns
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(PatternsFieldName));
                }
            }



            public const string MultipliersAllowableDataFieldName = nameof(DealerBand.MultipliersAllowableData);
            public DevExpress.Data.Filtering.OperandProperty MultipliersAllowableData
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(MultipliersAllowableDataFieldName));
                }
            }

            public const string MultipliersAllowableFieldName = nameof(DealerBand.MultipliersAllowable);
            public DevExpress.Data.Filtering.OperandProperty MultipliersAllowable
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(MultipliersAllowableFieldName));
                }
            }

            public const string TitleFieldName = nameof(DealerBand.Title);
            public DevExpress.Data.Filtering.OperandProperty Title {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName));
                }
            }
        }

        /// <summary>
        /// This field is the only persisted storage for the multipliers. Its column name is fixed
        /// explicitly, it is read through the alias property, and within this class only the list's
        /// change handler writes it.
        /// </summary>
        [Persistent("MultipliersAllowableData")]
        string fMultipliersAllowableData;

        static FieldsClass _Fields;
        DealerBandCategory fCategory;
        string fCode;
        int fID;
        string fTitle;

        /// <summary>
        /// Cached conversion result. It stays null until ToDealerBandInfo first runs, and from then
        /// on the same instance is returned.
        /// </summary>
        DealerBandInfo fDealerBandInfo;
        /// <summary>
        /// On the first call, copies ID, Title, Code and the category's info, then adds each
        /// pattern's info under the pattern ID. Later calls return the cached object, so edits made
        /// to the band or its patterns after that first call are not copied into it.
        /// </summary>
        internal DealerBandInfo ToDealerBandInfo()
        {
            if (fDealerBandInfo == null)
            {
                fDealerBandInfo = new DealerBandInfo
                {
                    ID = ID,
                    Title = Title,
                    Category = Category?.ToDealerBandCategoryInfo(),
                    Code = Code,
                };
                // Patterns are keyed by ID, and the first pattern with a given ID is kept. For
                // example, two unsaved patterns that both still have ID 0 leave only the first one
                // in the dictionary.
                foreach (var pattern in Patterns)
                {
                    if (!fDealerBandInfo.Patterns.ContainsKey(pattern.ID))
                    {
                        fDealerBandInfo.Patterns.Add(pattern.ID, pattern.ToDealerBandPatternInfo());
                    }
                }

            }
            return fDealerBandInfo;
        }

        bool fInactive;

        public DealerBand(DevExpress.Xpo.UnitOfWork Session) : base(Session)
        {

        }



        /// <summary>
        /// The band's score is the best score that any of its patterns gets from
        /// DataExtensions.GetProductMatchScore; pattern scores 2, 5 and 0 give 5. The Count check
        /// returns -1 for a band with no patterns and keeps Max from throwing on an empty sequence.
        /// </summary>
        public int GetProductMatchScore(IVendorServiceProductInfo info)
        {
            if (Patterns.Count > 0)
            {
                return Patterns.Max(p => Extensions.DataExtensions.GetProductMatchScore(p, info));

            }
            return -1;
        }
        [DevExpress.Xpo.Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }

        /// <summary>
        /// One side of the DealerBandCategoryBands association; XPO keeps DealerBandCategory.Bands
        /// in step with this reference.
        /// </summary>
        [DevExpress.Xpo.Association("DealerBandCategoryBands")]
        public DealerBandCategory Category
        {
            get { return fCategory; }
            set { SetPropertyValue(nameof(Category), ref fCategory, value); }
        }

        [DevExpress.Xpo.Size(50), LookupColumn("Band", Width = 50, Order = 1), LookupDisplay]
        public string Code
        {
            get { return fCode; }
            set { SetPropertyValue(nameof(Code), ref fCode, value); }
        }

        public bool Inactive
        {
            get { return fInactive; }
            set { SetPropertyValue(nameof(Inactive), ref fInactive, value); }
        }


        [DevExpress.Xpo.Association("tblDealerBandAssignmentBand")]
        public DevExpress.Xpo.XPCollection<DealerBandAssignment> DealerAssignments
        {
            get { return GetCollection<DealerBandAssignment>(nameof(DealerAssignments)); }
        }

        /// <summary>
        /// Aggregated, so XPO deletes these patterns together with the band. They are the inputs to
        /// both GetProductMatchScore and ToDealerBandInfo.
        /// </summary>
        [DevExpress.Xpo.Association("tblDealerBandPatterns"), DevExpress.Xpo.Aggregated]
        public DevExpress.Xpo.XPCollection<DealerBandPattern> Patterns
        {
            get { return GetCollection<DealerBandPattern>(nameof(Patterns)); }
        }

        /// <summary>
        /// Read-only. XPO evaluates criteria on this name against the private field named in the
        /// alias.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias(nameof(fMultipliersAllowableData))]
        public string MultipliersAllowableData
        {
            get
            {
                return fMultipliersAllowableData;
            }


        }
        BindingList<string> fMultipliersAllowable;
        /// <summary>
        /// On first read, splits the stored text on ';' and trims each piece. It keeps only
        /// non-empty pieces that parse as decimals, and stores the trimmed text rather than a
        /// reformatted number: "1.5; abc;;2" gives ["1.5", "2"]. Later reads return the same list.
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
                    // The handler is attached only after the initial items are added, so loading
                    // does not trigger a write-back. Every later add, remove or replace rebuilds
                    // the whole string from the current items.
                    fMultipliersAllowable.ListChanged += (o, e) =>
                    {
                        string allowableString = "";
                        // Items that fail to parse are skipped here. They stay in the list but are
                        // left out of the stored text, so they are gone after the next load.
                        foreach (var item in fMultipliersAllowable)
                        {
                            decimal output;
                            if (decimal.TryParse(item, out output))
                            {
                                // Each value gets at least two decimals, with no rounding, in the
                                // current culture, so 1.1 becomes "1.10" and 1234 becomes
                                // "1,234.00"; group separators can then stop the value parsing
                                // back when it is next loaded.
                                allowableString += string.Format("{0:#,0.00##########################}; ", output);
                            }
                        }
                        // Removes the trailing separator, so "1.50; 2.00; " becomes "1.50; 2.00".
                        // An empty list stores an empty string.
                        allowableString = allowableString.TrimEnd("; ".ToCharArray());
                        // Writing through SetPropertyValue marks the object as changed, so the
                        // rewritten text is saved with the unit of work.
                        SetPropertyValue(nameof(MultipliersAllowableData), ref fMultipliersAllowableData, allowableString);


                    };
                }
                return fMultipliersAllowable;
            }
        }


        [DevExpress.Xpo.Size(200), LookupColumn("Band", DevExpress.Data.ColumnSortOrder.Ascending, Width = 250, Order = 2)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue(nameof(Title), ref fTitle, value); }
        }

        public static FieldsClass Fields
        {
            get {
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }

        /// <summary>
        /// Returns Title unchanged, which is null when no title is set.
        /// </summary>
        public override string ToString() {
            return Title;
        }
    }
}
