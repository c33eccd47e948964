/*
 * Fails the package when any entry other than CDA_ROOT.XML and CDA_SIGN.XML has an executable file
 * extension, or when an HTML attachment holds a script element or an attribute value starting with
 * javascript:. It runs only for documents that ValidatorHelper reports as using the CDA style
 * rendering template, and otherwise returns without setting a status. HTML entries are read from
 * the working directory after the package base directory is stripped from their zip names.
 */
using System;
using System.IO;
using System.Linq;
using HtmlAgilityPack;
using Ionic.Zip;


namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CDAR_AS_053_06 : BaseTestCase
    {
        public CDAR_AS_053_06(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            //CDAR_AS_053_06 – No executable code

            //CDAR_AS_053_06:   No executable code is allowed in transformed content. This includes any attachments .

            //pre-condition : CDAR_AS_053_01

            if (!ValidatorHelper.IsCDAStyleRenderingTemplate(_validatee.CDAFileToValidate)) return;

            // Shared across all entries: once set, later HTML files skip the javascript: scan and
            // the Pass at the end is not applied.
            bool failed = false;

            string basedir = ValidatorHelper.GetBaseDir(_validatee);

            foreach (ZipEntry fZip in _validatee.Files)
            {
                string fileName = ValidatorHelper.ZipFileName(fZip).ToUpper();
                if (fileName == "CDA_ROOT.XML" || fileName == "CDA_SIGN.XML")
                    continue;
                string extension = ValidatorHelper.ZipFileExtension(fZip).ToLower();

                // Status becomes Fail but the loop goes on; Output is replaced, not appended, so
                // only the last failing entry's message remains.
                if (ValidatorHelper.ExecutableFileExtensions.Exists(x => x == extension))
                {
                    Output = "Fail: Attachment file  " + fZip.FileName + " is/contains executable code." + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    failed = true;
                }
                else if ((extension == "htm") || (extension == "html"))
                {
                    HtmlDocument htmlDocument = new HtmlDocument();

                    string fileToCheck = "";

                    // If the zip name does not start with the base directory, the path stays
                    // the working directory, File.Exists returns false and the file is not scanned.
                    if (fZip.FileName.StartsWith(basedir))
                    {
                        fileToCheck = fZip.FileName.Substring(basedir.Length);
                    }

                    fileToCheck = _validatee.WorkingDirectory + "\\" + fileToCheck;

                    if (File.Exists(fileToCheck))
                    {
                        htmlDocument.LoadHtml(File.ReadAllText(fileToCheck));

                        //CDAR_AS_053_06 specific code to find executable "script"

                        var scriptingNodes = (htmlDocument.DocumentNode.SelectNodes("//script") ?? Enumerable.Empty<HtmlNode>()).ToList();
                        if (scriptingNodes.Count > 0)
                        {
                            Output = "Fail: Attachment file  " + fZip.FileName + " contains executable script code." + Environment.NewLine;
                            TestCaseStatus = PackageTestCaseStatus.Fail;
                            failed = true;
                        }

                        if (!failed)
                        {
                            // Every attribute value on every element is tested case-insensitively,
                            // so onclick="JavaScript:go()" and href="javascript:void(0)" both
                            // match.
                            var allNodes = (htmlDocument.DocumentNode.SelectNodes("//*") ?? Enumerable.Empty<HtmlNode>()).ToList();
                            var javascriptLinks =
                            allNodes.SelectMany(n => n.Attributes, (n, a) => new { n, a })
                                    .Where(t => t.a.Value.ToLower().StartsWith("javascript:"))
                                    .Select(t => t.a).ToList();

                            //CDAR_AS_053_06 specific code to find "javascript" links

                            if (javascriptLinks.Count > 0)
                            {
                                Output = "Fail: Attachment file  " + fZip.FileName + " contains javascript code." + Environment.NewLine;
                                TestCaseStatus = PackageTestCaseStatus.Fail;
                                failed = true;
                                // The first javascript: hit ends the scan of all remaining
                                // entries.
                                break;
                            }
                        }
                    }
                }

            }

            // A package with no entries, or with nothing found, passes.
            if (!failed)
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;
            }
        }


    }
}
