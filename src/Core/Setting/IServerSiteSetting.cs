namespace Expand.Core.Setting
{
    /// <summary>
    /// The host's server/site configuration.
    /// </summary>
    public interface IServerSiteSetting
    {
        /// <summary>
        /// The database connection string handed to the XPO connection provider.
        /// </summary>
        string ConnectionString { get; }
    }
}
