/*
 * For each attachment reference that names a file in the package, checks that the file's extension
 * is one of those ValidatorHelper lists for the parent element's mediaType. Each mismatch sets
 * Fail and adds a line to Output, while references to files outside the package are skipped.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_024630 : BaseTestCase
    {
        public CPCD_024630(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }
        public override void Validate()
        {
            if (!_validatee.PackagedAttachments.Any()) return;  // skip the testcase there are no attachments
            TestCaseStatus = PackageTestCaseStatus.Pass;  // allow testcase to fail if a file attached has an invalid file type

            foreach (XElement item in _validatee.Attachments)
            {
                // An attachment element without a value attribute names no package file.
                var refValue = item.Attributes("value").FirstOrDefault()?.Value;
                if (!_validatee.FileNames.Contains(refValue))
                    continue;  // A testcase already exists for this condition; skip it if it comes up

                if (item.Parent == null) continue;  // safety first
                var mediaType = item.Parent.Attribute("mediaType").Value;
                var fileExtensions = ValidatorHelper.UnrestrictedMediaTypeToFileExtension(mediaType);
                // The extension is lower-cased and stripped of its dot: "Scan.PDF" becomes "pdf", and
                // a name without one gives "".
                var refExtension = Path.GetExtension(refValue).ToLower().TrimStart('.');

                if (!fileExtensions.Contains(refExtension))
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    // Appended, not replaced, so every mismatch is listed on its own line.
                    Output += "Failed: extension '" + refExtension + "' did not match MIME Type '" + mediaType + "' \n";
                    continue;
                }
                
              
            }
        }

    }
}
