/*
 * Base type for query clauses that render themselves as SQL text.
 */
namespace Database.Operators {
	public abstract class QueryOperator {
		public abstract string ToString();
	}
}
