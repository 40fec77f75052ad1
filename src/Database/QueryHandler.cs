/*
 * Pairs a query string with its callback, and Execute hands the pair to the DatabaseController
 * singleton to run.
 */
namespace Database {
	public class QueryHandler {
		public string query;
		public QueryCallback callback;

		public QueryHandler(string query, QueryCallback callback) {
			this.query = query;
			this.callback = callback;
		}

		public void Execute() {
			Singleton<DatabaseController>.S.RunQuery(this);
		}
	}
}
