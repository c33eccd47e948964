/*
 * Fails each zip entry that is encrypted.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_106 : BaseTestCase
    {
        public XDM_ZIP_106(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            // UsesEncryption is DotNetZip's per-entry flag; unlike XDM_ZIP_105, this case never
            // consults its dependencies.
            FailEachFile(entry => entry.UsesEncryption, "zip entry is encrypted: ");
        }
    }
}
