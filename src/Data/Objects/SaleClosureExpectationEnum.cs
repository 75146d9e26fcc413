/*
 * Values rise in steps of 10. No member is 0, so a default value has no name.
 */
namespace Expand.Data.Objects
{
    public enum SaleClosureExpectationEnum
    {
        ThisWeek = 10,
        NextWeek = 20,
        ThisMonth = 30,
        ThisQtr = 40,
        ThisYear = 50,
        Longer = 60
    }
}
