// Stand-in for DevExpress.Data.Linq (criteria to LINQ): only the members this project calls.
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Linq
{
    /// <summary>Turns criteria into a LINQ predicate body that evaluates the criteria in memory.</summary>
    public class CriteriaToExpressionConverter
    {
        /// <summary>A boolean expression calling CriteriaEvaluator.Fit(criteria, parameter).</summary>
        public Expression Convert(ParameterExpression parameter, CriteriaOperator criteria)
        {
            var fit = typeof(CriteriaEvaluator).GetMethod(nameof(CriteriaEvaluator.Fit));
            return Expression.Call(fit, Expression.Constant(criteria, typeof(CriteriaOperator)), Expression.Convert(parameter, typeof(object)));
        }
    }
}
