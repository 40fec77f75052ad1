/*
 * Builds SQL clause text from typed parts. The WhereOperator factories each format one escaped
 * condition, and MultiWhereOperator joins several of them with AND. OrderOperator and
 * OffsetOperator render ORDER BY and OFFSET. Every ToString returns a whole clause that starts
 * with its keyword, while WhereOperator keeps its bare condition in _operator so that conditions
 * can be combined.
 */
using System;
using System.Linq;

namespace Database.Operators {
	public class WhereOperator : QueryOperator {
		/// <summary>
		/// Bare condition text without the WHERE keyword; MultiWhereOperator joins these strings
		/// directly.
		/// </summary>
		public string _operator;

		public WhereOperator() {
		}

		public static WhereOperator Value(string field, string value, WhereType type, bool not = false) {
			var typeStr = string.Empty;

			switch(type) {
				case WhereType.Equal:
					typeStr = "=";
					break;
				case WhereType.NotEqual:
					typeStr = "<>";
					break;
				case WhereType.GreaterThan:
					typeStr = ">";
					break;
				case WhereType.LessThan:
					typeStr = "<";
					break;
				case WhereType.GreaterThanOrEqual:
					typeStr = ">=";
					break;
				case WhereType.LessThanOrEqual:
					typeStr = "<=";
					break;
			}

			// NOT comes first in the format, so Value("score", "5", WhereType.GreaterThan) yields
			// " `score` > '5'" with a leading space, and with not set to true it yields "NOT
			// `score` > '5'".
			return new WhereOperator() { _operator = string.Format("{3} `{0}` {2} {1}", field, Quote(value), typeStr, not ? "NOT" : string.Empty) };
		}

		public static WhereOperator Between(string field,  string valueA, string valueB, bool not = false) {
			// Both bounds are quoted separately, so ("score", "1", "9") gives " `score` BETWEEN
			// '1' AND '9'".
			return new WhereOperator() { _operator = string.Format("{3} `{0}` BETWEEN {1} AND {2}", field, Quote(valueA), Quote(valueB), not ? "NOT" : string.Empty) };
		}

		public static WhereOperator Like(string field, string pattern, bool not = false) {
			return new WhereOperator() { _operator = string.Format("{2} `{0}` LIKE {1}", field, Quote(pattern), not ? "NOT" : string.Empty) };
		}

		/// <summary>
		/// Each value is quoted as Quote does. An empty values array makes Aggregate throw
		/// InvalidOperationException.
		/// </summary>
		public static WhereOperator In(string field, bool not = false, params string[] values) {
			var quoted = values.Select(Quote);
			// Joins the quoted values with commas, so "a" and "b" become "'a', 'b'".
			var valueArr = quoted.Aggregate((a, b) => string.Format("{0}, {1}", a, b));

			return new WhereOperator() { _operator = string.Format("{2} `{0}` IN ({1})", field, valueArr, not ? "NOT" : string.Empty) };
		}

		/// <summary>
		/// Single-quotes a value escaped as Insert escapes its values; null becomes ''.
		/// </summary>
		static string Quote(string value) {
			return string.Format("'{0}'", DatabaseController.EscapeValue(value ?? string.Empty));
		}

		public override string ToString () {
			return string.Format("WHERE {0}", _operator);
		}
	}

	public class MultiWhereOperator : QueryOperator {
		public WhereOperator[] operators;

		public MultiWhereOperator(params WhereOperator[] operators) {
			this.operators = operators;
		}

		public override string ToString() {
			var operatorStrings = operators.Select(operation => operation._operator);
			// Chains the bare conditions, so two operators give "WHERE  `a` = '1' AND  `b` = '2'".
			// An empty array makes Aggregate throw InvalidOperationException.
			var aggregate = operatorStrings.Aggregate((a, b) => string.Format("{0} AND {1}", a, b));

			return string.Format("WHERE {0}", aggregate);
		}
	}

	public class OrderOperator : QueryOperator {
		public string field;
		public bool descending;

		public OrderOperator() {
		}

		public static OrderOperator Asc(string field) {
			return new OrderOperator() {
				field = field,
				descending = false
			};
		}

		public static OrderOperator Desc(string field) {
			return new OrderOperator() {
				field = field,
				descending = true
			};
		}

		public override string ToString() {
			// Desc("score") renders as "ORDER BY `score` DESC".
			return string.Format("ORDER BY `{0}` {1}", field, descending ? "DESC" : "ASC");
		}
	}

	public class OffsetOperator : QueryOperator {
		public int offset;

		public OffsetOperator(int offset) {
			this.offset = offset;
		}

		/// <summary>
		/// The offset is written as an unquoted integer, for example "OFFSET 20".
		/// </summary>
		public override string ToString() {
			return string.Format("OFFSET {0}", offset);
		}
	}
}
