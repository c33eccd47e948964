/*
 * Fails each zip entry that is neither stored nor deflated.
 */
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_108 : BaseTestCase
    {
        public XDM_ZIP_108(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            FailEachFile(entry => entry.CompressionMethod != CompressionMethod.None && entry.CompressionMethod != CompressionMethod.Deflate, "zip entry is neither stored nor deflated: ");
        }
    }
}
