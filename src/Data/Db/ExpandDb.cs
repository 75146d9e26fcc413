/*
 * Owns the XPO connection for the application. Construction registers BaseObject's class metadata
 * and runs Initialize. Initialize probes the database through a throwaway session, records its
 * version, then clears the cached store and layer so the next DataLayer read builds the shared
 * thread-safe layer. Datastore, DataLayer and DataObjectDictionary are created lazily on first
 * read and kept in fields. When the probe finds the database missing or the schema needing
 * correction, the retry goes through DataLayer, whose store may create both. GetSession and
 * GetSystemSession build sessions on whatever DataLayer currently holds.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using Microsoft.Extensions.Logging;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using Expand.Core;
using Expand.Core.Setting;
using Expand.Data.Db.CustomFunctions;
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Data.Db
{
    public class ExpandDb
    {
        ExpandDictionary dataObjectDictionary;
        /// <summary>
        /// Copied from the configuration once; it is checked each time a new data layer is built.
        /// </summary>
        bool updateSchema;
        IDataStore dataStore;
        ThreadSafeDataLayer dataLayer;
        string connectionString;
        ILogger<ExpandDb> logger;
        /// <summary>
        /// Set by the connection probe from GetDbVersion: the stored version, 0 when absent, or -1
        /// when the read fails.
        /// </summary>
        long currentDbVersion;
        long currentAppVersion;
        IeXpandDbConfiguration config;
        /// <summary>
        /// lastError and lastException hold the latest failure recorded by SetError; each call
        /// overwrites both.
        /// </summary>
        string lastError;
        Exception lastException;

        public ExpandDb(ILogger<ExpandDb> Logger, IeXpandDbConfiguration Config)
        {
            logger = Logger;
            config = Config;
            connectionString = config.Setting.ConnectionString;
            updateSchema = config.UpdateSchema;
            // Filled before Initialize, because the layer built there is created from this
            // dictionary.
            DataObjectDictionary.AddClassInfos<BaseObject>();
            // The returned status is not kept, so a failure shows only in the log and in
            // lastError.
            Initialize();
        }

        public IeXpandDbConfiguration Config => config;

        public IDataStore Datastore
        {
            get
            {
                if (dataStore == null)
                    dataStore = GetDatastore();
                return dataStore;
            }
        }

        public ThreadSafeDataLayer DataLayer
        {
            get
            {
                if (dataLayer == null)
                {
                    // Built once and cached; within this class only ResetDatastore clears it for a
                    // rebuild.
                    dataLayer = DatalayerHelper.GetDataLayer(Datastore, DataObjectDictionary);
                    logger?.LogDebug("DataLayer Created");

                    using (UnitOfWork uow = new UnitOfWork(dataLayer))
                    {
                        // Schema update and object-type records run only on the read that creates
                        // the layer, covering the persistent classes in BaseObject's assembly.
                        if (updateSchema)
                        {
                            logger?.LogDebug("Update Schema");
                            uow.UpdateSchema(typeof(BaseObject).Assembly);
                            logger?.LogDebug("Create ObjectType Records");
                            uow.CreateObjectTypeRecords(typeof(BaseObject).Assembly);
                        }

                        // The callback goes through GetSession, so it reads DataLayer when called
                        // instead of capturing this particular layer.
                        DataModule.OnCreateSession = userId => GetSession(userId);
                    }
                }

                return dataLayer;
            }
        }

        public ExpandSession GetSystemSession()
        {
            return new ExpandSession(DataLayer);
        }

        public ExpandSession GetSession(int UserId)
        {
            return new ExpandSession(UserId, DataLayer);
        }

        public ExpandSession GetSession(string UserId)
        {
            int intUserId = 0;
            // For example "42" gives user 42, while "" or "abc" throws rather than falling back to
            // 0.
            if (!int.TryParse(UserId, out intUserId))
                throw new InvalidOperationException($"GetSession UserId is not a valid integer");
            return GetSession(intUserId);
        }

        internal int GetDbVersion(UnitOfWork Session)
        {
            bool Beta = false;
            return GetDbVersion(Session, Beta);
        }

        /// <summary>
        /// Reads DBVersion, or DBBetaVersion when Beta is set, from the settings row with ID 1. A
        /// query failure is swallowed and returns 0, as does a null or DBNull value. A value that
        /// is not a boxed int makes the unboxing throw, which is logged and returns -1.
        /// </summary>
        internal int GetDbVersion(UnitOfWork Session, bool Beta)
        {
            try
            {
                object oDbVer = null;
                try
                {
                    if (Beta)
                        oDbVer = Session.ExecuteScalar("SELECT DBBetaVersion FROM tblSettings WHERE ID=1");
                    else
                        oDbVer = Session.ExecuteScalar("SELECT DBVersion FROM tblSettings WHERE ID=1");
                }
                catch (Exception)
                {
                }

                if (oDbVer != null && !oDbVer.Equals(DBNull.Value))
                    return (int)oDbVer;
                else
                    return 0;
            }
            catch (SchemaCorrectionNeededException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                logger?.LogInformation("Error Occurred: " + ex.ToFullMessage());
                return -1;
            }
        }

        UnitOfWork GetConnection()
        {
            // The counter is raised before each attempt, so the loop makes at most four tries.
            int lOuterLoop = 0;
            AutoCreateOption autoCreateOption = AutoCreateOption.None;
            UnitOfWork Session = null;
            while (lOuterLoop <= 3)
            {
                lOuterLoop = lOuterLoop + 1;
                try
                {
                    IDataLayer dataLayer;
                    // The first attempt uses a SimpleDataLayer whose store creates nothing; only
                    // after a missing database or schema error does a retry use the shared layer.
                    if (autoCreateOption == AutoCreateOption.DatabaseAndSchema)
                        dataLayer = DataLayer;
                    else
                        dataLayer = new SimpleDataLayer(GetDatastore(autoCreateOption));
                    Session = new UnitOfWork(dataLayer);
                    // GetDbVersion absorbs its own query errors, so the catches below see failures
                    // from building the layer or from opening and rolling back this empty
                    // transaction, which commits nothing.
                    Session.BeginTransaction();
                    Session.RollbackTransaction();
                    currentDbVersion = GetDbVersion(Session);
                }
                catch (UnableToOpenDatabaseException ex)
                {
                    SqlException sqlEx = (SqlException)ex.InnerException;
                    switch (sqlEx.Number)
                    {
                        case 2: // Cannot connect to server
                        case 53:// Network Error
                            SetError("Unable to connect to server", sqlEx);
                            break;
                        case 547: // Constraint error
                        case 2627: // Unique constraint error
                        case 2601:
                            SetError("Sql Server Error Occurred", sqlEx);
                            break;
                        case 4060: // Invalid database name
                            // Within this switch, only a missing database changes how the next
                            // attempt connects.
                            autoCreateOption = AutoCreateOption.DatabaseAndSchema;
                            break;
                        case 10054: // existing connection removed
                            SetError("Connection Refused", sqlEx);
                            break;
                        case 18452: // invalid login
                            SetError("Invalid login credentials", sqlEx);
                            break;
                        case 18456:
                            // Use does not have correct permission level
                            SetError("Invalid login credentials", sqlEx);
                            break;
                        default:
                            SetError("Unknown error with SQL Server", sqlEx);
                            break;
                    }
                    // Every SQL error number leads to another attempt while tries remain.
                    continue;
                }
                catch (SchemaCorrectionNeededException)
                {
                    autoCreateOption = AutoCreateOption.DatabaseAndSchema;
                    continue;
                }
                catch (UnableToCreateDBObjectException ex)
                {
                    SetError("Cannot create database", ex);
                    // A creation failure or any other exception ends the attempts at once with
                    // null.
                    return null;
                }
                catch (Exception ex)
                {
                    SetError("An Error Occurred", ex);
                    return null;
                }
                return Session;
            }

            // A successful attempt returns the session from inside the loop, so reaching here
            // means the fourth attempt also failed and the loop ran out.
            return null;
        }

        void SetError(string Message, Exception Ex)
        {
            // Only Ex.Message is logged, not inner exceptions.
            logger?.LogError(Message + ", Exception: " + Ex.Message);
            lastError = Message;
            lastException = Ex;
        }

        /// <summary>
        /// Returns Error when no probe session could be made, and otherwise Started;
        /// UpgradeRequired is never returned here.
        /// </summary>
        public eXpandDbInitializeResultEnum Initialize()
        {
            logger?.LogInformation("Initializing Upgrade Provider");

            UnitOfWork Session = GetConnection();
            if (Session == null)
                return eXpandDbInitializeResultEnum.Error;

            logger?.LogInformation("Current Db Version: " + currentDbVersion.ToString());
            currentAppVersion = CommonModule.GetVersionNumber<ExpandDb>();

            // Registered before the shared layer and its sessions are built, so criteria in those
            // sessions can use DistinctCount.
            DistinctCountFunction.Register();
            logger?.LogInformation("Starting DB Layer");

            Session.Dispose();

            // Discards any store or layer built during the probe, so the layer used from here on
            // comes from a fresh DatabaseAndSchema store.
            ResetDatastore();
            // Reading DataLayer rebuilds the layer and, when updateSchema is set, updates the
            // schema before data initialisation runs.
            Session = new UnitOfWork(DataLayer);
            DbDataInitializer.InitializeDB(Session, null);


            logger?.LogInformation("DB Layer intitialised and ready");
            return eXpandDbInitializeResultEnum.Started;
        }

        /// <summary>
        /// With no argument the store may create the database and schema; the probe passes None to
        /// avoid that.
        /// </summary>
        IDataStore GetDatastore(AutoCreateOption SchemaType = AutoCreateOption.DatabaseAndSchema)
        {
            return XpoDefault.GetConnectionProvider(XpoDefault.GetConnectionPoolString(connectionString, 8, 10), SchemaType);
        }

        void ResetDatastore()
        {
            dataStore = null;
            dataLayer = null;
        }

        /// <summary>
        /// Created on first read and never reset, so it survives ResetDatastore and is reused by
        /// every rebuilt layer.
        /// </summary>
        public ExpandDictionary DataObjectDictionary
        {
            get
            {
                if (dataObjectDictionary == null)
                    dataObjectDictionary = new ExpandDictionary();
                return dataObjectDictionary;

            }
        }
    }
}
