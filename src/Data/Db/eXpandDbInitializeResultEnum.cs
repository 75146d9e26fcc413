/*
 * Result of ExpandDb.Initialize, which in practice returns only Error or Started.
 */
namespace Expand.Data.Db
{
    public enum eXpandDbInitializeResultEnum
    {
        Error = 0,
        UpgradeRequired = 1,
        Started = 2
    }
}
