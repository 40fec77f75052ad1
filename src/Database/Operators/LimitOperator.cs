/*
 * Renders a row limit as a LIMIT clause for the query builder.
 */
namespace Database.Operators
{
    /// <summary>
    /// The limit operator, to define how many rows should be retrieved.
    /// </summary>
    public class LimitOperator : QueryOperator
    {
        #region Public Fields

        /// <summary>
        /// The number of rows to retrieve.
        /// </summary>
        public int limit;

        #endregion

        public LimitOperator(int limit)
        {
            this.limit = limit;
        }

        /// <summary>
        /// Calls the corresponding SQL operator.
        /// </summary>
        public override string ToString()
        {
            // With limit 10 this yields LIMIT 10; the value is written as given, with no range
            // check.
            return string.Format("LIMIT {0}", limit);
        }
    }
}
