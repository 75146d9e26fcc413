// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// Session: committing (OnSaving, INSERT/UPDATE of the listed members, identity keys, deletes, link rows, OnSaved) and deleting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo
{
    public partial class Session
    {
        private bool committing;
        private HashSet<PersistentBase> written;
        private HashSet<PersistentBase> dirtyAfterWrite;
        private PersistentBase assigningKey;
        private string assigningKeyName;
        private bool changedDuringKeyAssign;

        /// <summary>Called by OnChanged: queues the object for saving (and notes changes made while its identity key is assigned).</summary>
        internal void MarkModified(PersistentBase obj, string propertyName)
        {
            if (obj.IsDeleted)
            {
                return;
            }

            if (assigningKey != null && ReferenceEquals(obj, assigningKey))
            {
                if (propertyName != assigningKeyName)
                {
                    changedDuringKeyAssign = true;
                }

                return;
            }

            AddToSave(obj);
            if (committing && written != null && written.Contains(obj))
            {
                dirtyAfterWrite.Add(obj);
            }
        }

        /// <summary>Writes the pending changes in one database transaction.</summary>
        internal virtual void CommitCore()
        {
            if (committing)
            {
                return;
            }

            committing = true;
            written = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
            dirtyAfterWrite = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
            List<PersistentBase> saving = new List<PersistentBase>();
            HashSet<PersistentBase> savingSet = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
            bool inDbTransaction = false;
            try
            {
                RunOnSaving(saving, savingSet);
                if (saving.Count == 0 && toDelete.Count == 0 && pendingLinks.Count == 0)
                {
                    return;
                }

                foreach (PersistentBase obj in saving.Concat(toDelete).Concat(pendingLinks.Keys.SelectMany(k => new[] { k.First, k.Second })))
                {
                    Layer.EnsureClass(obj.ClassInfo);
                }

                Store.BeginTransaction();
                inDbTransaction = true;
                HashSet<PersistentBase> inProgress = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
                List<Fixup> fixups = new List<Fixup>();
                while (true)
                {
                    foreach (PersistentBase obj in saving.ToList())
                    {
                        if (!obj.IsDeleted && obj.ClassInfo.IsPersistent)
                        {
                            Write(obj, inProgress, fixups);
                        }
                    }

                    int before = saving.Count;
                    RunOnSaving(saving, savingSet);
                    if (saving.Count == before)
                    {
                        break;
                    }
                }

                foreach (Fixup fixup in fixups)
                {
                    if (!fixup.Owner.IsDeleted && !fixup.Target.IsDeleted && written.Contains(fixup.Target))
                    {
                        Mapping mapping = fixup.Owner.ClassInfo.Mapping;
                        Store.Execute(
                            "UPDATE " + SQLiteConnectionProvider.Quote(mapping.TableOf(fixup.Member).Name) + " SET " + SQLiteConnectionProvider.Quote(fixup.Member.MappingField)
                            + " = @p0 WHERE " + SQLiteConnectionProvider.Quote(mapping.Key.MappingField) + " = @p1",
                            new[] { KeyOf(fixup.Target), KeyOf(fixup.Owner) });
                    }
                }

                ApplyDeletes();
                ApplyLinks();
                inDbTransaction = false;
                Store.CommitTransaction();
            }
            catch
            {
                if (inDbTransaction)
                {
                    Store.RollbackTransaction();
                }

                foreach (PersistentBase obj in saving)
                {
                    obj.IsSaving = false;
                }

                throw;
            }
            finally
            {
                committing = false;
            }

            foreach (PersistentBase obj in saving)
            {
                if (newObjects.Remove(obj) && !obj.IsDeleted)
                {
                    AddToIdentityMap(obj);
                }
            }

            foreach (PersistentBase obj in toDelete)
            {
                RemoveFromIdentityMap(obj);
            }

            toDelete.Clear();
            pendingLinks.Clear();
            List<PersistentBase> keep = toSave.Where(o => !o.IsDeleted && (!savingSet.Contains(o) || dirtyAfterWrite.Contains(o))).ToList();
            toSave.Clear();
            toSaveSet.Clear();
            foreach (PersistentBase obj in keep)
            {
                AddToSave(obj);
            }

            foreach (PersistentBase obj in saving)
            {
                obj.IsSaving = false;
            }

            foreach (PersistentBase obj in saving)
            {
                if (!obj.IsDeleted)
                {
                    obj.RaiseSaved();
                }
            }
        }

        /// <summary>Calls OnSaving for every queued object not yet processed, including objects queued by OnSaving itself.</summary>
        internal void RunOnSaving(List<PersistentBase> saving, HashSet<PersistentBase> savingSet)
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (PersistentBase obj in toSave.ToList())
                {
                    if (obj.IsDeleted || !savingSet.Add(obj))
                    {
                        continue;
                    }

                    saving.Add(obj);
                    any = true;
                    obj.IsSaving = true;
                    obj.RaiseSaving();
                }
            }
        }

        /// <summary>Deletion: OnDeleting, then removal from association collections and cascade of owned objects, then OnDeleted.</summary>
        private void RemoveFromAssociations(PersistentBase obj)
        {
            foreach (XPMemberInfo member in obj.ClassInfo.Members)
            {
                if (member.Association == null)
                {
                    if (member.IsAggregated && member.ReferenceType != null)
                    {
                        (member.GetValue(obj) as PersistentBase)?.Delete();
                    }

                    continue;
                }

                XPMemberInfo partner = member.AssociationPartner;
                if (!member.IsCollection)
                {
                    if (partner != null && partner.IsCollection)
                    {
                        PersistentBase owner = CurrentReferenceWithoutLoading(obj, member);
                        if (owner != null)
                        {
                            XPBaseCollection collection = owner.FindCreatedCollection(partner.Name);
                            if (collection != null && collection.IsLoaded)
                            {
                                collection.RemoveInternal(obj);
                            }
                        }
                    }

                    if (member.IsAggregated)
                    {
                        (member.GetValue(obj) as PersistentBase)?.Delete();
                    }

                    continue;
                }

                XPBaseCollection items = member.GetValue(obj) as XPBaseCollection;
                if (items == null || partner == null)
                {
                    continue;
                }

                foreach (PersistentBase item in items.Snapshot())
                {
                    if (member.IsAggregated)
                    {
                        item.Delete();
                    }
                    else if (!partner.IsCollection)
                    {
                        if (!item.IsDeleted && RefersTo(item, partner, obj))
                        {
                            partner.SetValue(item, null);
                        }

                        items.RemoveInternal(item);
                    }
                    else
                    {
                        items.RemoveInternal(item);
                        RecordLink(member, obj, item, false);
                        XPBaseCollection other = item.FindCreatedCollection(partner.Name);
                        if (other != null && other.IsLoaded)
                        {
                            other.RemoveInternal(obj);
                        }
                    }
                }
            }
        }

        private PersistentBase CurrentReferenceWithoutLoading(PersistentBase obj, XPMemberInfo member)
        {
            if (member.IsDelayedContainer)
            {
                XPDelayedProperty container = obj.GetDelayedContainer(member);
                if (container.IsLoaded)
                {
                    return container.Value as PersistentBase;
                }

                if (container.Raw == null)
                {
                    return null;
                }

                PersistentBase loaded;
                identityMap.TryGetValue(new IdentityKey(member.ReferenceType.Mapping.Root.ClassType, NormalizeKey(container.Raw)), out loaded);
                return loaded;
            }

            return member.GetValue(obj) as PersistentBase;
        }

        /// <summary>Writes one object (objects it references that are new first); only the members of GetPropertiesListForUpdateInsert.</summary>
        private void Write(PersistentBase obj, HashSet<PersistentBase> inProgress, List<Fixup> fixups)
        {
            if (written.Contains(obj) || inProgress.Contains(obj))
            {
                return;
            }

            inProgress.Add(obj);
            bool isNew = newObjects.Contains(obj);
            HashSet<XPMemberInfo> columns = new HashSet<XPMemberInfo>(GetPropertiesListForUpdateInsert(obj, !isNew, false), ReferenceEqualityComparer.Instance);
            foreach (XPMemberInfo member in columns)
            {
                if (member.ReferenceType == null)
                {
                    continue;
                }

                PersistentBase target = LoadedReference(obj, member);
                if (target != null && target.Session == this && newObjects.Contains(target) && !target.IsDeleted && !inProgress.Contains(target) && target.ClassInfo.IsPersistent)
                {
                    Write(target, inProgress, fixups);
                }
            }

            if (isNew)
            {
                Insert(obj, columns, fixups);
            }
            else
            {
                Update(obj, columns, fixups);
            }

            written.Add(obj);
            inProgress.Remove(obj);
        }

        private void Insert(PersistentBase obj, HashSet<XPMemberInfo> columns, List<Fixup> fixups)
        {
            Mapping mapping = obj.ClassInfo.Mapping;
            XPMemberInfo key = mapping.Key;
            KeyAttribute keyAttribute = (KeyAttribute)key.GetAttributeInfo(typeof(KeyAttribute));
            if (keyAttribute != null && keyAttribute.AutoGenerate && key.StorageType == typeof(Guid) && Guid.Empty.Equals(key.GetValue(obj)))
            {
                key.SetValue(obj, Guid.NewGuid());
            }

            foreach (TableMap table in mapping.Tables)
            {
                List<string> names = new List<string>();
                List<object> values = new List<object>();
                if (!(table.IsRoot && key.IsIdentity))
                {
                    names.Add(key.MappingField);
                    values.Add(KeyOf(obj));
                }

                if (table.IsRoot)
                {
                    names.Add("ObjectType");
                    values.Add(Store.GetObjectTypeId(obj.GetType()));
                }

                foreach (XPMemberInfo member in table.Members)
                {
                    object value;
                    if (!(member is ObjectTypeField) && columns.Contains(member) && TryGetColumnValue(obj, member, fixups, out value))
                    {
                        names.Add(member.MappingField);
                        values.Add(value);
                    }
                }

                string sql = "INSERT INTO " + SQLiteConnectionProvider.Quote(table.Name) + " (" + string.Join(", ", names.Select(SQLiteConnectionProvider.Quote))
                    + ") VALUES (" + string.Join(", ", values.Select((v, i) => "@p" + i.ToString(CultureInfo.InvariantCulture))) + ")";
                if (table.IsRoot && key.IsIdentity)
                {
                    AssignIdentity(obj, key, Store.ExecuteInsert(sql, values), fixups);
                }
                else
                {
                    Store.Execute(sql, values);
                }
            }
        }

        /// <summary>Sets the new identity through the key's setter; other members changed by that setter are written again.</summary>
        private void AssignIdentity(PersistentBase obj, XPMemberInfo key, long id, List<Fixup> fixups)
        {
            Type keyType = Nullable.GetUnderlyingType(key.MemberType) ?? key.MemberType;
            assigningKey = obj;
            assigningKeyName = key.Name;
            changedDuringKeyAssign = false;
            try
            {
                key.SetValue(obj, Convert.ChangeType(id, keyType, CultureInfo.InvariantCulture));
            }
            finally
            {
                assigningKey = null;
            }

            if (changedDuringKeyAssign)
            {
                changedDuringKeyAssign = false;
                Update(obj, new HashSet<XPMemberInfo>(GetPropertiesListForUpdateInsert(obj, true, false), ReferenceEqualityComparer.Instance), fixups);
            }
        }

        private void Update(PersistentBase obj, HashSet<XPMemberInfo> columns, List<Fixup> fixups)
        {
            Mapping mapping = obj.ClassInfo.Mapping;
            foreach (TableMap table in mapping.Tables)
            {
                List<string> sets = new List<string>();
                List<object> values = new List<object>();
                foreach (XPMemberInfo member in table.Members)
                {
                    object value;
                    if (!(member is ObjectTypeField) && columns.Contains(member) && TryGetColumnValue(obj, member, fixups, out value))
                    {
                        sets.Add(SQLiteConnectionProvider.Quote(member.MappingField) + " = @p" + values.Count.ToString(CultureInfo.InvariantCulture));
                        values.Add(value);
                    }
                }

                if (sets.Count == 0)
                {
                    continue;
                }

                // The WHERE clause matches on the key alone, so no optimistic-lock check is made
                // and a row changed by someone else is simply overwritten. XPO, for classes with
                // optimistic locking, also compares the OptimisticLockField column and throws a
                // LockingException when it no longer matches.
                string where = " WHERE " + SQLiteConnectionProvider.Quote(mapping.Key.MappingField) + " = @p" + values.Count.ToString(CultureInfo.InvariantCulture);
                values.Add(KeyOf(obj));
                Store.Execute("UPDATE " + SQLiteConnectionProvider.Quote(table.Name) + " SET " + string.Join(", ", sets) + where, values);
            }
        }

        /// <summary>The storage value of a member; false for a [Delayed] member that was never loaded (left as stored).</summary>
        private bool TryGetColumnValue(PersistentBase obj, XPMemberInfo member, List<Fixup> fixups, out object value)
        {
            object current;
            if (member.IsDelayedContainer)
            {
                XPDelayedProperty container = obj.GetDelayedContainer(member);
                if (!container.IsLoaded)
                {
                    value = null;
                    return false;
                }

                current = container.Value;
            }
            else
            {
                current = member.GetValue(obj);
            }

            if (member.ReferenceType != null)
            {
                PersistentBase target = current as PersistentBase;
                value = null;
                if (target == null || target.IsDeleted)
                {
                    return true;
                }

                if (target.Session == this && newObjects.Contains(target) && !written.Contains(target))
                {
                    fixups.Add(new Fixup(obj, member, target));
                    return true;
                }

                value = KeyOf(target);
                return true;
            }

            if (current != null && member.NullValue != null && Equals(current, member.NullValue))
            {
                value = null;
                return true;
            }

            value = current != null && member.Converter != null ? member.Converter.ConvertToStorageType(current) : current;
            return true;
        }

        private static PersistentBase LoadedReference(PersistentBase obj, XPMemberInfo member)
        {
            if (member.IsDelayedContainer)
            {
                XPDelayedProperty container = obj.GetDelayedContainer(member);
                return container.IsLoaded ? container.Value as PersistentBase : null;
            }

            return member.GetValue(obj) as PersistentBase;
        }

        private void ApplyDeletes()
        {
            foreach (PersistentBase obj in toDelete)
            {
                Mapping mapping = obj.ClassInfo.Mapping;
                if (mapping.Tables.Count == 0)
                {
                    continue;
                }

                object key = KeyOf(obj);
                foreach (XPMemberInfo member in obj.ClassInfo.Members)
                {
                    if (member.IsManyToMany)
                    {
                        LinkMap link = Mapping.GetLink(member);
                        Store.Execute("DELETE FROM " + SQLiteConnectionProvider.Quote(link.Table) + " WHERE " + SQLiteConnectionProvider.Quote(link.OwnerColumn(member)) + " = @p0", new[] { key });
                    }
                }

                // Each row of a deleted object is removed with DELETE here, and no
                // deferred-deletion attribute is checked. XPO behaves differently for classes with
                // deferred deletion, which XPObject and XPCustomObject descendants have by
                // default: it keeps the row and sets its GCRecord column instead.
                for (int i = mapping.Tables.Count - 1; i >= 0; i--)
                {
                    Store.Execute("DELETE FROM " + SQLiteConnectionProvider.Quote(mapping.Tables[i].Name) + " WHERE " + SQLiteConnectionProvider.Quote(mapping.Key.MappingField) + " = @p0", new[] { key });
                }
            }
        }

        private void ApplyLinks()
        {
            foreach (KeyValuePair<LinkKey, bool> change in pendingLinks)
            {
                LinkKey link = change.Key;
                if (link.First.IsDeleted || link.Second.IsDeleted)
                {
                    continue;
                }

                string table = SQLiteConnectionProvider.Quote(link.Link.Table);
                string first = SQLiteConnectionProvider.Quote(link.Link.FirstColumn);
                string second = SQLiteConnectionProvider.Quote(link.Link.SecondColumn);
                object[] keys = { KeyOf(link.First), KeyOf(link.Second) };
                if (change.Value)
                {
                    Store.Execute("INSERT INTO " + table + " (" + first + ", " + second + ") SELECT @p0, @p1 WHERE NOT EXISTS (SELECT 1 FROM " + table
                        + " WHERE " + first + " = @p0 AND " + second + " = @p1)", keys);
                }
                else
                {
                    Store.Execute("DELETE FROM " + table + " WHERE " + first + " = @p0 AND " + second + " = @p1", keys);
                }
            }
        }

        /// <summary>A reference written as NULL because its target was not inserted yet; set after all inserts.</summary>
        private sealed class Fixup
        {
            public Fixup(PersistentBase owner, XPMemberInfo member, PersistentBase target)
            {
                Owner = owner;
                Member = member;
                Target = target;
            }

            public PersistentBase Owner { get; }

            public XPMemberInfo Member { get; }

            public PersistentBase Target { get; }
        }
    }
}
