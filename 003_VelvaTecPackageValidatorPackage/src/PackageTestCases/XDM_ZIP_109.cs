/*
 * Fails each zip entry whose path is absolute or climbs out of the package.
 */
using System.Linq;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_109 : BaseTestCase
    {
        public XDM_ZIP_109(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            foreach (ZipEntry zfe in _validatee.Files.Where(entry => entry.FileName.StartsWith("/") || entry.FileName.Split('/').Contains("..")))
            {
                Output += "Fail: zip entry path leaves the package: " + zfe.FileName + '\n';
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
        }
    }
}
