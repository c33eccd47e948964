/*
 * Checks references whose parent value has the nested CDA package media type, skipping http, https
 * and fragment values. Each must name a zip entry directly in the base directory; all problems are
 * gathered into one Output text and the case fails, otherwise it passes. It does nothing when no
 * such reference exists.
 */
using VelvaTec.PackageValidator.Package;
using System.Linq;
using Nehta.VendorLibrary.CDAPackage.PackageChecker;
using System.Xml.Linq;
using System.Web;
using Ionic.Zip;
using System.Collections.Generic;
using System;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class PKG_CDA_005 : InputXmlBaseTestCase
    {
        public PKG_CDA_005(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;

            List<XElement> listReference = (from cd in _validatee.CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
                                            where cd.Parent != null 
                                            && cd.Parent.Name == PackageCheckerConstants.HL7NS + "value"
                                            && cd.Parent.Attribute("mediaType").Value == "application/x.electronichealth.cda.package" 
                                            && cd.Attribute("value") != null && !cd.Attribute("value").Value.StartsWith("http://") 
                                            && !cd.Attribute("value").Value.StartsWith("https://") 
                                            && !cd.Attribute("value").Value.StartsWith("#")
                                            select cd).ToList();

            if (listReference.Count == 0)
                return;
          
            string basedir = ValidatorHelper.GetBaseDir(_validatee);

            // Backslashes become slashes first, so "sub\inner.zip" and "sub/inner.zip" are judged
            // alike below.
            IEnumerable<string> fileNames = from element in listReference
                                            select element.Attribute("value").Value.Replace('\\', '/');


            // Stripping basedir.Length characters turns, for a base of "pkg/", the entry
            // "pkg/inner.zip" into "inner.zip".
            var entries = (from zfe in _validatee.Files
                           select zfe.FileName.Substring(basedir.Length)).ToList();

            bool success = true;
            string tmpOutput = "";

            foreach (var referenceName in fileNames)
            {
                // Test that the reference doesn't point to a child directory.
                if ((referenceName.IndexOf("/") > 0) || (referenceName.IndexOf("\\") > 0))
                {
                    // An IndexOf greater than zero flags a slash after the first character, so
                    // "sub/inner.zip" fails while a leading "/inner.zip" goes on to the lookup.
                    tmpOutput += "Fail: Attachment " + referenceName + " is referenced in a subfolder and subfolders are not supported " + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    success = false;
                    continue;
                }

                if (!entries.Contains(referenceName))
                {
                    // Contains compares ordinally, so "Inner.zip" does not match "inner.zip".
                    tmpOutput += "Fail: Attachment " + referenceName + " not found. " + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    success = false;
                    continue;
                }
            }
            // Output is replaced, not appended to, and success alone decides whether Pass is set.
            Output = tmpOutput;
            if (success)
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;
            }
        }
    }
}
