/*
 * Generic counterpart of the non-generic association collection, deriving from XPCollection<T>. It
 * stores the owner object and association member given to the base constructor and exposes them
 * through RelatedObject and RelatedProperty. AssociationCriteria rebuilds the association's
 * criteria from those two values on every read, and Load only calls the base implementation.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using Expand.Data.Objects;

namespace Expand.Data
{
    public class ExpandAssociationCollection<T> : XPCollection<T>, IExpandAssociationCollection
    {
        private BaseObject fRelatedObject;
        private XPMemberInfo fRelatedProperty;
        public DevExpress.Data.Filtering.CriteriaOperator AssociationCriteria
        {
            get
            {
                return AssociatedCollectionCriteriaHelper.ResolveDataForCollection(this.RelatedObject, this.RelatedProperty).Criteria;
            }
        }

        /// <summary>
        /// Get hold of the expand related object
        /// </summary>
        public BaseObject RelatedObject
        {
            get
            {
                return this.fRelatedObject;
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
        /// The stored copies, not anything held by XPCollection&lt;T&gt;, are what
        /// AssociationCriteria reads, so they must be the same arguments the base receives.
        /// </summary>
        public ExpandAssociationCollection(UnitOfWork Session, BaseObject RelatedObject, XPMemberInfo Prop) : base(Session, RelatedObject, Prop)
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
