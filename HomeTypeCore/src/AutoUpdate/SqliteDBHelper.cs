// AutoUpdate.SqliteDBHelper: the client's local SQLite database (Mono.Data.Sqlite) over one open connection.
using Mono.Data.Sqlite;

namespace AutoUpdate
{
    public class SqliteDBHelper
    {
        private readonly SqliteConnection connection;

        public SqliteDBHelper(string connectionString)
        {
            connection = new SqliteConnection(connectionString);
            connection.Open();
            // The connection stays open for the program's life: finalized on the finalizer thread, a pooled one
            // would go back to the pool while its statements are still being finalized, and the next user crashes.
            System.GC.SuppressFinalize(connection);
        }

        // Runs the statement; the reader holds its rows (none for a statement that returns none).
        public SqliteDataReader ExecuteQuery(string sql)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteReader();
        }

        public SqliteDataReader ReadFullTable(string table)
        {
            return ExecuteQuery("SELECT * FROM " + table);
        }

        // Inserts a row, or replaces the row with the same unique key; the values go in as parameters.
        public int ReplacetInto(string table, string[] values)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                string[] names = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    names[i] = "@v" + i;
                    command.Parameters.AddWithValue(names[i], values[i]);
                }
                command.CommandText = "REPLACE INTO " + table + " VALUES (" + string.Join(", ", names) + ")";
                return command.ExecuteNonQuery();
            }
        }
    }
}
