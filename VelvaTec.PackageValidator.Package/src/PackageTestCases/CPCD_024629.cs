/*
 * Runs the base class extension and MIME type check on the file name of each packaged attachment,
 * returning without a status when there are none.
 */
using System.IO;
using System.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_024629 : BaseTestCase
    {
        public CPCD_024629(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!_validatee.PackagedAttachments.Any()) return;  // skip the testcase there are no attachments
            TestCaseStatus = PackageTestCaseStatus.Pass;  // allow testcase to fail if a file attached has an invalid file type

            foreach (string item in _validatee.PackagedAttachments)
            {
                // Folders are dropped, so "attach/scan.PDF" is checked as "scan.PDF".
                CheckFileExtensionMimeType(Path.GetFileName(item));
            }
        }
    }
}
