// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// XPView: rows of computed columns over the stored objects that fit a criteria (grouping and sorting supported).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo
{
    /// <summary>One column of a view: a name and the expression evaluated per object (or per group).</summary>
    public class ViewProperty
    {
        public ViewProperty(string name, SortDirection sorting, CriteriaOperator property, bool group, bool fetch)
        {
            Name = name;
            Sorting = sorting;
            Property = property;
            Group = group;
            Fetch = fetch;
        }

        public string Name { get; }

        public SortDirection Sorting { get; }

        public CriteriaOperator Property { get; }

        public bool Group { get; }

        public bool Fetch { get; }
    }

    /// <summary>The columns of a view; a change re-queries on the next read.</summary>
    public class ViewPropertiesCollection : Collection<ViewProperty>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, ViewProperty item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void SetItem(int index, ViewProperty item)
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
    }

    /// <summary>One row of a view.</summary>
    public class ViewRecord
    {
        private readonly XPView view;
        private readonly object[] values;

        internal ViewRecord(XPView view, object[] values)
        {
            this.view = view;
            this.values = values;
        }

        public object this[int index] => values[index];

        /// <summary>The value of the column with this name, or null.</summary>
        public object this[string name]
        {
            get
            {
                int index = view.IndexOf(name);
                return index >= 0 ? values[index] : null;
            }
        }

        /// <summary>The value of the column whose expression is this operand (same text), or null.</summary>
        public object this[CriteriaOperator property]
        {
            get
            {
                int index = view.IndexOf(property);
                return index >= 0 ? values[index] : null;
            }
        }
    }

    /// <summary>A read-only list of rows computed from the objects of a class.</summary>
    public class XPView : IEnumerable, IDisposable, ISessionProvider
    {
        private CriteriaOperator criteria;
        private List<ViewRecord> rows;

        static XPView()
        {
            XpoDataAccess.Register();
        }

        public XPView(Session session, Type objType, string properties, CriteriaOperator criteria)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            ObjectType = objType;
            this.criteria = criteria;
            foreach (string name in (properties ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                AddProperty(name.Trim(), new OperandProperty(name.Trim()));
            }

            Properties.Changed += (s, e) => rows = null;
        }

        public Session Session { get; }

        internal Type ObjectType { get; }

        public ViewPropertiesCollection Properties { get; } = new ViewPropertiesCollection();

        /// <summary>The criteria; a change re-queries on the next read.</summary>
        public CriteriaOperator Criteria
        {
            get => criteria;
            set
            {
                criteria = value;
                rows = null;
            }
        }

        public int Count => Rows.Count;

        public ViewRecord this[int index] => Rows[index];

        private List<ViewRecord> Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = Query();
                }

                return rows;
            }
        }

        public ViewProperty AddProperty(string name, CriteriaOperator property)
        {
            ViewProperty viewProperty = new ViewProperty(name, SortDirection.None, property, false, true);
            Properties.Add(viewProperty);
            return viewProperty;
        }

        /// <summary>Adds a column named after the operand (its property path, or its criteria text).</summary>
        public ViewProperty AddProperty(CriteriaOperator property)
        {
            OperandProperty operand = property as OperandProperty;
            return AddProperty(operand is not null ? operand.PropertyName : property.ToString(), property);
        }

        public IEnumerator GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        public void Dispose()
        {
            rows = null;
        }

        internal int IndexOf(string name)
        {
            for (int i = 0; i < Properties.Count; i++)
            {
                if (Properties[i].Name == name)
                {
                    return i;
                }
            }

            for (int i = 0; i < Properties.Count; i++)
            {
                if (string.Equals(Properties[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        internal int IndexOf(CriteriaOperator property)
        {
            if (property is null)
            {
                return -1;
            }

            string text = property.ToString();
            for (int i = 0; i < Properties.Count; i++)
            {
                CriteriaOperator column = Properties[i].Property;
                if (ReferenceEquals(column, property) || (!(column is null) && column.ToString() == text))
                {
                    return i;
                }
            }

            OperandProperty operand = property as OperandProperty;
            return operand is not null ? IndexOf(operand.PropertyName) : -1;
        }

        private List<ViewRecord> Query()
        {
            // Filters, column values, groups and sorting are all worked out in memory over the
            // loaded objects through CriteriaEvaluator, whereas XPO has the database compute the
            // view's rows.
            List<PersistentBase> objects = Session.LoadObjects(Session.GetClassInfo(ObjectType), criteria)
                .Where(o => CriteriaEvaluator.Fit(criteria, o)).ToList();
            List<ViewProperty> columns = Properties.ToList();
            List<object[]> values = new List<object[]>();
            if (columns.Any(c => c.Group))
            {
                List<KeyValuePair<object[], List<PersistentBase>>> groups = new List<KeyValuePair<object[], List<PersistentBase>>>();
                foreach (PersistentBase obj in objects)
                {
                    object[] key = columns.Select(c => c.Group ? CriteriaEvaluator.Evaluate(c.Property, obj) : null).ToArray();
                    KeyValuePair<object[], List<PersistentBase>> group = groups.FirstOrDefault(g => SameKey(g.Key, key));
                    if (group.Key == null)
                    {
                        group = new KeyValuePair<object[], List<PersistentBase>>(key, new List<PersistentBase>());
                        groups.Add(group);
                    }

                    group.Value.Add(obj);
                }

                foreach (KeyValuePair<object[], List<PersistentBase>> group in groups)
                {
                    values.Add(columns.Select((c, i) => c.Group ? group.Key[i] : CriteriaEvaluator.EvaluateOnSet(c.Property, group.Value)).ToArray());
                }
            }
            else
            {
                foreach (PersistentBase obj in objects)
                {
                    values.Add(columns.Select(c => CriteriaEvaluator.Evaluate(c.Property, obj)).ToArray());
                }
            }

            IComparer<object> comparer = Comparer<object>.Create(CriteriaEvaluator.Compare);
            IOrderedEnumerable<object[]> ordered = null;
            for (int i = 0; i < columns.Count; i++)
            {
                if (columns[i].Sorting == SortDirection.None)
                {
                    continue;
                }

                int column = i;
                bool descending = columns[i].Sorting == SortDirection.Descending;
                if (ordered == null)
                {
                    ordered = descending ? values.OrderByDescending(v => v[column], comparer) : values.OrderBy(v => v[column], comparer);
                }
                else
                {
                    ordered = descending ? ordered.ThenByDescending(v => v[column], comparer) : ordered.ThenBy(v => v[column], comparer);
                }
            }

            return (ordered ?? (IEnumerable<object[]>)values).Select(v => new ViewRecord(this, v)).ToList();
        }

        private static bool SameKey(object[] left, object[] right)
        {
            for (int i = 0; i < left.Length; i++)
            {
                if (CriteriaEvaluator.Compare(left[i], right[i]) != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
