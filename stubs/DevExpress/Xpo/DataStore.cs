// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// The SQLite data store, the data layers and the connection helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Metadata;
using Microsoft.Data.Sqlite;

namespace DevExpress.Xpo.DB.Helpers
{
    /// <summary>The project imports this namespace without using a type from it.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Xpo.DB.Exceptions
{
    /// <summary>The database could not be opened; InnerException is the driver's exception. The
    /// stand-in does not raise it: the provider's own exception comes through unwrapped.</summary>
    public class UnableToOpenDatabaseException : Exception
    {
        public UnableToOpenDatabaseException(string connectionString, Exception innerException)
            : base("Unable to open database. Connection string: '" + connectionString + "'; Error: '" + innerException.Message + "'", innerException)
        {
        }
    }

    /// <summary>A table or column is missing and the store may not create it.</summary>
    public class SchemaCorrectionNeededException : Exception
    {
        public SchemaCorrectionNeededException(string message)
            : base(message)
        {
        }
    }

    /// <summary>Creating a table, column or index failed.</summary>
    public class UnableToCreateDBObjectException : Exception
    {
        public UnableToCreateDBObjectException(string objectName, string sql, Exception innerException)
            : base("Unable to create '" + objectName + "'. Sql: '" + sql + "'; Error: '" + innerException.Message + "'", innerException)
        {
        }
    }
}

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption
    {
        DatabaseAndSchema,
        SchemaOnly,
        None,
        SchemaAlreadyExists,
        DatabaseOnly
    }

    public enum SortingDirection
    {
        Ascending,
        Descending
    }

    /// <summary>A storage provider behind a data layer.</summary>
    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>Named only (the project compares provider types with it); this stand-in stores in SQLite.</summary>
    public class MSSqlConnectionProvider
    {
        private MSSqlConnectionProvider()
        {
        }
    }

    /// <summary>The SQLite store: pooled connections used under a lock (one held through a transaction), tables created on demand when allowed.</summary>
    internal sealed class SQLiteConnectionProvider : IDataStore
    {
        private readonly string connectionString;
        private readonly object sync = new object();
        private readonly Dictionary<string, HashSet<string>> knownColumns = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> knownIndexes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, string> typeNames = new Dictionary<int, string>();
        private readonly Dictionary<string, int> typeIds = new Dictionary<string, int>();
        private readonly bool inMemory;
        private SqliteConnection heldConnection;
        private SqliteTransaction transaction;

        public SQLiteConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            this.connectionString = connectionString;
            AutoCreateOption = autoCreateOption;
            try
            {
                SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(connectionString);
                inMemory = builder.DataSource == ":memory:" || builder.Mode == SqliteOpenMode.Memory;
            }
            catch (ArgumentException)
            {
                // Reported by the provider itself when a connection is opened.
            }
        }

        public AutoCreateOption AutoCreateOption { get; }

        /// <summary>Changes whenever cached schema knowledge is dropped (after a rollback).</summary>
        internal int SchemaGeneration { get; private set; }

        /// <summary>
        /// SchemaAlreadyExists and DatabaseOnly both give false here, so a missing table or column
        /// still throws SchemaCorrectionNeededException, unlike XPO, where SchemaAlreadyExists
        /// skips the schema check altogether.
        /// </summary>
        private bool CanCreateSchema => AutoCreateOption == AutoCreateOption.DatabaseAndSchema || AutoCreateOption == AutoCreateOption.SchemaOnly;

