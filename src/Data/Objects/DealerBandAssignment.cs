/*
 * Persists one assignment of a multiplier to a dealer band in tblDealerBandAssignment, owned by a
 * DealerBandTemplate through that template's aggregated Assignments collection. The category is
 * not stored; it is read from the band's Category. Match scoring delegates to the band, and
 * ToDealerBandAssignmentInfo copies the assignment, with its band's info, into an object that it
 * builds once and then reuses.
 */
using DevExpress.Xpo;
using System.Linq;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [DevExpress.Xpo.Persistent("tblDealerBandAssignment")]
    public class DealerBandAssignment : BaseObject
    {

        #region Fields
        /// <summary>
        /// Criteria helpers. Template, Band and BandCategory return the related class's
        /// FieldsClass, so paths can be chained, for example DealerBandAssignment.Fields.Band.Code.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public const string TemplateFieldName = nameof(DealerBandAssignment.Template);
            public Objects.DealerBandTemplate.FieldsClass Template {
                get {
                    return new Objects.DealerBandTemplate.FieldsClass(GetNestedName(TemplateFieldName));
                }
            }
            public const string IDFieldName = nameof(DealerBandAssignment.ID);
            public DevExpress.Data.Filtering.OperandProperty ID
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));
                }
            }

            public const string BandFieldName = nameof(DealerBandAssignment.Band);
            public Objects.DealerBand.FieldsClass Band {
                get {
                    return new Objects.DealerBand.FieldsClass(GetNestedName(BandFieldName));
                }
            }

            public const string BandCategoryFieldName = nameof(DealerBandAssignment.BandCategory);
            public Objects.DealerBandCategory.FieldsClass BandCategory {
                get {
                    return new Objects.DealerBandCategory.FieldsClass(GetNestedName(BandCategoryFieldName));
                }
            }


            public const string MultiplierFieldName = nameof(DealerBandAssignment.Multiplier);
            public DevExpress.Data.Filtering.OperandProperty Multiplier
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(MultiplierFieldName));
                }
            }

            public const string CommentFieldName = nameof(DealerBandAssignment.Comment);
            public DevExpress.Data.Filtering.OperandProperty Comment
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(CommentFieldName));
                }
            }

            public const string InternalCommentFieldName = nameof(DealerBandAssignment.InternalComment);
            public DevExpress.Data.Filtering.OperandProperty InternalComment
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(InternalCommentFieldName));
                }
            }
        }

        DealerBandTemplate fTemplate;

        decimal fMultiplier;
        DealerBandCategory fBandCategory;

        static FieldsClass fFields;

        DealerBand fBand;
        string fComment;
        int fID;
        string fInternalComment;

        /// <summary>
        /// Cache for ToDealerBandAssignmentInfo; null until its first call.
        /// </summary>
        DealerBandAssignmentInfo fDealerBandAssignmentInfo;
        #endregion
        /// <summary>
        /// Builds the info on the first call only. It copies ID, Comment (as Comments), Multiplier
        /// and the band's own cached info; InternalComment and Template are not copied. Later calls
        /// return the same object.
        /// </summary>
        internal DealerBandAssignmentInfo ToDealerBandAssignmentInfo()
        {
            if (fDealerBandAssignmentInfo == null)
            {
                fDealerBandAssignmentInfo = new DealerBandAssignmentInfo
                {
                    ID = ID,
                    Band = Band?.ToDealerBandInfo(),
                    Comments = Comment,
                    Multiplier = Multiplier,
                };
            }
            return fDealerBandAssignmentInfo;
        }

        public DealerBandAssignment(DevExpress.Xpo.UnitOfWork Session) : base(Session)
        {

        }

        /// <summary>
        /// Other end of the template's aggregated Assignments collection; XPO keeps that collection
        /// in step with this reference.
        /// </summary>
        [DevExpress.Xpo.Association("DealerBandTemplate-Assignments")]
        public DealerBandTemplate Template
        {
            get {
                return fTemplate;
            }
            set {
                SetPropertyValue(nameof(Template), ref fTemplate, value);
            }
        }

        /// <summary>
        /// When a band is set, returns the band's score plus one. A band whose best pattern scores
        /// 4 gives 5, and a band with no patterns gives -1 + 1 = 0, which still ranks above the -1
        /// returned when no band is set.
        /// </summary>
        public int GetProductMatchScore(IVendorServiceProductInfo info)
        {
            if (Band != null)
            {
                return Band.GetProductMatchScore(info) + 1;
            }
            if (BandCategory != null && BandCategory.Bands.Count > 0)
            {
                return BandCategory.Bands.Max(b => b.GetProductMatchScore(info));
            }
            return -1;
        }
        [DevExpress.Xpo.Key(true)]
        public int ID { get { return fID; } set { SetPropertyValue(nameof(ID), ref fID, value); } }

        /// <summary>
        /// Other side of DealerBand.DealerAssignments. IsReady runs only when SetPropertyValue
        /// reports a real change. The BandCategory notice is raised on every set, so bound views
        /// re-read the derived category.
        /// </summary>
        [DevExpress.Xpo.Association("tblDealerBandAssignmentBand")]
        public DealerBand Band {
            get {
                return fBand;
            }
            set {
                if (SetPropertyValue(nameof(Band), ref fBand, value)) {
                    IsReady();
                }

                OnChanged(nameof(BandCategory));
            }
        }

        /// <summary>
        /// Not stored. Criteria on BandCategory are evaluated as Band.Category, and the getter
        /// returns null when no band is set.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias("Band.Category")]
        public DealerBandCategory BandCategory
        {
            get {
                return Band?.Category;
            }
        }


        /// <summary>
        /// As with Band, IsReady is called only when the value actually changes.
        /// </summary>
        [Format("n2")]
        public decimal Multiplier
        {
            get { return fMultiplier; }
            set {
                if (SetPropertyValue(nameof(Multiplier), ref fMultiplier, value)) {
                    IsReady();
                }
            }
        }
        /// <summary>
        /// Size(-1) stores the text at unlimited length.
        /// </summary>
        [DevExpress.Xpo.Size(-1)]
        public string Comment
        {
            get { return fComment; }
            set { SetPropertyValue(nameof(Comment), ref fComment, value); }
        }

        [DevExpress.Xpo.Size(-1), SecureField("NoteViewInternal", "", true)]
        public string InternalComment {
            get { return fInternalComment; }
            set { SetPropertyValue(nameof(InternalComment), ref fInternalComment, value); }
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
