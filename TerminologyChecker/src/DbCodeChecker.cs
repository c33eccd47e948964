/*
 * Runs the SQL built by DbCodeCheckerHelper through a SqlCeHelper and maps the returned rows.
 * CheckCodeExists adds the display name check, GetCodeDetails returns the rows as they are, and
 * GetCodeSystemVersions lists the versions of one code system.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Nehta.DatabaseHelper.DatabaseHelper;

namespace TerminologyChecker
{
    public class DbCodeChecker : ICodeChecker
    {
        private readonly SqlCeHelper _sqlCeHelper;

        public DbCodeChecker(SqlCeHelper sqlCeHelper)
        {
            _sqlCeHelper = sqlCeHelper;
        }

        public CodeCheckResult CheckCodeExists(string code, string codeSystem, string codeSystemVersion,
            string displayName, IList<string> refSets)
        {
            var sqlCmd = DbCodeCheckerHelper.CreateSql(code, codeSystem, codeSystemVersion, refSets);
            var terms = GetTerminologyItems(sqlCmd);

            return DbCodeCheckerHelper.ValidateTerminology(terms, displayName);
        }

        /// <summary>
        /// Runs the same query as CheckCodeExists but returns every matching row for the caller to
        /// inspect, with no display name check.
        /// </summary>
        public IList<TerminologyInfo> GetCodeDetails(string code, string codeSystem, string codeSystemVersion,
            string displayName, IList<string> refSets)
        {
            string sqlCmd = DbCodeCheckerHelper.CreateSql(code, codeSystem, codeSystemVersion, refSets);
            return GetTerminologyItems(sqlCmd);
        }

        /// <summary>
        /// Keeps each version whose text contains module, in the query's descending order, joined
        /// by |. With versions a/m1/2, a/m1/1 and a/m2/1 and module m1, the result is
        /// a/m1/2|a/m1/1. No match gives an empty string.
        /// </summary>
        public string GetCodeSystemVersions(string codeSystem, string module)
        {
            var sqlCmd = DbCodeCheckerHelper.CreateSqlForCodeSystem(codeSystem);

            IList<string> terminologyItems = new List<string>();
            var dataSet = _sqlCeHelper.Fill(sqlCmd);

            // Rows are read only when the result holds exactly one table.
            if (dataSet.Tables.Count == 1 && dataSet.Tables[0].Rows.Count > 0)
            {
                var table = dataSet.Tables[0];
                var dataRows = table.AsEnumerable();
                foreach (var dataRow in dataRows)
                {
                    var codeSystemVersion = dataRow.Field<string>("CodeSystemVersion");
                    if (codeSystemVersion.Contains(module))
                        terminologyItems.Add(codeSystemVersion);
                }
            }
            return string.Join("|", terminologyItems);
        }

        /// <summary>
        /// Unlike the SQL Server checker, this one also maps caseSensitive, so
        /// TerminologyInfo.IsNotMatch can apply each row's case rule. It returns an empty list,
        /// never null, when nothing matches.
        /// </summary>
        private IList<TerminologyInfo> GetTerminologyItems(string sqlCmd)
        {
            var dataSet = _sqlCeHelper.Fill(sqlCmd);
            IList<TerminologyInfo> terminologyItems = new List<TerminologyInfo>();
            if (dataSet.Tables.Count == 1 && dataSet.Tables[0].Rows.Count > 0)
            {
                var table = dataSet.Tables[0];
                var dataRows = table.AsEnumerable();
                foreach (var dataRow in dataRows)
                {
                    var terminologyInfo = new TerminologyInfo
                    {
                        Code = dataRow.Field<string>("code"),
                        CodeSystem = dataRow.Field<string>("codeSystem"),
                        CodeSystemVersion = dataRow.Field<string>("codeSystemVersion"),
                        DisplayName = dataRow.Field<string>("displayName"),
                        ReferenceSet = dataRow.Field<string>("referenceSet"),
                        RF2CaseSensitiveIndicator = dataRow.Field<string>("caseSensitive"),
                        AssociationCode = dataRow.Field<string>("associationCode"),
                        AssociationDesc = dataRow.Field<string>("associationDesc"),
                        EffectiveTime = dataRow.Field<string>("effectiveTime")
                    };
                    terminologyItems.Add(terminologyInfo);
                }
            }
            return terminologyItems;
        }
    }
}