        /// <summary>Runs raw SQL and returns the first column of the first row (an INT column as int).</summary>
        internal object ExecuteScalar(string sql)
        {
            return Run(sql, null, command =>
            {
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return null;
                    }

                    object value = reader.GetValue(0);
                    string declared = (reader.GetDataTypeName(0) ?? string.Empty).ToUpperInvariant();
                    if (value is long)
                    {
                        long number = (long)value;
                        if (declared == "BIT")
                        {
                            return number != 0;
                        }

                        if (!declared.Contains("BIGINT") && number >= int.MinValue && number <= int.MaxValue)
                        {
                            return (int)number;
                        }
                    }
                    else if (value is string && declared == "DATETIME")
                    {
                        return Mapping.FromDb(value, typeof(DateTime));
                    }

                    return value;
                }
            });
        }

        /// <summary>Runs raw SQL and returns the number of rows changed.</summary>
        internal int ExecuteNonQuery(string sql)
        {
            return Run(sql, null, command => command.ExecuteNonQuery());
        }

        /// <summary>Opens a connection once, so that connection errors surface.</summary>
        internal void Connect()
        {
            Run<object>(null, null, command => null);
        }

        internal List<object[]> Select(string sql, IList<object> args, out string[] columns)
        {
            string[] names = null;
            List<object[]> rows = Run(sql, args, command =>
            {
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    names = new string[reader.FieldCount];
                    for (int i = 0; i < names.Length; i++)
                    {
                        names[i] = reader.GetName(i);
                    }

                    List<object[]> result = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        result.Add(row);
                    }

                    return result;
                }
            });
            columns = names;
            return rows;
        }

        internal int Execute(string sql, IList<object> args)
        {
            return Run(sql, args, command => command.ExecuteNonQuery());
        }

        /// <summary>Runs an INSERT and returns the rowid it assigned.</summary>
        internal long ExecuteInsert(string sql, IList<object> args)
        {
            return Run(sql + "; SELECT last_insert_rowid()", args, command => (long)command.ExecuteScalar());
        }

        /// <summary>Takes the store lock and starts a database transaction on one connection; the lock is held until commit or rollback.</summary>
        internal void BeginTransaction()
        {
            Monitor.Enter(sync);
            try
            {
                heldConnection = heldConnection ?? Open();
                transaction = heldConnection.BeginTransaction();
            }
            catch
            {
                Release();
                Monitor.Exit(sync);
                throw;
            }
        }

        internal void CommitTransaction()
        {
            try
            {
                transaction.Commit();
            }
            finally
            {
                EndTransaction();
            }
        }

        internal void RollbackTransaction()
        {
            try
            {
                transaction.Rollback();
            }
            finally
            {
                // Tables or type records created inside the transaction are gone again.
                knownColumns.Clear();
                knownIndexes.Clear();
                typeNames.Clear();
                typeIds.Clear();
                SchemaGeneration++;
                EndTransaction();
            }
        }

        /// <summary>Checks that the tables and columns exist; creates what is missing (in one transaction) when the option allows, else throws.</summary>
        internal void EnsureSchema(IEnumerable<DBTable> tables)
        {
            lock (sync)
            {
                bool ownTransaction = false;
                try
                {
                    foreach (DBTable table in tables)
                    {
                        HashSet<string> columns = GetColumns(table.Name);
                        List<string> statements = new List<string>();
                        if (columns.Count == 0)
                        {
                            RequireCreate("Table '" + table.Name + "' does not exist.");
                            statements.Add("CREATE TABLE " + Quote(table.Name) + " (" + string.Join(", ", table.Columns.Select(c => Quote(c.Name) + " " + c.SqlType)) + ")");
                        }
                        else
                        {
                            foreach (DBColumn column in table.Columns.Where(c => !columns.Contains(c.Name)))
                            {
                                RequireCreate("Column '" + column.Name + "' of table '" + table.Name + "' does not exist.");
                                statements.Add("ALTER TABLE " + Quote(table.Name) + " ADD COLUMN " + Quote(column.Name) + " " + column.SqlType);
                            }
                        }

                        if (CanCreateSchema)
                        {
                            foreach (DBIndex index in table.Indexes.Where(i => !knownIndexes.Contains(i.Name)))
                            {
                                statements.Add("CREATE " + (index.IsUnique ? "UNIQUE " : string.Empty) + "INDEX IF NOT EXISTS " + Quote(index.Name)
                                    + " ON " + Quote(table.Name) + " (" + Quote(index.Column) + ")");
                            }
                        }

                        if (statements.Count > 0 && transaction == null)
                        {
                            BeginTransaction();
                            ownTransaction = true;
                        }

                        foreach (string sql in statements)
                        {
                            try
                            {
                                Execute(sql, null);
                            }
                            catch (SqliteException ex)
                            {
                                throw new UnableToCreateDBObjectException(table.Name, sql, ex);
                            }
                        }

                        foreach (DBColumn column in table.Columns)
                        {
                            columns.Add(column.Name);
                        }

                        if (CanCreateSchema)
                        {
                            knownIndexes.UnionWith(table.Indexes.Select(i => i.Name));
                        }
                    }

                    if (ownTransaction)
                    {
                        ownTransaction = false;
                        CommitTransaction();
                    }
                }
                finally
                {
                    if (ownTransaction)
                    {
                        RollbackTransaction();
                    }
                }
            }
        }

        /// <summary>The XPObjectType id of a class, recorded on first use.</summary>
        internal int GetObjectTypeId(Type type)
        {
            lock (sync)
            {
                LoadObjectTypes();
                int id;
                if (typeIds.TryGetValue(type.FullName, out id))
                {
                    return id;
                }

                id = (int)ExecuteInsert("INSERT INTO \"XPObjectType\" (\"TypeName\", \"AssemblyName\") VALUES (@p0, @p1)", new object[] { type.FullName, type.Assembly.GetName().Name });
                typeIds[type.FullName] = id;
                typeNames[id] = type.FullName;
                return id;
            }
        }

        /// <summary>The class name recorded for an XPObjectType id, or null.</summary>
        internal string GetObjectTypeName(int id)
        {
            lock (sync)
            {
                string name;
                if (!typeNames.TryGetValue(id, out name))
                {
                    typeNames.Clear();
                    typeIds.Clear();
                    LoadObjectTypes();
                    typeNames.TryGetValue(id, out name);
                }

                return name;
            }
        }

        internal List<KeyValuePair<int, string>> GetObjectTypes()
        {
            lock (sync)
            {
                LoadObjectTypes();
                return typeNames.ToList();
            }
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private void LoadObjectTypes()
        {
            if (typeIds.Count > 0)
            {
                return;
            }

            DBTable table = new DBTable("XPObjectType");
            table.AddColumn("OID", "INTEGER PRIMARY KEY AUTOINCREMENT");
            table.AddColumn("TypeName", "NVARCHAR(254)");
            table.AddColumn("AssemblyName", "NVARCHAR(254)");
            table.AddIndex("TypeName", true);
            EnsureSchema(new[] { table });
            string[] columns;
            foreach (object[] row in Select("SELECT \"OID\", \"TypeName\" FROM \"XPObjectType\"", null, out columns))
            {
                int id = Convert.ToInt32(row[0], CultureInfo.InvariantCulture);
                string name = Convert.ToString(row[1], CultureInfo.InvariantCulture);
                typeIds[name] = id;
                typeNames[id] = name;
            }
        }

        private HashSet<string> GetColumns(string table)
        {
            HashSet<string> columns;
            if (!knownColumns.TryGetValue(table, out columns))
            {
                columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                string[] names;
                foreach (object[] row in Select("PRAGMA table_info(" + Quote(table) + ")", null, out names))
                {
                    columns.Add(Convert.ToString(row[Array.IndexOf(names, "name")], CultureInfo.InvariantCulture));
                }

                knownColumns[table] = columns;
            }

            return columns;
        }

        private void RequireCreate(string message)
        {
            if (!CanCreateSchema)
            {
                throw new SchemaCorrectionNeededException(message);
            }
        }

        /// <summary>Runs a command under the lock, on the transaction's connection or on a pooled one.</summary>
        private T Run<T>(string sql, IList<object> args, Func<SqliteCommand, T> action)
        {
            lock (sync)
            {
                bool owned = heldConnection == null;
                SqliteConnection connection = owned ? Open() : heldConnection;
                try
                {
                    if (sql == null)
                    {
                        return action(null);
                    }

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = sql;
                        if (args != null)
                        {
                            for (int i = 0; i < args.Count; i++)
                            {
                                command.Parameters.AddWithValue("@p" + i.ToString(CultureInfo.InvariantCulture), Mapping.ToDb(args[i]));
                            }
                        }

                        return action(command);
                    }
                }
                finally
                {
                    if (owned && !inMemory)
                    {
                        connection.Dispose();
                    }
                    else if (owned)
                    {
                        heldConnection = connection;
                    }
                }
            }
        }

        private SqliteConnection Open()
        {
            SqliteConnection connection = null;
            try
            {
                connection = new SqliteConnection(connectionString);
                connection.Open();
                return connection;
            }
            catch (Exception ex) when (ex is SqliteException || ex is ArgumentException || ex is InvalidOperationException)
            {
                connection?.Dispose();
                throw;
            }
        }

        private void EndTransaction()
        {
            transaction.Dispose();
            transaction = null;
            Release();
            Monitor.Exit(sync);
        }

        private void Release()
        {
            if (!inMemory && heldConnection != null)
            {
                heldConnection.Dispose();
                heldConnection = null;
            }
        }
    }
}

