// Stand-in for the DevExpress criteria language (visitor base): only the members this project calls.
namespace DevExpress.Data.Filtering
{
    /// <summary>Walks a criteria tree and calls Visit(OperandProperty) for every property it contains.</summary>
    public abstract class ClientCriteriaVisitorBase
    {
        /// <summary>Visits every node of the criteria (null is allowed) and returns it.</summary>
        public CriteriaOperator Process(CriteriaOperator criteria)
        {
            Walk(criteria);
            // Gives back the criteria it was passed and drops whatever Visit returns; DevExpress's
            // ClientCriteriaVisitorBase instead returns a tree rebuilt from its Visit results, so
            // an override there can replace an operand.
            return criteria;
        }

        protected virtual CriteriaOperator Visit(OperandProperty theOperand)
        {
            return theOperand;
        }

        private void Walk(CriteriaOperator node)
        {
            switch (node)
            {
                case OperandProperty property:
                    Visit(property);
                    break;
                case BinaryOperator binary:
                    Walk(binary.LeftOperand);
                    Walk(binary.RightOperand);
                    break;
                case UnaryOperator unary:
                    Walk(unary.Operand);
                    break;
                case GroupOperator group:
                    WalkAll(group.Operands);
                    break;
                case InOperator inOperator:
                    Walk(inOperator.LeftOperand);
                    WalkAll(inOperator.Operands);
                    break;
                case FunctionOperator function:
                    WalkAll(function.Operands);
                    break;
                case ContainsOperator contains:
                    Walk(contains.CollectionProperty);
                    Walk(contains.Condition);
                    break;
                case AggregateOperand aggregate:
                    if (!aggregate.IsTopLevel)
                        Walk(aggregate.CollectionProperty);
                    Walk(aggregate.Condition);
                    Walk(aggregate.AggregatedExpression);
                    break;
                case JoinOperand join:
                    Walk(join.Condition);
                    Walk(join.AggregatedExpression);
                    break;
            }
        }

        private void WalkAll(System.Collections.Generic.IEnumerable<CriteriaOperator> nodes)
        {
            foreach (var node in nodes)
                Walk(node);
        }
    }
}
