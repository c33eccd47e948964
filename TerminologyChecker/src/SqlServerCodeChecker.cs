/*
 * Checks codes against SQL Server using the same SQL and validation as DbCodeChecker, but reads
 * rows with a SqlDataReader. Each query opens its own connection and disposes it afterwards. The
 * connection string comes either from the TerminologyDb entry in the application configuration or
 * from the caller.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;

namespace TerminologyChecker
{
    public class SqlServerCodeChecker : ICodeChecker
    {
        private const string ConnectionStringConfigurationKey = "TerminologyDb";
        private readonly string _connectionString;

        /// <summary>
        /// Reads the configuration once, at construction; every later query reuses the stored
        /// string.
        /// </summary>
        public SqlServerCodeChecker()
        {
            _connectionString = ConfigurationManager.ConnectionStrings[ConnectionStringConfigurationKey].ConnectionString;
        }
        public SqlServerCodeChecker(string connectionString)
        {
            _connectionString = connectionString;
        }

        public CodeCheckResult CheckCodeExists(string code, string codeSystem, string codeSystemVersion, string displayName, IList<string> refSets)
        {
            string sqlCmd = DbCodeCheckerHelper.CreateSql(code, codeSystem, codeSystemVersion, refSets);
            var terms = GetTerminologyItems(sqlCmd);

            return DbCodeCheckerHelper.ValidateTerminology(terms, displayName);
        }

        public IList<TerminologyInfo> GetCodeDetails(string code, string codeSystem, string codeSystemVersion, string displayName, IList<string> refSets)
        {
            string sqlCmd = DbCodeCheckerHelper.CreateSql(code, codeSystem, codeSystemVersion, refSets);

            return GetTerminologyItems(sqlCmd);
        }

        /// <summary>
        /// Filters the same way as the DbCodeChecker version: it keeps versions containing module,
        /// in descending order, joined by |, or returns an empty string when none match. A null
        /// column value becomes an empty string through ToString, and that only contains module
        /// when module is empty.
        /// </summary>
        public string GetCodeSystemVersions(string codeSystem, string module)
        {
            var sqlCmd = DbCodeCheckerHelper.CreateSqlForCodeSystem(codeSystem);

            IList<string> terminologyItems = new List<string>();
            using (var conn = new SqlConnection(_connectionString))
            {
                using (var cmd = new SqlCommand(sqlCmd, conn))
                {
                    // The connection is opened only after the command is built. The using blocks
                    // close the reader, command and connection in reverse order, even when reading
                    // throws.
                    conn.Open();
                    using (var dataReader = cmd.ExecuteReader())
                    {
                        if (dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                var codeSystemVersion = dataReader["CodeSystemVersion"].ToString();
                                if(codeSystemVersion.Contains(module))
                                    terminologyItems.Add(codeSystemVersion);
                            }
                        }
                    }
                }
            }
            return string.Join("|", terminologyItems);
        }

        /// <summary>
        /// Only five columns are mapped, so RF2CaseSensitiveIndicator stays null. IsNotMatch
        /// therefore always falls back to a whole-string case-insensitive comparison for rows from
        /// this checker. Null columns become empty strings.
        /// </summary>
        private IList<TerminologyInfo> GetTerminologyItems(string sqlCmd)
        {
            IList<TerminologyInfo> terminologyItems = new List<TerminologyInfo>();

            using (var conn = new SqlConnection(_connectionString))
            {
                using (var cmd = new SqlCommand(sqlCmd, conn))
                {
                    conn.Open();
                    using (var dataReader = cmd.ExecuteReader())
                    {
                        if (dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                var terminologyInfo = new TerminologyInfo
                                {
                                    Code = dataReader["Code"].ToString(),
                                    CodeSystem = dataReader["CodeSystem"].ToString(),
                                    CodeSystemVersion = dataReader["CodeSystemVersion"].ToString(),
                                    DisplayName = dataReader["DisplayName"].ToString(),
                                    ReferenceSet = dataReader["ReferenceSet"].ToString()
                                };
                                terminologyItems.Add(terminologyInfo);
                            }
                        }
                    }
                }
            }

            return terminologyItems;
        }
    }
}
