/*
 * Fails each zip entry whose name holds a character that Windows forbids in file names, then lets
 * a failed dependency fail the case too.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_105 : BaseTestCase
    {
        private static readonly char[] ForbiddenCharacters = { '<', '>', ':', '"', '\\', '|', '?', '*' };

        public XDM_ZIP_105(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            FailEachFile(entry => entry.FileName.IndexOfAny(ForbiddenCharacters) >= 0, "file name has a character Windows forbids: ");
            ValidateDependencies();
        }
    }
}
