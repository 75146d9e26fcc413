namespace Expand.Data.Objects
{
    /// <summary>
    /// Values of Agreement.Category (the TypeID column).
    /// </summary>
    public static class AgreementCategoryEnum
    {
        /// <summary>
        /// The category of call plans (CallPlan sets it on construction).
        /// </summary>
        public const int CallPlan = 1;
    }
}
