/*
 * Adds a DistinctCount criteria function to XPO. It takes exactly one operand of any type, reports
 * an Int32 result, and exists only as SQL text: for MSSqlConnectionProvider it becomes
 * Count(distinct x), and for any other provider it becomes the literal 0. A single static instance
 * is what Register adds and Unregister removes.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

namespace Expand.Data.Db.CustomFunctions
{
    class DistinctCountFunction : ICustomFunctionOperator, ICustomFunctionOperatorBrowsable, ICustomFunctionOperatorFormattable
    {
        /// <summary>
        /// The same object goes to both register and unregister, so a removal matches what was
        /// added.
        /// </summary>
        static DistinctCountFunction Instance = new DistinctCountFunction();

        public static void Register()
        {
            // Registering a name twice throws, and every Initialize (each ExpandDb) calls this.
            CriteriaOperator.UnregisterCustomFunction(Instance);
            CriteriaOperator.RegisterCustomFunction(Instance);
        }

        public static void Unregister()
        {
            CriteriaOperator.UnregisterCustomFunction(Instance);
        }

        public object Evaluate(params object[] operands)
        {
            // In-memory evaluation always throws, so criteria that use this function must be
            // translated to SQL.
            throw new NotSupportedException();
        }

        public string Name => "DistinctCount";

        public Type ResultType(params Type[] operands)
        {
            return typeof(Int32);
        }

        # region "Optional part"
        public FunctionCategory Category => FunctionCategory.Math;

        public string Description => "Distinct count function";

        public bool IsValidOperandCount(int count)
        {
            return count == 1;
        }

        public bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            // Any operand type passes; only the position and the operand count are checked.
            return operandIndex == 0 && operandCount == 1;
        }

        public int MaxOperandCount => 1;

        public int MinOperandCount => 1;
        #endregion

        # region "IHasFormatData Interface"
        #region IHasFormatData Members
        public string Format(Type providerType, params string[] operands)
        {
            // With no operands the SQL fragment is empty.
            if (operands == null || operands.Length == 0)
                return string.Empty;
            // This is an exact type comparison, so a provider class derived from
            // MSSqlConnectionProvider falls through to the 0 branch. Example: operand [Oid] gives
            // Count(distinct [Oid]).
            if (providerType == typeof(MSSqlConnectionProvider))
                return string.Format("Count(distinct {0})", operands[0]);
            return "0";
        }
        #endregion
        #endregion
    }
}
