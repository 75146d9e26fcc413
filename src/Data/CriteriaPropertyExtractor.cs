/*
 * Collects the distinct property names referenced anywhere in a DevExpress criteria tree, ignoring
 * names that begin with "Parameters". ProcessFields creates a fresh extractor for each call and
 * lets the base visitor's Process walk the tree. The walk calls the Visit override on every
 * property operand, and the gathered set is returned as a list in no guaranteed order.
 */
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Expand.Data
{
    public class CriteriaPropertyExtractor : ClientCriteriaVisitorBase
    {
        private HashSet<string> fFields;
        public HashSet<string> Fields
        {
            get
            {
                if (this.fFields == null)
                {
                    this.fFields = new HashSet<string>();
                }
                return this.fFields;
            }
        }

        protected override CriteriaOperator Visit(OperandProperty operand)
        {
            // A property such as "Parameters.Start" is skipped, and a name met twice is stored
            // only once.
            if ((!this.Fields.Contains(operand.PropertyName) & !operand.PropertyName.StartsWith("Parameters")))
            {
                this.Fields.Add(operand.PropertyName);
            }
            return base.Visit(operand);
        }

        public static List<string> ProcessFields(CriteriaOperator criteria)
        {
            CriteriaPropertyExtractor criteriaPropertyExtractor = new CriteriaPropertyExtractor();
            criteriaPropertyExtractor.Process(criteria);
            return criteriaPropertyExtractor.Fields.ToList();
        }
    }
}
