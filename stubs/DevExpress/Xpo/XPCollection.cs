// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// Collections of persistent objects: queries (criteria, sorting, filter) and association collections kept in step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public enum SortDirection
    {
        None,
        Ascending,
        Descending
    }

    /// <summary>
    /// Only AfterAdd and AfterRemove exist in this stub, and only AddInternal and RemoveInternal
    /// raise them. XPO's enumeration also has BeforeAdd and BeforeRemove kinds.
    /// </summary>
    public enum XPCollectionChangedType
    {
        AfterAdd,
        AfterRemove
    }

    public delegate void XPCollectionChangedEventHandler(object sender, XPCollectionChangedEventArgs e);

    public class XPCollectionChangedEventArgs : EventArgs
    {
        internal XPCollectionChangedEventArgs(XPCollectionChangedType collectionChangedType, object changedObject)
        {
            CollectionChangedType = collectionChangedType;
            ChangedObject = changedObject;
        }

        public XPCollectionChangedType CollectionChangedType { get; }

        public object ChangedObject { get; }
    }

    /// <summary>A sort key: an expression (usually a property) and a direction.</summary>
    public class SortProperty
    {
        public SortProperty(CriteriaOperator property, SortingDirection direction)
        {
            Property = property;
            Direction = direction;
        }

        public SortProperty(string propertyName, SortingDirection direction)
            : this(CriteriaOperator.Parse(propertyName), direction)
        {
        }

        public CriteriaOperator Property { get; }

        public SortingDirection Direction { get; }
    }

    /// <summary>The sort keys of a collection; a change re-sorts on the next read.</summary>
    public class SortingCollection : Collection<SortProperty>
    {
        internal event EventHandler Changed;

        public void AddRange(SortProperty[] sortProperties)
        {
            if (sortProperties == null)
            {
                return;
            }

            foreach (SortProperty sortProperty in sortProperties)
            {
                Items.Add(sortProperty);
            }

            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, SortProperty item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void SetItem(int index, SortProperty item)
        {
            base.SetItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal static List<PersistentBase> Sort(List<PersistentBase> objects, IList<SortProperty> sorting)
        {
            if (sorting == null || sorting.Count == 0)
            {
                return objects;
            }

            IComparer<object> comparer = Comparer<object>.Create(CriteriaEvaluator.Compare);
            IOrderedEnumerable<PersistentBase> ordered = null;
            foreach (SortProperty sort in sorting)
            {
                CriteriaOperator property = sort.Property;
                Func<PersistentBase, object> key = o => CriteriaEvaluator.Evaluate(property, o);
                bool descending = sort.Direction == SortingDirection.Descending;
                if (ordered == null)
                {
                    ordered = descending ? objects.OrderByDescending(key, comparer) : objects.OrderBy(key, comparer);
                }
                else
                {
                    ordered = descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer);
                }
            }

            return ordered.ToList();
        }
    }

    /// <summary>The shared base of XPCollection and XPCollection&lt;T&gt;: loads on first use.</summary>
    public abstract class XPBaseCollection : IEnumerable, IDisposable, ISessionProvider
    {
        /// <summary>
        /// This stub's base collection implements only IEnumerable, IDisposable and
        /// ISessionProvider. Casting it to IList or IBindingList fails here, although XPO's
        /// collection supports those interfaces.
        /// </summary>
        private readonly List<PersistentBase> items = new List<PersistentBase>();
        private readonly PersistentBase owner;
        private readonly XPMemberInfo member;
        private readonly CriteriaOperator associationCriteria;
        private readonly PersistentCriteriaEvaluationBehavior behavior;
        private List<PersistentBase> visible;
        private CriteriaOperator criteria;
        private CriteriaOperator filter;
        private bool loaded;
        private bool loading;

        static XPBaseCollection()
        {
            XpoDataAccess.Register();
        }

        internal XPBaseCollection(Session session, Type objectType, CriteriaOperator criteria, SortProperty[] sortProperties, PersistentCriteriaEvaluationBehavior behavior)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            ObjectType = objectType;
            this.criteria = criteria;
            this.behavior = behavior;
            Sorting.AddRange(sortProperties);
            Sorting.Changed += (s, e) => Reset();
        }

        /// <summary>An association collection: the objects related to owner through the collection member.</summary>
        internal XPBaseCollection(Session session, object owner, XPMemberInfo member, Type elementType)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            this.owner = (PersistentBase)owner;
            this.member = member;
            ObjectType = member.CollectionElementType ?? elementType;
            associationCriteria = AssociatedCollectionCriteriaHelper.BuildCriteria(owner, member);
            criteria = associationCriteria;
            behavior = PersistentCriteriaEvaluationBehavior.InTransaction;
            Sorting.Changed += (s, e) => Reset();
        }

        public event XPCollectionChangedEventHandler CollectionChanged;

        public event ListChangedEventHandler ListChanged;

        public Session Session { get; }

        public Type ObjectType { get; }

        /// <summary>The query criteria; a change reloads on the next read.</summary>
        public CriteriaOperator Criteria
        {
            get => criteria;
            set
            {
                criteria = value;
                Reset();
            }
        }

        /// <summary>An in-memory filter over the loaded objects; null shows them all.</summary>
        public CriteriaOperator Filter
        {
            get => filter;
            set
            {
                filter = value;
                visible = null;
            }
        }

        public SortingCollection Sorting { get; } = new SortingCollection();

        /// <summary>At most this many objects are loaded (0: all).</summary>
        public int TopReturnedObjects { get; set; }

        public bool LoadingEnabled { get; set; } = true;

        public bool IsLoaded => loaded;

        public int Count => Visible.Count;

        internal List<PersistentBase> Visible
        {
            get
            {
                EnsureLoaded();
                if (filter is null)
                {
                    return items;
                }

                if (visible == null)
                {
                    visible = items.Where(o => CriteriaEvaluator.Fit(filter, o)).ToList();
                }

                return visible;
            }
        }

        /// <summary>Loads the objects when not loaded yet (and loading is enabled).</summary>
        public virtual void Load()
        {
            if (loaded || loading || !LoadingEnabled)
            {
                return;
            }

            loading = true;
            try
            {
                List<PersistentBase> result;
                XPMemberInfo partner = member?.AssociationPartner;
                if (partner != null)
                {
                    result = Session.LoadAssociation(owner, member);
                    if (!ReferenceEquals(criteria, associationCriteria))
                    {
                        result = result.Where(o => CriteriaEvaluator.Fit(criteria, o)).ToList();
                    }
                }
                else
                {
                    result = Session.GetQueryObjects(Session.GetClassInfo(ObjectType), behavior == PersistentCriteriaEvaluationBehavior.InTransaction, criteria)
                        .Where(o => CriteriaEvaluator.Fit(criteria, o)).ToList();
                }

                result = SortingCollection.Sort(result, Sorting);
                if (TopReturnedObjects > 0 && result.Count > TopReturnedObjects)
                {
                    result = result.Take(TopReturnedObjects).ToList();
                }

                foreach (PersistentBase obj in items)
                {
                    obj.ItemChanged -= OnItemChanged;
                }

                items.Clear();
                items.AddRange(result);
                foreach (PersistentBase obj in items)
                {
                    obj.ItemChanged += OnItemChanged;
                }

                visible = null;
                loaded = true;
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>Loads the given members (collections, delayed values) of every object now.</summary>
        public void PreFetch(params string[] propertyNames)
        {
            foreach (PersistentBase obj in Visible.ToList())
            {
                foreach (string name in propertyNames ?? new string[0])
                {
                    XPMemberInfo prefetched = obj.ClassInfo.FindMember(name);
                    if (prefetched == null)
                    {
                        continue;
                    }

                    object value = prefetched.GetValue(obj);
                    (value as XPBaseCollection)?.EnsureLoaded();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            foreach (PersistentBase obj in items)
            {
                obj.ItemChanged -= OnItemChanged;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Visible.ToList().GetEnumerator();
        }

        internal void EnsureLoaded()
        {
            if (!loaded && !loading && LoadingEnabled)
            {
                Load();
            }
        }

        internal List<PersistentBase> Snapshot()
        {
            return Visible.ToList();
        }

        internal bool ContainsObject(PersistentBase obj)
        {
            EnsureLoaded();
            return items.Contains(obj);
        }

        /// <summary>Adds an object; for an association also sets the child's reference or records the link row.</summary>
        internal void AddObject(PersistentBase obj)
        {
            EnsureLoaded();
            XPMemberInfo partner = member?.AssociationPartner;
            if (partner == null)
            {
                if (!items.Contains(obj))
                {
                    AddInternal(obj);
                }

                return;
            }

            if (!partner.IsCollection)
            {
                if (!Session.RefersTo(obj, partner, owner))
                {
                    partner.SetValue(obj, owner);
                    Session.AddToSave(obj);
                }

                if (!items.Contains(obj))
                {
                    AddInternal(obj);
                }

                return;
            }

            if (items.Contains(obj))
            {
                return;
            }

            AddInternal(obj);
            Session.RecordLink(member, owner, obj, true);
            XPBaseCollection other = obj.FindCreatedCollection(partner.Name);
            if (other != null && !ReferenceEquals(other, this) && other.IsLoaded && !other.items.Contains(owner))
            {
                other.AddInternal(owner);
            }
        }

        /// <summary>Removes an object; for an association also clears the child's reference or records the link removal.</summary>
        internal bool RemoveObject(PersistentBase obj)
        {
            EnsureLoaded();
            bool contained = items.Contains(obj);
            XPMemberInfo partner = member?.AssociationPartner;
            if (partner == null)
            {
                RemoveInternal(obj);
                return contained;
            }

            if (!partner.IsCollection)
            {
                if (Session.RefersTo(obj, partner, owner))
                {
                    partner.SetValue(obj, null);
                    Session.AddToSave(obj);
                }

                RemoveInternal(obj);
                return contained;
            }

            if (!contained)
            {
                return false;
            }

            RemoveInternal(obj);
            Session.RecordLink(member, owner, obj, false);
            XPBaseCollection other = obj.FindCreatedCollection(partner.Name);
            if (other != null && !ReferenceEquals(other, this) && other.IsLoaded)
            {
                other.RemoveInternal(owner);
            }

            return true;
        }

        internal void AddInternal(PersistentBase obj)
        {
            items.Add(obj);
            obj.ItemChanged += OnItemChanged;
            visible = null;
            CollectionChanged?.Invoke(this, new XPCollectionChangedEventArgs(XPCollectionChangedType.AfterAdd, obj));
            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, items.IndexOf(obj)));
        }

        internal void RemoveInternal(PersistentBase obj)
        {
            int index = items.IndexOf(obj);
            if (index < 0)
            {
                return;
            }

            items.RemoveAt(index);
            obj.ItemChanged -= OnItemChanged;
            visible = null;
            CollectionChanged?.Invoke(this, new XPCollectionChangedEventArgs(XPCollectionChangedType.AfterRemove, obj));
            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        private void Reset()
        {
            if (!loaded)
            {
                return;
            }

            foreach (PersistentBase obj in items)
            {
                obj.ItemChanged -= OnItemChanged;
            }

            items.Clear();
            visible = null;
            loaded = false;
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            // As in XPO, a deleted object leaves every collection that holds it.
            if (((PersistentBase)sender).IsDeleted)
            {
                RemoveInternal((PersistentBase)sender);
                return;
            }

            ListChangedEventHandler handler = ListChanged;
            if (handler != null)
            {
                handler(this, new ListChangedEventArgs(ListChangedType.ItemChanged, items.IndexOf((PersistentBase)sender)));
            }
        }
    }

    /// <summary>A non-generic collection of persistent objects of one class.</summary>
    public class XPCollection : XPBaseCollection
    {
        public XPCollection(Session session, Type objType, CriteriaOperator theCriteria, params SortProperty[] sortProperties)
            : base(session, objType, theCriteria, sortProperties, PersistentCriteriaEvaluationBehavior.BeforeTransaction)
        {
        }

        /// <summary>The association collection of theOwner's collection member theProperty.</summary>
        public XPCollection(Session session, object theOwner, XPMemberInfo theProperty)
            : base(session, theOwner, theProperty, theProperty.CollectionElementType)
        {
        }

        public object this[int index] => Visible[index];

        public int Add(object newObject)
        {
            AddObject((PersistentBase)newObject);
            return Visible.IndexOf((PersistentBase)newObject);
        }

        public void Remove(object theObject)
        {
            RemoveObject((PersistentBase)theObject);
        }
    }

    /// <summary>A typed collection of persistent objects.</summary>
    public class XPCollection<T> : XPBaseCollection, IEnumerable<T>
    {
        public XPCollection(Session session)
            : base(session, typeof(T), null, null, PersistentCriteriaEvaluationBehavior.BeforeTransaction)
        {
        }

        public XPCollection(Session session, CriteriaOperator theCriteria, params SortProperty[] sortProperties)
            : base(session, typeof(T), theCriteria, sortProperties, PersistentCriteriaEvaluationBehavior.BeforeTransaction)
        {
        }

        public XPCollection(PersistentCriteriaEvaluationBehavior criteriaEvaluationBehavior, Session session)
            : base(session, typeof(T), null, null, criteriaEvaluationBehavior)
        {
        }

        public XPCollection(PersistentCriteriaEvaluationBehavior criteriaEvaluationBehavior, Session session, CriteriaOperator theCriteria)
            : base(session, typeof(T), theCriteria, null, criteriaEvaluationBehavior)
        {
        }

        /// <summary>The association collection of theOwner's collection member theProperty.</summary>
        public XPCollection(Session session, object theOwner, XPMemberInfo theProperty)
            : base(session, theOwner, theProperty, typeof(T))
        {
        }

        public T this[int index] => (T)(object)Visible[index];

        public void Add(T newObject)
        {
            AddObject((PersistentBase)(object)newObject);
        }

        public bool Remove(T theObject)
        {
            return RemoveObject((PersistentBase)(object)theObject);
        }

        public new IEnumerator<T> GetEnumerator()
        {
            return Visible.ToList().Cast<T>().GetEnumerator();
        }
    }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>The criteria that selects an association collection's objects.</summary>
    public sealed class AssociatedCollectionData
    {
        internal AssociatedCollectionData(CriteriaOperator criteria)
        {
            Criteria = criteria;
        }

        public CriteriaOperator Criteria { get; }
    }

    public static class AssociatedCollectionCriteriaHelper
    {
        /// <summary>One-to-many: [Ref] = owner; many-to-many: [OtherEnd][This = owner]; null without a partner member.</summary>
        public static AssociatedCollectionData ResolveDataForCollection(object owner, XPMemberInfo collectionProperty)
        {
            return new AssociatedCollectionData(BuildCriteria(owner, collectionProperty));
        }

        internal static CriteriaOperator BuildCriteria(object owner, XPMemberInfo collectionProperty)
        {
            XPMemberInfo partner = collectionProperty.AssociationPartner;
            if (partner == null)
            {
                return null;
            }

            if (partner.IsCollection)
            {
                return new ContainsOperator(new OperandProperty(partner.Name),
                    new BinaryOperator(new OperandProperty("This"), new OperandValue(owner), BinaryOperatorType.Equal));
            }

            return new BinaryOperator(new OperandProperty(partner.Name), new OperandValue(owner), BinaryOperatorType.Equal);
        }
    }
}
