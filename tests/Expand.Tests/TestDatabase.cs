using System;
using System.IO;
using DevExpress.Xpo;
using Expand.Core.Setting;
using Expand.Data;
using Expand.Data.Db;
using Expand.Data.Objects;
using Microsoft.Data.Sqlite;
using Xunit;

// The project keeps process-wide caches and host hooks in statics (DataModule, SecuritySystem,
// ExpandSession), so the tests run one at a time against one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Expand.Tests
{
    public class TestSiteSetting : IServerSiteSetting
    {
        public string ConnectionString { get; set; }
    }

    /// <summary>
    /// One database for the test run, brought up the way a host does it: ExpandDb on a new SQLite
    /// file creates the schema and seeds it, then the DataModule hooks are set.
    /// </summary>
    public class TestDatabase : IDisposable
    {
        public string FilePath { get; }

        public ExpandDb Db { get; }

        public int CurrentUserId { get; set; } = -1;

        public int AdminId { get; }

        public TestDatabase()
        {
            FilePath = Path.Combine(Path.GetTempPath(), "expand-tests-" + Guid.NewGuid().ToString("N") + ".db");
            TestSiteSetting site = new TestSiteSetting { ConnectionString = "Data Source=" + FilePath };
            Db = new ExpandDb(null, new eXpandDbSetting(site));
            DataModule.OnGetCurrentUserId = () => CurrentUserId;
            DataModule.OnGetSiteSetting = () => site;
            using (ExpandSession session = Db.GetSystemSession())
            {
                AdminId = session.FindObject<User>(User.Fields.Username == "admin").ID;
            }
        }

        /// <summary>
        /// A name no other test uses, since the tests share one database.
        /// </summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// A new dealer with the seeded dealer's status and category.
        /// </summary>
        public static Dealer NewDealer(UnitOfWork session, string name)
        {
            Dealer office = session.FindObject<Dealer>(Dealer.Fields.Code == "OFFICE");
            return new Dealer(session) { Code = name, TradingName = name, Status = office.Status, Category = office.Category };
        }

        /// <summary>
        /// Runs SQL on the database file itself, behind every session, with the values as the
        /// parameters $p0, $p1 and so on; returns the first column of the first row.
        /// </summary>
        public object Sql(string sql, params object[] values)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + FilePath))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        command.Parameters.AddWithValue("$p" + i, values[i]);
                    }
                    return command.ExecuteScalar();
                }
            }
        }

        public ExpandSession System() => Db.GetSystemSession();

        public ExpandSession Admin() => Db.GetSession(AdminId);

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            File.Delete(FilePath);
        }
    }

    [CollectionDefinition("db")]
    public class DatabaseCollection : ICollectionFixture<TestDatabase>
    {
    }
}
