/*
 * Gives ExpandDb its server setting, whose ConnectionString it reads, and the flag that decides
 * whether the schema is updated.
 */
using Expand.Core.Setting;

namespace Expand.Data.Db
{
    public interface IeXpandDbConfiguration
    {
        IServerSiteSetting Setting { get; }

        bool UpdateSchema { get; }
    }
}
