/*
 * Builds the SQL text the database checkers run and turns the rows they return into a pass or fail
 * result. CreateSql filters the concept table by code, code system, optional version and optional
 * reference sets. The caller runs that query and passes the rows to ValidateTerminology, which
 * compares them with the document's display name. Every value placed into the SQL goes through
 * Escape, which doubles single quotes.
 */
using System.Collections.Generic;
using System.Linq;
using Nehta.DatabaseHelper.DatabaseHelper;

namespace TerminologyChecker
{
    public class DbCodeCheckerHelper
    {
        /// <summary>
        /// Separates the quoted display names in the list that GetActualDisplayName builds.
        /// </summary>
        private const string Delimiter = "','";

        /// <summary>
        /// The code is upper-cased, and the version is normalised and then lower-cased, before
        /// matching. Reference sets are OR-ed together as LIKE patterns, so a set value containing
        /// % or _ matches by wildcard. A null or empty list adds no reference set filter. code must
        /// not be null because ToUpper is called on it.
        /// </summary>
        public static string CreateSql(string code, string codeSystem, string codeSystemVersion, IList<string> refSets)
        {
            var sql = string.Format("SELECT * FROM tbl_conceptqry WHERE code = '{0}' AND codeSystem = '{1}'",
                Escape(code.ToUpper()), Escape(codeSystem));

            if (!string.IsNullOrEmpty(codeSystemVersion))
            {
                var version = Normalise(codeSystem, codeSystemVersion);
                sql += string.Format(" AND codeSystemVersion = '{0}'", Escape(version.ToLower()));
            }

            if (refSets != null && refSets.Any())
            {
                sql += " AND (";
                var referenceSetsSqlElements = refSets.Select(refSet => string.Format("(referenceSet LIKE '{0}')", Escape(refSet)))
                    .ToList();
                sql += string.Join(" OR ", referenceSetsSqlElements);
                sql += ")";
            }

            return sql;
        }

        public static string CreateSqlForCodeSystem(string codeSystem)
        {
            // Orders by version descending, and GetCodeSystemVersions keeps that order when it
            // joins the versions.
            var sql = string.Format("SELECT * FROM tbl_codeSystems WHERE CodeSystem = '{0}'", Escape(codeSystem));
            sql += " order by CodeSystemVersion desc";
            return sql;
        }

        /// <summary>
        /// Null comes back as null; for example a'b becomes a''b.
        /// </summary>
        private static string Escape(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Only an 8-character version in the one fixed code system is expanded, by putting a
        /// version URI in front of it; any other version is returned unchanged.
        /// </summary>
        private static string Normalise(string codeSystem, string codeSystemVersion)
        {
            var codeSystemVersionNormalise = codeSystemVersion;

            if (codeSystemVersion.Length == 8 &&
                codeSystem == "2.16.840.1.113883.6.96")
            {
                codeSystemVersionNormalise = "http://snomed.info/sct/32506021000036107/version/" + codeSystemVersion;
            }

            return codeSystemVersionNormalise;
        }

        /// <summary>
        /// The order of checks matters. No rows gives CodeNotFound before the display name is
        /// looked at. A null or empty display name then passes without any comparison. Otherwise
        /// one matching row is enough to pass, and a mismatch on every row fails with the expected
        /// names.
        /// </summary>
        public static CodeCheckResult ValidateTerminology(IList<TerminologyInfo> terms, string displayName)
        {
            if (!terms.Any())
            {
                return new CodeCheckResult(false, CheckResult.CodeNotFound);
            }

            if (string.IsNullOrEmpty(displayName))
            {
                return new CodeCheckResult(true, CheckResult.CodeFound);
            }

            if (terms.All(terminologyInfo => terminologyInfo.IsNotMatch(displayName)))
            {
                // we couldn't find the exact match, get all valid display names


                var actualDisplayName = GetActualDisplayName(terms);
                return new CodeCheckResult(false, CheckResult.DisplayNameMismatch, actualDisplayName);
            }

            return new CodeCheckResult(true, CheckResult.CodeFound);
        }

        /// <summary>
        /// Only called with at least one row. Two distinct names A and B give One of: 'A','B', and
        /// a single name gives 'A'.
        /// </summary>
        private static string GetActualDisplayName(IEnumerable<TerminologyInfo> terms)
        {
            string actualDisplayName;
            var validDisplayNames = terms.Select(t => t.DisplayName).Distinct().ToList();

            if (validDisplayNames.Count() > 1)
            {
                actualDisplayName = "One of: '" + validDisplayNames.Aggregate((i, j) => i + Delimiter + j) + "'";
            }
            else
            {
                actualDisplayName = "'" + validDisplayNames.First() + "'";
            }

            return actualDisplayName;
        }
    }
}
