// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// Session: reading rows and turning them into objects (references resolved in batches, OnLoaded at the end).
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
        /// <summary>Loads the objects of a class from its root table (rows of derived classes included), in key order.</summary>
        internal List<PersistentBase> LoadRows(XPClassInfo classInfo, string where, IList<object> args)
        {
            LoadBatch batch = new LoadBatch();
            try
            {
                List<PersistentBase> result = ReadRows(classInfo, where, args, batch);
                Drain(batch);
                foreach (PersistentBase obj in batch.Created)
                {
                    obj.IsLoading = false;
                }

                foreach (PersistentBase obj in batch.Created)
                {
                    obj.RaiseLoaded();
                }

                return result;
            }
            catch
            {
                foreach (PersistentBase obj in batch.Created)
                {
                    obj.IsLoading = false;
                    RemoveFromIdentityMap(obj);
                }

                throw;
            }
        }

        private List<PersistentBase> ReadRows(XPClassInfo classInfo, string where, IList<object> args, LoadBatch batch)
        {
            Mapping mapping = classInfo.Mapping;
            Layer.EnsureClass(classInfo);
            List<string> conditions = new List<string>();
            if (where != null)
            {
                conditions.Add("(" + where + ")");
            }

            if (classInfo != mapping.Root)
            {
                List<int> ids = Store.GetObjectTypes()
                    .Where(t => { XPClassInfo c = Layer.ResolveObjectType(t.Key); return c != null && classInfo.ClassType.IsAssignableFrom(c.ClassType); })
                    .Select(t => t.Key).ToList();
                if (ids.Count == 0)
                {
                    return new List<PersistentBase>();
                }

                List<object> all = new List<object>(args ?? new object[0]);
                conditions.Add("\"ObjectType\" IN (" + string.Join(", ", ids.Select(i => { all.Add(i); return "@p" + (all.Count - 1).ToString(CultureInfo.InvariantCulture); })) + ")");
                args = all;
            }

            string keyColumn = SQLiteConnectionProvider.Quote(mapping.Key.MappingField);
            // No GCRecord condition is added, so every row in the root table that passes the other
            // conditions is loaded. XPO, for classes with deferred deletion, leaves out rows whose
            // GCRecord column is set.
            string sql = "SELECT * FROM " + SQLiteConnectionProvider.Quote(mapping.RootTable.Name)
                + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : string.Empty)
                + " ORDER BY " + keyColumn;
            string[] columns;
            List<object[]> rows = Store.Select(sql, args, out columns);
            int keyIndex = IndexOf(columns, mapping.Key.MappingField);
            int typeIndex = IndexOf(columns, "ObjectType");
            Type root = mapping.Root.ClassType;
            PersistentBase[] slots = new PersistentBase[rows.Count];
            List<KeyValuePair<int, RowData>> pending = new List<KeyValuePair<int, RowData>>();
            for (int i = 0; i < rows.Count; i++)
            {
                object[] row = rows[i];
                object key = Mapping.FromDb(row[keyIndex], mapping.Key.StorageType);
                PersistentBase existing;
                if (identityMap.TryGetValue(new IdentityKey(root, NormalizeKey(key)), out existing))
                {
                    if (classInfo.ClassType.IsInstanceOfType(existing))
                    {
                        slots[i] = existing;
                    }

                    continue;
                }

                XPClassInfo actual = ResolveRowClass(typeIndex >= 0 ? row[typeIndex] : null, classInfo);
                if (actual == null || actual.IsAbstract || !classInfo.ClassType.IsAssignableFrom(actual.ClassType))
                {
                    continue;
                }

                RowData data = new RowData(actual, key);
                data.Tables[mapping.RootTable.Name] = ToDictionary(columns, row);
                pending.Add(new KeyValuePair<int, RowData>(i, data));
            }

            foreach (IGrouping<XPClassInfo, RowData> group in pending.Select(p => p.Value).GroupBy(d => d.Class))
            {
                ReadOwnTables(group.Key, group.ToList());
            }

            foreach (KeyValuePair<int, RowData> item in pending)
            {
                slots[item.Key] = Materialize(item.Value, batch);
            }

            return slots.Where(o => o != null).ToList();
        }

        /// <summary>Reads the rows of the derived classes' own tables (OwnTable inheritance) for the given objects.</summary>
        private void ReadOwnTables(XPClassInfo actual, List<RowData> rows)
        {
            Mapping mapping = actual.Mapping;
            if (mapping.Tables.Count < 2)
            {
                return;
            }

            Layer.EnsureClass(actual);
            Dictionary<object, RowData> byKey = rows.ToDictionary(r => NormalizeKey(r.Key));
            List<object> keys = rows.Select(r => r.Key).ToList();
            foreach (TableMap table in mapping.Tables.Skip(1))
            {
                for (int start = 0; start < keys.Count; start += InChunk)
                {
                    List<object> chunk = keys.Skip(start).Take(InChunk).ToList();
                    string sql = "SELECT * FROM " + SQLiteConnectionProvider.Quote(table.Name) + " WHERE " + SQLiteConnectionProvider.Quote(mapping.Key.MappingField)
                        + " IN (" + string.Join(", ", chunk.Select((k, i) => "@p" + i.ToString(CultureInfo.InvariantCulture))) + ")";
                    string[] columns;
                    List<object[]> found = Store.Select(sql, chunk, out columns);
                    int keyIndex = IndexOf(columns, mapping.Key.MappingField);
                    foreach (object[] row in found)
                    {
                        RowData data;
                        if (byKey.TryGetValue(NormalizeKey(Mapping.FromDb(row[keyIndex], mapping.Key.StorageType)), out data))
                        {
                            data.Tables[table.Name] = ToDictionary(columns, row);
                        }
                    }
                }
            }
        }

        /// <summary>Creates the object in loading mode, registers it and sets its members; references not yet loaded wait in the batch.</summary>
        private PersistentBase Materialize(RowData data, LoadBatch batch)
        {
            Mapping mapping = data.Class.Mapping;
            IdentityKey identity = new IdentityKey(mapping.Root.ClassType, NormalizeKey(data.Key));
            PersistentBase obj;
            if (identityMap.TryGetValue(identity, out obj))
            {
                return obj;
            }

            obj = CreateForLoad(data.Class);
            identityMap[identity] = obj;
            batch.Created.Add(obj);
            mapping.Key.SetValue(obj, data.Key);
            foreach (TableMap table in mapping.Tables)
            {
                Dictionary<string, object> values;
                if (!data.Tables.TryGetValue(table.Name, out values))
                {
                    continue;
                }

                foreach (XPMemberInfo member in table.Members)
                {
                    object raw;
                    if (member is ObjectTypeField || !values.TryGetValue(member.MappingField, out raw))
                    {
                        continue;
                    }

                    ApplyLoadedValue(obj, member, raw, batch);
                }
            }

            return obj;
        }

        private void ApplyLoadedValue(PersistentBase obj, XPMemberInfo member, object raw, LoadBatch batch)
        {
            XPClassInfo reference = member.ReferenceType;
            if (reference != null)
            {
                if (!reference.IsPersistent || reference.Mapping.Key == null)
                {
                    return;
                }

                object key = Mapping.FromDb(raw, reference.Mapping.Key.StorageType);
                if (member.IsDelayedContainer)
                {
                    obj.GetDelayedContainer(member).SetRaw(key);
                    return;
                }

                if (key == null)
                {
                    return;
                }

                IdentityKey identity = new IdentityKey(reference.Mapping.Root.ClassType, NormalizeKey(key));
                PersistentBase target;
                if (identityMap.TryGetValue(identity, out target))
                {
                    if (reference.ClassType.IsInstanceOfType(target))
                    {
                        member.SetValue(obj, target);
                    }

                    return;
                }

                PendingReference waiting;
                if (!batch.Pending.TryGetValue(identity, out waiting))
                {
                    waiting = new PendingReference(reference, identity, key);
                    batch.Pending.Add(identity, waiting);
                }

                waiting.Waiters.Add(new KeyValuePair<PersistentBase, XPMemberInfo>(obj, member));
                return;
            }

            object value = Mapping.FromDb(raw, member.StorageType);
            if (member.IsDelayedContainer)
            {
                obj.GetDelayedContainer(member).SetRaw(value);
                return;
            }

            member.SetValue(obj, ConvertFromStorage(member, value));
        }

        /// <summary>Loads the referenced objects the batch waits for (by key, per root table), then assigns the references.</summary>
        private void Drain(LoadBatch batch)
        {
            while (batch.Pending.Count > 0)
            {
                List<PendingReference> pending = batch.Pending.Values.ToList();
                batch.Pending.Clear();
                foreach (IGrouping<XPClassInfo, PendingReference> group in pending.GroupBy(p => p.Class.Mapping.Root))
                {
                    XPClassInfo root = group.Key;
                    List<object> keys = group.Select(p => p.Key).ToList();
                    for (int start = 0; start < keys.Count; start += InChunk)
                    {
                        List<object> chunk = keys.Skip(start).Take(InChunk).ToList();
                        string where = SQLiteConnectionProvider.Quote(root.Mapping.Key.MappingField) + " IN ("
                            + string.Join(", ", chunk.Select((k, i) => "@p" + i.ToString(CultureInfo.InvariantCulture))) + ")";
                        ReadRows(root, where, chunk, batch);
                    }
                }

                foreach (PendingReference reference in pending)
                {
                    PersistentBase target;
                    if (identityMap.TryGetValue(reference.Identity, out target) && reference.Class.ClassType.IsInstanceOfType(target))
                    {
                        foreach (KeyValuePair<PersistentBase, XPMemberInfo> waiter in reference.Waiters)
                        {
                            waiter.Value.SetValue(waiter.Key, target);
                        }
                    }
                }
            }
        }

        /// <summary>The class of a row from its ObjectType (the queried class when the column is empty).</summary>
        private XPClassInfo ResolveRowClass(object objectType, XPClassInfo queried)
        {
            if (objectType == null || objectType is DBNull)
            {
                if (!queried.IsAbstract)
                {
                    return queried;
                }

                XPClassInfo root = queried.Mapping.Root;
                return root.IsAbstract ? null : root;
            }

            return Layer.ResolveObjectType(Convert.ToInt32(objectType, CultureInfo.InvariantCulture));
        }

        private static int IndexOf(string[] columns, string name)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                if (string.Equals(columns[i], name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        private static Dictionary<string, object> ToDictionary(string[] columns, object[] row)
        {
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < columns.Length; i++)
            {
                values[columns[i]] = row[i];
            }

            return values;
        }

        private sealed class RowData
        {
            public RowData(XPClassInfo classInfo, object key)
            {
                Class = classInfo;
                Key = key;
            }

            public XPClassInfo Class { get; }

            public object Key { get; }

            public Dictionary<string, Dictionary<string, object>> Tables { get; } = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
        }

        private sealed class PendingReference
        {
            public PendingReference(XPClassInfo classInfo, IdentityKey identity, object key)
            {
                Class = classInfo;
                Identity = identity;
                Key = key;
            }

            public XPClassInfo Class { get; }

            public IdentityKey Identity { get; }

            public object Key { get; }

            public List<KeyValuePair<PersistentBase, XPMemberInfo>> Waiters { get; } = new List<KeyValuePair<PersistentBase, XPMemberInfo>>();
        }

        private sealed class LoadBatch
        {
            public List<PersistentBase> Created { get; } = new List<PersistentBase>();

            public Dictionary<IdentityKey, PendingReference> Pending { get; } = new Dictionary<IdentityKey, PendingReference>();
        }
    }
}
