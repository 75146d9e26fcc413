/*
 * Wraps an XPO association collection so the owning object and the association member it was built
 * for can still be read after construction. The constructor hands both to the XPCollection base
 * and also stores them locally. AssociationCriteria uses the two stored values to rebuild the
 * association's filter through AssociatedCollectionCriteriaHelper, and Load adds nothing to the
 * base behaviour.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using Expand.Data.Objects;

namespace Expand.Data
{
    public class ExpandAssociationCollection : XPCollection, IExpandAssociationCollection
    {
        private BaseObject fRelatedObject;
        private XPMemberInfo fRelatedProperty;
        public BaseObject RelatedObject
        {
            get
            {
                return this.fRelatedObject;
            }
        }

        public DevExpress.Data.Filtering.CriteriaOperator AssociationCriteria
        {
            get
            {
                // Resolved again on every read, so the result follows the current RelatedObject
                // and RelatedProperty rather than a cached value.
                return AssociatedCollectionCriteriaHelper.ResolveDataForCollection(this.RelatedObject, this.RelatedProperty).Criteria;
            }
        }

        public XPMemberInfo RelatedProperty
        {
            get
            {
                return this.fRelatedProperty;
            }
        }

        /// <summary>
        /// This component provides a load method to be sensible and use similar approach to the generic one
        /// </summary>
        public ExpandAssociationCollection(UnitOfWork session, BaseObject RelatedObject, XPMemberInfo Prop) : base(session, RelatedObject, Prop)
        {
            this.fRelatedObject = RelatedObject;
            this.fRelatedProperty = Prop;
        }

        public override void Load()
        {
            base.Load();
        }
    }
}
