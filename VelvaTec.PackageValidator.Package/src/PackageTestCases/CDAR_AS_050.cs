/*
 * Checks that each linkHtml href in the CDA input document that looks like a package file
 * reference names a file present in the package. Hrefs are filtered, URL-decoded and collected
 * first, then compared against the package's file names, and the first missing name fails the
 * case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
   
    internal class CDAR_AS_050: InputXmlBaseTestCase
    {
        public CDAR_AS_050(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        /// <summary>
        /// CDAR_AS_050:	An internal file reference element must reference a file name that exists in the package
        /// </summary>
        public override void Validate()
        {
            if (!PreValidate()) return;
            var linkHtmlNodes = _validatee.CDAInputXmlDocument.GetElementsByTagName("linkHtml");
            if (linkHtmlNodes.Count == 0) return;  // there are no linkHtml links to check, so the test case  trivially passes
            IList<string> referencedNamesNotInPackage = new List<string>();    // Collect the referenced file names

            foreach (XmlNode node in linkHtmlNodes)
            {
                var attHref = node.Attributes["href"];
                if (attHref == null) continue;
                var href = attHref.Value;

                //just ignore the ones that are just anchors.
                if (string.IsNullOrWhiteSpace(href))
                {
                    continue;
                }
                // A colon marks a URI scheme such as http: or mailto:, and a leading # is an
                // in-document anchor, so neither names a package file.
                if ((href.Contains(":")) || (href.StartsWith("#")))
                {
                    continue;
                }
                // Percent-escapes are decoded so that "scan%20one.pdf" is looked up as "scan
                // one.pdf", while a plus sign stays as it is.
                var rfFileName = System.Uri.UnescapeDataString(href);
                referencedNamesNotInPackage.Add(rfFileName);
            }

            // If every href was filtered out, return without setting a status.
            if (!referencedNamesNotInPackage.Any()) return;

            foreach (var linkHtmlName in referencedNamesNotInPackage)
            {
                // Only the first missing name is reported in Output.
                if (!_validatee.FileNames.Contains(linkHtmlName))
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = $"Fail: linkHtml element {linkHtmlName} was not found in the package";
                    return;
                }
            }
            TestCaseStatus = PackageTestCaseStatus.Pass;
        }
    }
}
