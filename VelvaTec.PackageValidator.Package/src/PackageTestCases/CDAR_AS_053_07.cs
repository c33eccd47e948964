using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using HtmlAgilityPack;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CDAR_AS_053_07 : BaseTestCase
    {
        public CDAR_AS_053_07(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            //CDAR_AS_053_07 – APML reference (no external resources)         
            //CDAR_AS_053_07:   External links or references to external files are not allowed in transformed CDA content
            //pre-condition : CDAR_AS_053_01

            if (!ValidatorHelper.IsCDAStyleRenderingTemplate(_validatee.CDAFileToValidate)) return;

            if (_validatee.DocumentAllowsExternalReferences()) return;

            //the document does not allow external references so continue to look for them.
            TestCaseStatus = PackageTestCaseStatus.Pass;

            string basedir = ValidatorHelper.GetBaseDir(_validatee);

            // scan the file attachements.
            foreach (ZipEntry fZip in _validatee.Files)
            {
                string fileName = ValidatorHelper.ZipFileName(fZip).ToUpper();
                if (fileName == "CDA_ROOT.XML" || fileName == "CDA_SIGN.XML")
                    continue;
                string extension = ValidatorHelper.ZipFileExtension(fZip).ToLower();

                if ((extension == "htm") || (extension == "html"))
                {
                    HtmlDocument htmlDocument = new HtmlDocument();

                    string fileToCheck = "";

                    if (fZip.FileName.StartsWith(basedir))
                    {
                        fileToCheck = fZip.FileName.Substring(basedir.Length);
                    }

                    // HTML entries are read from the working directory: an entry named base
                    // directory plus "docs/a.html" is read from WorkingDirectory\docs/a.html. A
                    // name without the base-directory prefix leaves only the folder path, which
                    // File.Exists reports as false.
                    string folder = _validatee.WorkingDirectory + "\\";

                    fileToCheck = folder + fileToCheck;

                    if (File.Exists(fileToCheck))
                    {
                        htmlDocument.LoadHtml(File.ReadAllText(fileToCheck));

                        var allNodesWhichHaveHref = (htmlDocument.DocumentNode.SelectNodes("//*[@href]") ?? Enumerable.Empty<HtmlNode>()).ToList();

                        var externalLinks =
                        allNodesWhichHaveHref.SelectMany(n => n.Attributes, (n, a) => new {n, a})
                                .Where(t => t.a.Name.ToLower() == "href" &&
                                            (t.a.Value.ToLower().StartsWith("ftp://") ||
                                             t.a.Value.ToLower().StartsWith("http://") ||
                                             t.a.Value.ToLower().StartsWith("https://")))
                                .Select(t => t.a).ToList();

                        //CDAR_AS_053_07 specific code to find external links.

                        if (externalLinks.Count > 0)
                        {
                            Output = "Fail: Attachment file  " + fZip.FileName + " contains links to external resources." + Environment.NewLine;
                            TestCaseStatus = PackageTestCaseStatus.Fail;
                            // The first HTML file with an external link stops the attachment scan,
                            // but the reference element scan below still runs.
                            break;
                        }
                    }
                }

            }

            // scan LCFs
            if (_validatee.Attachments.Count > 0)
            {
                foreach (XElement item in _validatee.Attachments)
                {
                    XAttribute refAttribute = item.Attributes("value").FirstOrDefault();
                    if (refAttribute == null) continue;
                    string uri = refAttribute.Value.ToLower();
                    if ((uri.StartsWith("http://")) ||
                        (uri.StartsWith("https://")) ||
                        (uri.StartsWith("ftp://"))
                        )
                    {
                        // Output is replaced on each hit, so only the last external reference is
                        // reported.
                        Output = "Fail: reference element refers to an external resource " + refAttribute.Value +
                                 Environment.NewLine;
                        TestCaseStatus = PackageTestCaseStatus.Fail;
                    }
                }
            }
            else if (TestCaseStatus != PackageTestCaseStatus.Fail)
            {
                // When there are no attachment elements and no HTML file failed, the status is set
                // to NotRun here.
                TestCaseStatus = PackageTestCaseStatus.NotRun;
            }
        }
    }
}
