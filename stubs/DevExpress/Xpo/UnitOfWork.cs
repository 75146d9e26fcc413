// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// UnitOfWork (changes are written by CommitChanges) and NestedUnitOfWork (changes go to the parent session).
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo
{
    /// <summary>A session that is always in a transaction: changes are kept until CommitChanges.</summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork(IDataLayer layer, params IDisposable[] disposeOnDisconnect)
            : base(layer, disposeOnDisconnect)
        {
        }

        /// <summary>Writes all pending changes.</summary>
        public void CommitChanges()
        {
            CommitCore();
        }

        public NestedUnitOfWork BeginNestedUnitOfWork()
        {
            return CreateNestedUnitOfWork();
        }

        protected virtual NestedUnitOfWork CreateNestedUnitOfWork()
        {
            return new NestedUnitOfWork(this);
        }
    }

    /// <summary>A unit of work over copies of its parent's objects; CommitChanges pushes the changes into the parent.</summary>
    public class NestedUnitOfWork : UnitOfWork
    {
        private readonly Dictionary<PersistentBase, PersistentBase> toNested = new Dictionary<PersistentBase, PersistentBase>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<PersistentBase, PersistentBase> toParent = new Dictionary<PersistentBase, PersistentBase>(ReferenceEqualityComparer.Instance);

        public NestedUnitOfWork(Session parent)
            : base(parent.DataLayer)
        {
            Parent = parent;
        }

        public Session Parent { get; }

        /// <summary>This session's copy of a parent object (created on first request).</summary>
        public object GetNestedObject(object obj)
        {
            PersistentBase source = obj as PersistentBase;
            if (source == null || source.Session == this)
            {
                return obj;
            }

            if (source.Session != Parent)
            {
                NestedUnitOfWork nestedParent = Parent as NestedUnitOfWork;
                source = (PersistentBase)(nestedParent != null
                    ? nestedParent.GetNestedObject(source)
                    : Parent.GetObjectByKey(source.GetType(), KeyOf(source)));
                if (source == null)
                {
                    return null;
                }
            }

            PersistentBase copy;
            if (toNested.TryGetValue(source, out copy))
            {
                return copy;
            }

            copy = CreateForLoad(source.ClassInfo);
            toNested.Add(source, copy);
            toParent.Add(copy, source);
            try
            {
                CopyMembers(source, copy, p => (PersistentBase)GetNestedObject(p));
            }
            finally
            {
                copy.IsLoading = false;
            }

            copy.RaiseLoaded();
            return copy;
        }

        /// <summary>The parent session's object for a copy of this session (null for a new object not committed yet).</summary>
        public T GetParentObject<T>(T obj)
        {
            return (T)(object)ParentOf(obj as PersistentBase);
        }

        internal override List<PersistentBase> LoadObjects(XPClassInfo classInfo, CriteriaOperator prefilter = null)
        {
            return Parent.GetQueryObjects(classInfo, true).Select(o => (PersistentBase)GetNestedObject(o)).ToList();
        }

        internal override object GetObjectByKeyCore(XPClassInfo classInfo, object id)
        {
            return GetNestedObject(Parent.GetObjectByKeyCore(classInfo, id));
        }

        internal override List<PersistentBase> LoadAssociation(PersistentBase owner, XPMemberInfo member)
        {
            List<PersistentBase> stored = new List<PersistentBase>();
            PersistentBase parentOwner = ParentOf(owner);
            if (parentOwner != null)
            {
                XPBaseCollection parentItems = member.GetValue(parentOwner) as XPBaseCollection;
                if (parentItems != null)
                {
                    stored = parentItems.Snapshot().Select(o => (PersistentBase)GetNestedObject(o)).ToList();
                }
            }

            XPMemberInfo partner = member.AssociationPartner;
            if (partner.IsCollection)
            {
                return ApplyPendingLinks(stored, owner, member);
            }

            return OverlayReferences(stored, GetClassInfo(member.CollectionElementType), partner, owner);
        }

        /// <summary>OnSaving on this session's objects, then their values, links and deletions go into the parent, then OnSaved.</summary>
        internal override void CommitCore()
        {
            List<PersistentBase> saving = new List<PersistentBase>();
            HashSet<PersistentBase> savingSet = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
            RunOnSaving(saving, savingSet);
            try
            {
                foreach (PersistentBase obj in saving)
                {
                    if (IsNewObject(obj) && !obj.IsDeleted && !toParent.ContainsKey(obj))
                    {
                        PersistentBase created = Parent.CreateForLoad(obj.ClassInfo);
                        created.IsLoading = false;
                        Parent.RegisterNew(created);
                        toNested.Add(created, obj);
                        toParent.Add(obj, created);
                    }
                }

                foreach (PersistentBase obj in saving)
                {
                    if (!obj.IsDeleted)
                    {
                        PushToParent(obj);
                    }
                }

                foreach (KeyValuePair<LinkKey, bool> change in PendingLinks.ToList())
                {
                    PersistentBase first = ParentOf(change.Key.First);
                    PersistentBase second = ParentOf(change.Key.Second);
                    XPBaseCollection collection = first == null || second == null ? null : change.Key.Link.First.GetValue(first) as XPBaseCollection;
                    if (collection == null)
                    {
                        continue;
                    }

                    if (change.Value && !collection.ContainsObject(second))
                    {
                        collection.AddObject(second);
                    }
                    else if (!change.Value && collection.ContainsObject(second))
                    {
                        collection.RemoveObject(second);
                    }
                }

                foreach (PersistentBase obj in toDelete.ToList())
                {
                    PersistentBase parentObject = ParentOf(obj);
                    if (parentObject != null && !parentObject.IsDeleted)
                    {
                        parentObject.Delete();
                    }
                }
            }
            finally
            {
                foreach (PersistentBase obj in saving)
                {
                    obj.IsSaving = false;
                }
            }

            foreach (PersistentBase obj in saving)
            {
                newObjects.Remove(obj);
            }

            toSave.Clear();
            toSaveSet.Clear();
            toDelete.Clear();
            pendingLinks.Clear();
            foreach (PersistentBase obj in saving)
            {
                if (!obj.IsDeleted)
                {
                    obj.RaiseSaved();
                }
            }
        }

        private PersistentBase ParentOf(PersistentBase obj)
        {
            PersistentBase parentObject;
            return obj != null && toParent.TryGetValue(obj, out parentObject) ? parentObject : null;
        }

        /// <summary>Copies the stored members of a copy into its parent object (without change tracking) and keeps the parent's collections in step.</summary>
        private void PushToParent(PersistentBase obj)
        {
            PersistentBase target = ParentOf(obj);
            List<KeyValuePair<XPMemberInfo, object>> oldReferences = new List<KeyValuePair<XPMemberInfo, object>>();
            foreach (XPMemberInfo member in target.ClassInfo.Members)
            {
                if (member.IsPersistent && member.ReferenceType != null && member.Association != null && member.AssociationPartner != null && member.AssociationPartner.IsCollection)
                {
                    oldReferences.Add(new KeyValuePair<XPMemberInfo, object>(member, CurrentValue(target, member)));
                }
            }

            target.IsLoading = true;
            try
            {
                CopyMembers(obj, target, ParentOf);
            }
            finally
            {
                target.IsLoading = false;
            }

            foreach (KeyValuePair<XPMemberInfo, object> old in oldReferences)
            {
                object current = CurrentValue(target, old.Key);
                if (!ReferenceEquals(old.Value, current))
                {
                    Parent.AfterReferenceChange(target, old.Key, old.Value, current);
                }
            }

            Parent.AddToSave(target);
        }

        private static object CurrentValue(PersistentBase obj, XPMemberInfo member)
        {
            if (member.IsDelayedContainer)
            {
                XPDelayedProperty container = obj.GetDelayedContainer(member);
                return container.IsLoaded ? container.Value : null;
            }

            return member.GetValue(obj);
        }

        private static void CopyMembers(PersistentBase source, PersistentBase target, Func<PersistentBase, PersistentBase> map)
        {
            foreach (XPMemberInfo member in source.ClassInfo.Members)
            {
                if (!member.IsPersistent || member is ObjectTypeField)
                {
                    continue;
                }

                if (member.IsDelayedContainer)
                {
                    XPDelayedProperty from = source.GetDelayedContainer(member);
                    XPDelayedProperty to = target.GetDelayedContainer(member);
                    if (from.IsLoaded)
                    {
                        to.SetLoaded(member.ReferenceType != null ? map(from.Value as PersistentBase) : from.Value);
                    }
                    else
                    {
                        to.SetRaw(from.Raw);
                    }

                    continue;
                }

                object value = member.GetValue(source);
                if (member.ReferenceType != null)
                {
                    value = map(value as PersistentBase);
                }

                member.SetValue(target, value);
            }
        }
    }
}
