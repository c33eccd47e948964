/*
 * Fails each zip entry that is encrypted.
 */
using System.Linq;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_106 : BaseTestCase
    {
        public XDM_ZIP_106(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            foreach (ZipEntry zfe in _validatee.Files.Where(entry => entry.UsesEncryption))
            {
                Output += "Fail: zip entry is encrypted: " + zfe.FileName + '\n';
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
        }
    }
}
