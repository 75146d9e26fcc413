/*
 * Keeps a set of filtered child collections in step with one parent association collection, in
 * both directions. When the parent gains an object of the child type that fits a child
 * collection's criteria, that collection gains it too. A removal from the parent is applied to
 * every child collection. When a registered child collection gains or loses an object, the same
 * change is applied to the parent. Add wires each child collection in by narrowing its criteria to
 * the parent's association and subscribing the shared SyncCollection handler.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using Expand.Data.Objects;
using System.Runtime.CompilerServices;
using Expand.Extensions;

namespace Expand.Data
{
    public class ChildAssociationCollection<ParentType, ChildType> : List<XPCollection<ChildType>> where ParentType : BaseObject where ChildType : ParentType
    {
        /// <summary>
        /// This parent's CollectionChanged drives the child collections. It is subscribed once, in
        /// the constructor.
        /// </summary>
        private ExpandAssociationCollection<ParentType> fParentCollection;

        public ChildAssociationCollection(ExpandAssociationCollection<ParentType> ParentCollection)
        {
            fParentCollection = ParentCollection;
            fParentCollection.CollectionChanged += SyncCollection;
        }

        private void SyncCollection(object sender, XPCollectionChangedEventArgs e)
        {
            if (sender == fParentCollection)
            {
                foreach (XPCollection<ChildType> Collection in this)
                {
                    if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd || e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                    {
                        // Objects not of the child type are ignored, so a parent may hold mixed
                        // types. A removed object no longer fits (its reference to the parent is
                        // already cleared), so a removal reaches every child collection.
                        if (e.ChangedObject is ChildType)
                        {
                            if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove || ((ChildType)e.ChangedObject).Fit(Collection.Criteria))
                            {
                                if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd)
                                {
                                    Collection.Add((ChildType)e.ChangedObject);
                                }
                                else if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                                {
                                    Collection.Remove((ChildType)e.ChangedObject);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Any sender other than the parent is cast to a child collection. Only collections
                // registered through Add are propagated, and change kinds other than AfterAdd and
                // AfterRemove are ignored.
                if (this.Contains((XPCollection<ChildType>)sender))
                {
                    if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd)
                    {
                        fParentCollection.Add((ParentType)(ChildType)e.ChangedObject);
                    }
                    else if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                    {
                        fParentCollection.Remove((ParentType)(ChildType)e.ChangedObject);
                    }
                }
            }
        }

        public new void Add(XPCollection<ChildType> Collection)
        {
            if (!this.Contains(Collection))
            {
                // Narrows the child collection to the parent's association by AND-ing in the
                // parent's association criteria, so its contents stay a subset of the parent's. A
                // collection already in the list is skipped, so its criteria are never combined
                // twice.
                Collection.Criteria = Collection.Criteria.AddWith(fParentCollection.AssociationCriteria, DevExpress.Data.Filtering.GroupOperatorType.And);
                base.Add(Collection);
                Collection.LoadingEnabled = true;
                Collection.CollectionChanged += SyncCollection;
            }
        }
    }
}
