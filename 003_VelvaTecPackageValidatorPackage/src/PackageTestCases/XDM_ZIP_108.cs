/*
 * Fails each zip entry that is neither stored nor deflated.
 */
using System.Linq;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_108 : BaseTestCase
    {
        public XDM_ZIP_108(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            foreach (ZipEntry zfe in _validatee.Files.Where(entry => entry.CompressionMethod != CompressionMethod.None && entry.CompressionMethod != CompressionMethod.Deflate))
            {
                Output += "Fail: zip entry is neither stored nor deflated: " + zfe.FileName + '\n';
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
        }
    }
}
