// Stand-in for the DevExpress criteria language (custom function interfaces): only the members this project calls.
using System;

namespace DevExpress.Data.Filtering
{
    /// <summary>A function registered with CriteriaOperator.RegisterCustomFunction and called by name in criteria.</summary>
    public interface ICustomFunctionOperator
    {
        string Name { get; }
        object Evaluate(params object[] operands);
        Type ResultType(params Type[] operands);
    }

    public interface ICustomFunctionOperatorBrowsable : ICustomFunctionOperator
    {
        FunctionCategory Category { get; }
        string Description { get; }
        bool IsValidOperandCount(int count);
        bool IsValidOperandType(int operandIndex, int operandCount, Type type);
        int MaxOperandCount { get; }
        int MinOperandCount { get; }
    }

    public interface ICustomFunctionOperatorFormattable : ICustomFunctionOperator
    {
        string Format(Type providerType, params string[] operands);
    }

    public enum FunctionCategory
    {
        DateTime,
        Logical,
        Math,
        Text,
        All
    }
}
