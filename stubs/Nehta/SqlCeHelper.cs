// Stand-in for Nehta.DatabaseHelper's SqlCeHelper (no package serves it): runs the SQL for real
// against a SQLite file through Mono.Data.Sqlite.
using System.Data;
using Mono.Data.Sqlite;

namespace Nehta.DatabaseHelper.DatabaseHelper
{
    public class SqlCeHelper
    {
        private readonly string _connectionString;

        /// <summary>Takes a connection string, or the path of a SQLite file.</summary>
        public SqlCeHelper(string connectionStringOrPath)
        {
            _connectionString = connectionStringOrPath.Contains("=")
                ? connectionStringOrPath
                : "Data Source=" + connectionStringOrPath;
        }

        public DataSet Fill(string sql)
        {
            var dataSet = new DataSet();
            using (var connection = new SqliteConnection(_connectionString))
            using (var adapter = new SqliteDataAdapter(sql, connection))
            {
                adapter.Fill(dataSet);
            }
            return dataSet;
        }
    }
}
