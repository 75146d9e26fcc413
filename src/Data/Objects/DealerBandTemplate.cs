/*
 * Persists a named template of dealer band assignments in tblDealerBandTemplate, taking its ID
 * from BaseObjectWithID. The template owns its DealerBandAssignment rows through an aggregated
 * association. ToDealerBandTemplateInfo flattens the template into a DealerBandTemplateInfo that
 * holds each assignment's info, and each of those holds the band, category and pattern infos.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [DevExpress.Xpo.Persistent("tblDealerBandTemplate")]
    public class DealerBandTemplate : BaseObjectWithID
    {
        /// <summary>
        /// Criteria helpers for Assignments, Group and Title; each returns an OperandProperty built
        /// by GetNestedName.
        /// </summary>
        public new class FieldsClass : BaseObjectWithID.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public const string AssignmentsFieldName = nameof(DealerBandTemplate.Assignments);
            public DevExpress.Data.Filtering.OperandProperty Assignments
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(AssignmentsFieldName));
                }
            }

            public const string GroupFieldName = nameof(DealerBandTemplate.Group);
            public DevExpress.Data.Filtering.OperandProperty Group {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(GroupFieldName));
                }
            }

            public const string TitleFieldName = nameof(DealerBandTemplate.Title);
            public DevExpress.Data.Filtering.OperandProperty Title {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName));
                }
            }
        }

        /// <summary>
        /// Cache for ToDealerBandTemplateInfo; null until its first call.
        /// </summary>
        DealerBandTemplateInfo fDealerBandTemplateInfo;
        DealerBandCategoryGroupEnum fGroup;
        string fTitle;

        static FieldsClass fFields;

        public DealerBandTemplate(DevExpress.Xpo.UnitOfWork session) : base(session)
        {

        }

        /// <summary>
        /// On the first call, copies ID, Title and Group, then adds each assignment's info keyed by
        /// assignment ID. When IDs repeat, such as several unsaved assignments still at 0, the
        /// first one is kept. Later calls return this object unchanged, even after assignments are
        /// added.
        /// </summary>
        internal DealerBandTemplateInfo ToDealerBandTemplateInfo()
        {
            if (fDealerBandTemplateInfo == null)
            {
                fDealerBandTemplateInfo = new DealerBandTemplateInfo
                {
                    ID = ID,
                    Title = Title,
                    Group = Group,
                };
                foreach (var assignment in Assignments)
                {
                    if (!fDealerBandTemplateInfo.Assignments.ContainsKey(assignment.ID))
                    {
                        fDealerBandTemplateInfo.Assignments.Add(assignment.ID, assignment.ToDealerBandAssignmentInfo());
                    }
                }

            }
            return fDealerBandTemplateInfo;
        }
        /// <summary>
        /// Aggregated, so assignments are deleted together with the template; each assignment's
        /// Template reference is the other end.
        /// </summary>
        [DevExpress.Xpo.Association("DealerBandTemplate-Assignments"), DevExpress.Xpo.Aggregated]
        public DevExpress.Xpo.XPCollection<DealerBandAssignment> Assignments { get { return GetCollection<DealerBandAssignment>(nameof(Assignments)); } }

        /// <summary>
        /// Uses the same enum type as DealerBandCategory.Group.
        /// </summary>
        [LookupColumn("Group", Order = 2)]

        public DealerBandCategoryGroupEnum Group
        {
            get { return fGroup; }
            set { SetPropertyValue(nameof(Group), ref fGroup, value); }
        }
        [DevExpress.Xpo.Size(200), LookupDisplay, LookupColumn("Title", Order = 1, SortMode = DevExpress.Data.ColumnSortOrder.Ascending)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue(nameof(Title), ref fTitle, value); }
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
