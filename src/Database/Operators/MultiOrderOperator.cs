/*
 * Combines several OrderOperator entries into one ORDER BY clause for the query builder. Each
 * field is backtick-quoted and marked ascending or descending, in the order given.
 */
using System.Linq;

namespace Database.Operators
{
    /// <summary>
    /// A MultiOrderOperator defines a combination of OrderOperators.
    /// It can be used as an SQL operator for sorting the result of a query.
    /// </summary>
    /// <example>
    /// var limit = new MultiOrderOperator(new OrderOperator{field = "x1", descending = true},
    ///                                    new OrderOperator{field = "y1", descending = false});
    /// </example>
    public class MultiOrderOperator : QueryOperator
    {
        #region Public Fields

        public OrderOperator[] operators;

        #endregion

        public MultiOrderOperator(params OrderOperator[] operators)
        {
            // The array is kept as passed, so later changes to it show up in ToString.
            this.operators = operators;
        }

        /// <summary>
        /// Combine the SQL operators into one string.
        /// </summary>
        public override string ToString()
        {
            // Count the number of ops
            int count = operators.Length;

            // Init our output strings array
            string[] ops = new string[count];

            // Convert each op into string
            for (int i = 0; i < count; i++)
            {
                OrderOperator op = operators[i];
                // Earlier entries take priority in the sort. Example: x1 descending and y1
                // ascending give `x1` DESC, `y1` ASC.
                ops[i] = string.Format("`{0}` {1}", op.field, op.descending ? "DESC" : "ASC");
            }

            // Concatenate the output strings into one
            string strs = ops.Aggregate((a, b) => string.Format("{0}, {1}", a, b));
            return string.Format("ORDER BY {0}", strs);
        }
    }
}
