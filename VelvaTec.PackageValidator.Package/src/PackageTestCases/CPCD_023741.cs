/*
 * Runs the base class CheckMimeType on each attachment element and returns with no status when
 * there are none. The Pass set before the loop stands unless a check on some element changes it.
 */
using System.Linq;
using System.Xml.Linq;
using Nehta.VendorLibrary.CDAPackage;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_023741 : BaseTestCase
    {
        public CPCD_023741(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            if (!_validatee.Attachments.Any()) return;  // skip the testcase there are no attachments
            TestCaseStatus = PackageTestCaseStatus.Pass;  // allow testcase to fail if a linked clinical file has an invalid file type

            foreach (XElement item in _validatee.Attachments)
            {
                CheckMimeType(item);
            }
        }
    }
}
