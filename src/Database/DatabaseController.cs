/*
 * Builds SQL text for a remote database and sends it as a form post to a PHP endpoint, together
 * with the connection settings. Load, Insert and Truncate only compose a statement and wrap it
 * with its callback in a QueryHandler. Nothing is sent until RunQuery starts the Execute coroutine
 * on this singleton. Execute posts the form, waits for the reply and passes the response text to
 * the callback. The callback can turn that text into one dictionary per row with ParseLoadData.
 * Identifiers and values are quoted and escaped by the helpers in the SQL Builder region.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Database.Operators;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace Database
{
    /// <summary>
    /// The Database controller to handle queries with the remote database
    /// </summary>
    public class DatabaseController : Singleton<DatabaseController>
    {
        #region Private Constants

        /// <summary>
        /// Form field names used as keys in every posted form.
        /// </summary>
        private const string DB_HOST   = "dbhost";
        private const string DB_NAME   = "dbname";
        private const string DB_USER   = "dbuser";
        private const string DB_PASS   = "dbpass";
        private const string QUERY     = "query";

        #endregion
    
        #region Serialized Variables

        [Header("Login settings")]
        [SerializeField]
        private string _phpController = "http://game-db.example/db_php/DatabaseController.php";
        [SerializeField]
        private string _dbHost = "rdbms.strato.de";
        [SerializeField]
        private string _dbName;
        [SerializeField]
        private string _dbUser;
        [SerializeField]
        private string _dbPass;

        #endregion

        /// <summary>
        /// Prepates the post form.
        /// </summary>
        /// <returns>The post form.</returns>
        public WWWForm PrepareForm()
        {
            // A new form is built on every call, so the QUERY field that Execute adds never
            // carries over to another request.
            var form = new WWWForm();
            form.AddField(DB_HOST,  _dbHost);
            form.AddField(DB_NAME,  _dbName);
            form.AddField(DB_USER,  _dbUser);
            form.AddField(DB_PASS,  _dbPass);
            return form;
        }

        /// <summary>
        /// Prepare a query to the remote database
        /// </summary>
        /// <param name="query">The query as string</param>
        /// <param name="callback">The callcack to use when the data has been received.</param>
        public QueryHandler Query(string query, QueryCallback callback)
        {
            // Only wraps the statement and callback; the query is not sent until the returned
            // handler is passed to RunQuery.
            return new QueryHandler(query, callback);
        }

        /// <summary>
        /// Runs the query send in parameter.
        /// </summary>
        /// <param name="query">Query to execute.</param>
        public void RunQuery(QueryHandler query)
        {
            // Runs as a coroutine on this component, so if its GameObject is deactivated or
            // destroyed before the reply arrives, the request is dropped and the callback never
            // runs.
            StartCoroutine(Execute(query.query, query.callback));
        }

        /// <summary>
        /// Sends the a query to the php controller.
        /// </summary>
        /// <returns>-</returns>
        /// <param name="query">The query to the database</param>
        /// <param name="callback">The callback applied to the returned data; not called when the request fails</param>
        private IEnumerator Execute(string query, QueryCallback callback)
        {
            var form = Singleton<DatabaseController>.S.PrepareForm();
            form.AddField(QUERY, query);
            var request = new WWW(_phpController, form);
            // Yielding the WWW suspends the coroutine until the request completes, so the callback
            // always runs on a later frame, never inside RunQuery.
            yield return request;
            // On a request error, or when the callback is null, nothing is called and the caller
            // gets no notification.
            if (callback != null && string.IsNullOrEmpty(request.error))
                callback.Invoke(request.text);
        }

        /// <summary>
        /// Paser the load data received with the query.
        /// </summary>
        /// <returns>The load data.</returns>
        /// <param name="text">Text received by db controller</param>
        public static Dictionary<string, string>[] ParseLoadData(string text)
        {
            // The first line holds the column names, each further line one row,
            // the fields of a line are separated by '|'.
            // Split the file in table lines
            string[] lines = text.Split(new string[] { @"\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            // The split separator is the two-character text of a backslash followed by n, and
            // empty pieces are dropped. An empty input therefore gives zero lines and a null
            // result.
            int count = lines.Length;
            if (count <= 0)
                return null;

            // One slot per data line, so input holding only the header line yields an empty array
            // rather than null.
            Dictionary<string, string>[] data = new Dictionary<string, string>[count - 1];

            string[] columns = lines[0].Split('|');
            for (int i = 1; i < count; i++)
            {
                var dict = new Dictionary<string, string>();

                string[] entries = lines[i].Split('|');
                // Gets the columns/fields/data fields queried for
                for (int j = 0; j < columns.Length; j++)
                    dict.Add(columns[j], entries[j]);

                 data[i - 1] = dict;
            }
            return data;
        }

        #region SQL Builder

        /// <summary>
        /// Loads the data from a given table.
        /// </summary>
        /// <param name="callback">The callback to invoke when the data has been loaded.</param>
        /// <param name="table">The table to query.</param>
        /// <param name="operations">The operations on the query.</param>
        public QueryHandler Load(QueryCallback callback, string table, params QueryOperator[] operations)
        {
            // Operators are appended in array order after the table. For example, an order
            // operator followed by LimitOperator(10) gives SELECT * FROM `t` ORDER BY ... LIMIT
            // 10, so callers must pass operators in valid SQL clause order.
            var query = string.Format("SELECT * FROM `{0}` {1}", table, OperationsToString(operations));
            return Query(query, callback);
        }

        /// <summary>
        /// Loads the data from a given table.
        /// </summary>
        /// <param name="callback">The callback to invoke when the data has been loaded.</param>
        /// <param name="table">The table to query.</param>
        /// <param name="fields">The fields to select.</param>
        /// <param name="operations">The operations on the query.</param>
        public QueryHandler Load(QueryCallback callback, string table, string[] fields, params QueryOperator[] operations)
        {
            // Null or empty fields fall back to * through FieldsToString.
            var query = string.Format("SELECT {0} FROM `{1}` {2}", FieldsToString(fields), table, OperationsToString(operations));
            return Query(query, callback);
        }

        /// <summary>
        /// Inserts the specified data into the given table.
        /// </summary>
        /// <param name="callback">The callback to invoke when the data has been received as confirmation.</param>
        /// <param name="table">The table to insert the data.</param>
        /// <param name="data">The data to insert.</param>
        public QueryHandler Insert(QueryCallback callback, string table, Dictionary<string, string> data)
        {
            // A Dictionary enumerates Keys and Values in matching order, so each column lines up
            // with its value in the two lists.
            var query = string.Format("INSERT INTO `{0}` ({1}) VALUES ({2})", table,
                FieldsToString(data.Keys.ToArray()), ValuesToString(data.Values.ToArray()));
            return Query(query, callback);
        }

        /// <summary>
        /// Truncates the given table.
        /// </summary>
        /// <param name="callback">The callback to invoke when the data has been received as confirmation.</param>
        /// <param name="table">The table to truncate.</param>
        public QueryHandler Truncate(QueryCallback callback, string table)
        {
            // Removes every row of the table; the callback receives the endpoint's reply text.
            var query = string.Format("TRUNCATE TABLE `{0}`", table);
            return Query(query, callback);
        }

        /// <summary>
        /// Converts the given fields into a comma seperated query argument.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="fields">List of table column / fields.</param>
        private string FieldsToString(string[] fields)
        {
            // Having no fields means selecting all columns.
            if (fields == null || fields.Length == 0)
                return "*";

            // Each name is backtick-quoted with inner backticks doubled, then the names are joined
            // with commas: a and b`c give `a`, `b``c`.
            return fields.Select(f => string.Format("`{0}`", EscapeIdentifier(f))).Aggregate((a, b) => string.Format("{0}, {1}", a, b));
        }

        /// <summary>
        /// Converts the given values into a comma seperated, quoted string.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="values">Fields contained in a database table.</param>
        private string ValuesToString(string[] values)
        {
            // Empty input gives an empty string, which leaves the VALUES list empty.
            if (values == null || values.Length == 0)
                return string.Empty;

            // Each value is single-quoted after escaping, so O'Neil becomes 'O''Neil' and the
            // values are joined with commas.
            return values.Select(v => string.Format("'{0}'", EscapeValue(v))).Aggregate((a, b) => string.Format("{0}, {1}", a, b));
        }

        /// <summary>
        /// Escapes a backtick quoted identifier.
        /// </summary>
        private static string EscapeIdentifier(string identifier)
        {
            // Doubling a backtick keeps it as part of the name instead of ending the quoted
            // identifier; null passes through as null.
            return identifier == null ? null : identifier.Replace("`", "``");
        }

        /// <summary>
        /// Escapes a single quoted string value.
        /// </summary>
        internal static string EscapeValue(string value)
        {
            // Backslashes and single quotes are both doubled, so C:\x becomes C:\\x and it's
            // becomes it''s; null passes through as null.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Convert the given operators to a string.
        /// </summary>
        /// <param name="operations">Operations.</param>
        private string OperationsToString(QueryOperator[] operations)
        {
            // With no operators the clause is empty, so the statement ends right after the table
            // name.
            if (operations == null || operations.Length == 0)
                return string.Empty;

            // Each operator supplies its own SQL through ToString, and the pieces are joined by
            // single spaces in array order.
            return operations.Select(operation => operation.ToString())
                .Aggregate((a, b) => string.Format("{0} {1}", a, b));
        }

        #endregion
    }
}
