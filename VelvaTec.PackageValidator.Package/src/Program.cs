/*
 * Starts the package validator: extracts the root document and attachments of a CDA package zip
 * into the working directory, so that any signed payload found there is another sign file, reads
 * the signature from the package, validates the package against the catalogue and writes the
 * report there, beside its stylesheet and images.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Nehta.VendorLibrary.CDAPackage;

namespace VelvaTec.PackageValidator.Package
{
    public static class Program
    {
        private const string Usage = "usage: mono VelvaTecPackageValidatorPackage.exe <package.zip> [working directory] [schema folder]";
        private const string Catalogue = "PackageValidationItems.tsv";
        private static readonly string[] ReportFiles = { "PackageResultStyleSheet.xslt", "Accept.png", "NA.png", "Warning.png", "No.png" };

        public static int Main(string[] args)
        {
            // Exit codes: 2 when there are not one to three arguments or the zip does not exist, 1
            // when the package cannot be read, and 0 otherwise, even when test cases fail.
            if (args.Length < 1 || args.Length > 3 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var zipFileName = Path.GetFullPath(args[0]);
            // Without a second argument, the working directory is the temp folder plus the zip's
            // name without extension, e.g. "pkg.zip" gives "<temp>/pkg".
            var workingDirectory = Path.GetFullPath(args.Length > 1 ? args[1]
                : Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(zipFileName)));
            // The trailing separator is appended after normalising, e.g. "schemas" under the base
            // directory becomes ".../schemas/".
            var schemaPath = Path.GetFullPath(args.Length > 2 ? args[2] : Path.Combine(baseDir, "schemas")) + Path.DirectorySeparatorChar;

            CDAPackage package;
            try
            {
                package = CDAPackage.Read(zipFileName);
            }
            catch (InvalidDataException ex)
            {
                Console.Error.WriteLine("Fail: " + ex.Message);
                return 1;
            }
            Directory.CreateDirectory(workingDirectory);
            // Every file is written under its bare name into one folder, and the root comes last,
            // so an attachment sharing the root's name is overwritten by the root.
            foreach (var file in package.CDADocumentAttachments.Concat(new[] { package.CDADocumentRoot }))
                File.WriteAllBytes(Path.Combine(workingDirectory, file.FileName), file.FileContent);
            // Overwrite is true so that a rerun into the same directory does not throw; a report
            // file missing from the base directory throws FileNotFoundException.
            foreach (var reportFile in ReportFiles)
                File.Copy(Path.Combine(baseDir, reportFile), Path.Combine(workingDirectory, reportFile), true);

            var cdaFile = Path.Combine(workingDirectory, package.CDADocumentRoot.FileName);
            // Parsed from the zip bytes, not from the file just written; null means the root is
            // not well-formed XML.
            var cdaDocument = Load(package.CDADocumentRoot.FileContent);
            var context = new PackageValidatorContext
            {
                WorkingDirectory = workingDirectory,
                MessageType = cdaDocument?.DocumentElement?["title", PackageCheckerConstants.Hl7Ns]?.InnerText,
                LocalFileToValidate = cdaFile,
                InputZipFileName = zipFileName,
                SignatureFileToValidate = package.CDASignature?.FileName,
                CdaPackage = package,
                SchemaPath = schemaPath,
                CdaErrorCount = cdaDocument == null ? -1 : CountSchemaErrors(cdaFile, schemaPath),
                SignatureXmlDocument = package.CDASignature == null ? null : Load(package.CDASignature.FileContent),
                CdaXmlDocument = cdaDocument
            };

            // The first catalogue line is skipped as a header; each other line must split on tabs
            // into at least four fields, or indexing throws IndexOutOfRangeException, while extra
            // fields are ignored.
            var validationItems = File.ReadLines(Path.Combine(baseDir, Catalogue)).Skip(1).Select(line => line.Split('\t'))
                .Select(fields => new ValidationItem(fields[0], fields[1], fields[2], fields[3])).ToList();
            var validator = new PackageValidator(new Validatee(context), validationItems, workingDirectory);
            validator.ValidatePackage();

            var result = validator.Result;
            Console.WriteLine($"Pass: {result.TotalPassCount()}  Fail: {result.TotalErrorCount}  Warning: {result.TotalWarningCount}");
            // Backslashes in the result path are turned into the platform separator, e.g.
            // "out\report.xml" prints as "out/report.xml" on Linux.
            Console.WriteLine("Report: " + result.ResultFileName.Replace('\\', Path.DirectorySeparatorChar));
            return 0;
        }

        /// <summary>
        /// The document with its whitespace kept, which signature digests depend on; null when it
        /// is not well-formed XML.
        /// </summary>
        private static XmlDocument Load(byte[] content)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            try
            {
                document.Load(new MemoryStream(content));
                return document;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// The number of errors against the CDA schema, or -1 when the schema is missing.
        /// </summary>
        private static int CountSchemaErrors(string cdaFile, string schemaPath)
        {
            // The schema is expected at <schemaPath>/cdar2/CDA.xsd.
            var schema = Path.Combine(schemaPath, "cdar2", "CDA.xsd");
            if (!File.Exists(schema)) return -1;
            var errors = 0;
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            settings.Schemas.Add(PackageCheckerConstants.Hl7Ns, schema);
            // With a handler attached, schema errors raise events instead of throwing, so each one
            // adds to the count.
            settings.ValidationEventHandler += (sender, e) => errors++;
            using (var reader = XmlReader.Create(cdaFile, settings))
                while (reader.Read()) { }
            return errors;
        }
    }
}
