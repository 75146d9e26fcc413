/*
 * Lower non-zero numbers mean more likely: MostLikely is 10 and Unlikely is 30, while None is 0.
 */
namespace Expand.Data.Objects
{
    public enum SaleConfidenceLevelEnum
    {
        None = 0,
        MostLikely = 10,
        Likely = 20,
        Unlikely = 30
    }
}