namespace DevExpress.Xpo
{
    /// <summary>Creates connection providers.</summary>
    public static class XpoDefault
    {
        /// <summary>A SQLite store for a connection string such as "Data Source=expand.db".</summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            // The connection string goes to the SQLite store as it is, so every string gives a
            // SQLite store, unlike XPO, which picks the provider named by the string's XpoProvider
            // entry.
            return new SQLiteConnectionProvider(connectionString, autoCreateOption);
        }

        /// <summary>The store keeps one connection, so the connection string is returned unchanged.</summary>
        public static string GetConnectionPoolString(string connectionString, int poolSize, int maxConnections)
        {
            // poolSize and maxConnections are ignored here, unlike XPO, where the returned string
            // makes GetConnectionProvider build a pool of connection providers.
            return connectionString;
        }
    }

    /// <summary>Connects sessions to a data store and a metadata dictionary.</summary>
    public interface IDataLayer
    {
        XPDictionary Dictionary { get; }
    }

    /// <summary>The data layer the sessions use: the store plus which classes' tables are known to exist.</summary>
    public abstract class BaseDataLayer : IDataLayer
    {
        private readonly HashSet<XPClassInfo> ensured = new HashSet<XPClassInfo>();
        private readonly Dictionary<int, XPClassInfo> objectTypes = new Dictionary<int, XPClassInfo>();
        private int ensuredGeneration;
        private int typesGeneration;

        protected BaseDataLayer(XPDictionary dictionary, IDataStore provider)
        {
            Dictionary = dictionary;
            // Any provider other than this SQLite store throws ArgumentException here, unlike XPO,
            // whose data layers accept any IDataStore.
            Store = provider as SQLiteConnectionProvider
                ?? throw new ArgumentException("Only the SQLite connection provider is supported.", nameof(provider));
        }

        public XPDictionary Dictionary { get; }

        internal SQLiteConnectionProvider Store { get; }

        /// <summary>Makes sure the tables of a class (and its link tables) exist.</summary>
        internal void EnsureClass(XPClassInfo classInfo)
        {
            lock (ensured)
            {
                if (ensuredGeneration != Store.SchemaGeneration)
                {
                    ensured.Clear();
                    ensuredGeneration = Store.SchemaGeneration;
                }

                if (ensured.Contains(classInfo))
                {
                    return;
                }
            }

            Store.EnsureSchema(Mapping.BuildSchema(new[] { classInfo }));
            lock (ensured)
            {
                ensured.Add(classInfo);
            }
        }

        /// <summary>The class recorded under an XPObjectType id, or null when unknown.</summary>
        internal XPClassInfo ResolveObjectType(int id)
        {
            lock (objectTypes)
            {
                if (typesGeneration != Store.SchemaGeneration)
                {
                    objectTypes.Clear();
                    typesGeneration = Store.SchemaGeneration;
                }

                XPClassInfo classInfo;
                if (objectTypes.TryGetValue(id, out classInfo))
                {
                    return classInfo;
                }
            }

            string name = Store.GetObjectTypeName(id);
            XPClassInfo found = name == null ? null : Dictionary.FindClassInfo(name);
            if (found != null)
            {
                lock (objectTypes)
                {
                    objectTypes[id] = found;
                }
            }

            return found;
        }
    }

    /// <summary>A data layer with its own reflection dictionary.</summary>
    public class SimpleDataLayer : BaseDataLayer
    {
        public SimpleDataLayer(IDataStore provider)
            : base(new ReflectionDictionary(), provider)
        {
        }

        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider)
            : base(dictionary, provider)
        {
        }
    }

    /// <summary>A data layer shared by sessions on several threads; the store serialises access.</summary>
    public class ThreadSafeDataLayer : BaseDataLayer
    {
        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider)
            : base(dictionary, provider)
        {
        }
    }
}
