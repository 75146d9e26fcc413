using System;
using Expand.Core.Setting;
using Expand.Data;
using Expand.Data.Db;
using Expand.Data.Objects;
using Expand.Security.Authentication;
using Microsoft.Extensions.Logging;

namespace Expand.Example
{
    /// <summary>
    /// The host's site setting: only the connection string is read by the data layer.
    /// </summary>
    public class SiteSetting : IServerSiteSetting
    {
        public string ConnectionString { get; set; }
    }

    /// <summary>
    /// Does the host's part: builds ExpandDb on a SQLite file (created, schema made and seeded when
    /// new), sets the DataModule hooks, signs a user in and prints what that user's session sees.
    /// Arguments: [database file] [username] [password]; defaults expand.db admin admin.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : "expand.db";
            string username = args.Length > 1 ? args[1] : "admin";
            string password = args.Length > 2 ? args[2] : "admin";

            SiteSetting site = new SiteSetting { ConnectionString = "Data Source=" + file };
            using ILoggerFactory loggerFactory = LoggerFactory.Create(builder => builder.AddSimpleConsole(options => options.SingleLine = true));
            ExpandDb db = new ExpandDb(loggerFactory.CreateLogger<ExpandDb>(), new eXpandDbSetting(site));

            int currentUserId = -1;
            DataModule.OnGetCurrentUserId = () => currentUserId;
            DataModule.OnGetSiteSetting = () => site;

            using (ExpandSession system = db.GetSystemSession())
            {
                if (!AuthenticationModule.ValidateUserPassword(system, username, password))
                {
                    Console.WriteLine($"Sign-in refused for '{username}'.");
                    return 1;
                }
                currentUserId = system.FindObject<User>(User.Fields.Username == username.ToLower()).ID;
            }
            Console.WriteLine($"Signed in as '{username}' (user {currentUserId}).");

            using (ExpandSession session = db.GetSession(currentUserId))
            {
                foreach (Dealer dealer in session.GetCollection<Dealer>())
                {
                    Console.WriteLine($"Dealer: {dealer.Code} {dealer.TradingName}");
                }
                foreach (SaleStatus status in session.GetCollection<SaleStatus>())
                {
                    Console.WriteLine($"Sale status: {status.Title}");
                }
                foreach (JobStatus status in session.GetCollection<JobStatus>())
                {
                    Console.WriteLine($"Job status: {status.Title}");
                }
            }
            return 0;
        }
    }
}
