/*
 * The library's example: checks the codes of a CDA XML file against a SQLite terminology store.
 * Usage: Example.exe <cda.xml> <store.db> [groupName]
 * Without a group name the document's type code picks the validation group (App.config).
 */
using System;
using System.Xml;
using Nehta.DatabaseHelper.DatabaseHelper;
using TerminologyChecker;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: Example.exe <cda.xml> <store.db> [groupName]");
            return 1;
        }
        var document = new XmlDocument();
        document.Load(args[0]);
        var validator = new TerminologyValidator(new DbCodeChecker(new SqlCeHelper(args[1])));
        var results = args.Length > 2 ? validator.ValidateTerminology(document, args[2]) : validator.ValidateTerminology(document);
        foreach (var result in results)
        {
            Console.WriteLine("{0} {1} {2} {3}", result.Status, result.CalculatedXpath,
                result.CodedText == null ? "" : result.CodedText.Code, result.ErrorMessage);
        }
        return 0;
    }
}
