/*
 * Fails each zip entry whose path is absolute or climbs out of the package.
 */
using System.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_109 : BaseTestCase
    {
        public XDM_ZIP_109(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            FailEachFile(entry => entry.FileName.StartsWith("/") || entry.FileName.Split('/').Contains(".."), "zip entry path leaves the package: ");
        }
    }
}
