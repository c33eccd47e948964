/*
 * Tests the terminology lookups against throwaway SQLite stores. CreateStore writes the shipped
 * schema plus the given rows into a temp file and returns its path, which each test wraps in
 * SqlCeHelper and DbCodeChecker. CreateChecker's store feeds both DbCodeChecker tests, while the
 * validator test builds its own store and runs TerminologyValidator over sample.xml under two
 * cultures.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Nehta.DatabaseHelper.DatabaseHelper;
using TerminologyChecker;
using Xunit;

public class DbCodeCheckerTests
{
    private static DbCodeChecker CreateChecker()
    {
        // The concept row is marked 'ci' and belongs to set1; all three version strings share code
        // system 1.2.3, but only two sit under m1, which the version test counts on.
        return new DbCodeChecker(new SqlCeHelper(CreateStore(
            "INSERT INTO tbl_conceptqry (code, codeSystem, codeSystemVersion, displayName, referenceSet, caseSensitive)"
            + " VALUES ('ABC', '1.2.3', '', 'Heart attack', 'set1', 'ci');"
            + "INSERT INTO tbl_codeSystems VALUES ('1.2.3', 'a/m1/1'), ('1.2.3', 'a/m1/2'), ('1.2.3', 'a/m2/1');")));
    }

    /// <summary>Creates a SQLite store from the shipped schema and fills it with the given rows.</summary>
    internal static string CreateStore(string inserts)
    {
        var path = Path.GetTempFileName();
        using (var connection = new SqliteConnection("Data Source=" + path))
        {
            connection.Open();
            // Schema and rows run as one batch through a single ExecuteNonQuery, so the inserts
            // must be complete statements matching schema.sql's tables; the connection is disposed
            // before the path is returned.
            var sql = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(DbCodeCheckerTests).Assembly.Location), "schema.sql"))
                + inserts;
            using (var command = new SqliteCommand(sql, connection)) command.ExecuteNonQuery();
        }
        return path;
    }

    [Fact]
    public void CheckCodeExistsLooksUpTheStore()
    {
        var checker = CreateChecker();
        // A lower-case code, a differently cased display name and the pattern set% still find the
        // row; a wrong display name reports the stored name in quotes, and a reference set list
        // without set1 gives CodeNotFound.
        Assert.Equal(CheckResult.CodeFound, checker.CheckCodeExists("abc", "1.2.3", null, "heart ATTACK", new List<string> { "set%" }).Result);
        var mismatch = checker.CheckCodeExists("ABC", "1.2.3", null, "Stroke", null);
        Assert.Equal(CheckResult.DisplayNameMismatch, mismatch.Result);
        Assert.Equal("'Heart attack'", mismatch.ActualDisplayName);
        Assert.Equal(CheckResult.CodeNotFound, checker.CheckCodeExists("ABC", "1.2.3", null, null, new List<string> { "other" }).Result);
    }

    [Fact]
    public void GetCodeSystemVersionsKeepsTheModuleInDescendingOrder()
    {
        var checker = CreateChecker();
        // Only versions under m1 come back, newest first and joined by '|': a/m1/2 before a/m1/1,
        // with a/m2/1 left out; an unknown module yields an empty string.
        Assert.Equal("a/m1/2|a/m1/1", checker.GetCodeSystemVersions("1.2.3", "m1"));
        Assert.Equal("", checker.GetCodeSystemVersions("1.2.3", "m9"));
    }
}

public class TerminologyValidatorTests
{
    [Fact]
    public void ValidateTerminologyChecksEachCodeOfTheDocumentTypeGroup()
    {
        var path = DbCodeCheckerTests.CreateStore("INSERT INTO tbl_conceptqry (code, codeSystem, codeSystemVersion, displayName, referenceSet)"
            + " VALUES ('22298006', '2.16.840.1.113883.6.96', '', 'Myocardial infarction', '');");
        var document = new System.Xml.XmlDocument();
        document.Load(Path.Combine(Path.GetDirectoryName(typeof(DbCodeCheckerTests).Assembly.Location), "sample.xml"));

        // The document's version 1.3 lies in the item's range 1.25 to 1.5 whatever the culture's decimal separator.
        var originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        try
        {
            foreach (var culture in new[] { "en-AU", "de-DE" })
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
                var results = new TerminologyValidator(new DbCodeChecker(new SqlCeHelper(path))).ValidateTerminology(document);

                Assert.Equal(new[] { "22298006:CodeFound", "12345:CodeNotFound" },
                    results.Select(r => r.CodedText.Code + ":" + r.Status).ToArray());
            }
        }
        finally
        {
            // Culture is per thread, so it is put back even when an assertion fails, keeping later
            // tests on this thread out of de-DE.
            System.Threading.Thread.CurrentThread.CurrentCulture = originalCulture;
        }
    }
}
