/*
 * Configuration passed to ExpandDb. It wraps a server setting, and UpdateSchema is always true
 * because nothing changes the field after its initialiser.
 */
using Expand.Core.Setting;

namespace Expand.Data.Db
{
    public class eXpandDbSetting : IeXpandDbConfiguration
    {
        private IServerSiteSetting setting;
        private bool updateSchema = true;

        public eXpandDbSetting(IServerSiteSetting Setting)
        {
            setting = Setting;
        }

        public IServerSiteSetting Setting => setting;

        public bool UpdateSchema => updateSchema;
    }
}
