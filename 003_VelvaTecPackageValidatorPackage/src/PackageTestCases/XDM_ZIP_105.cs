/*
 * Fails each zip entry whose name holds a character that Windows forbids in file names, then lets
 * a failed dependency fail the case too.
 */
using System.Linq;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XDM_ZIP_105 : BaseTestCase
    {
        private static readonly char[] ForbiddenCharacters = { '<', '>', ':', '"', '\\', '|', '?', '*' };

        public XDM_ZIP_105(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            foreach (ZipEntry zfe in _validatee.Files.Where(entry => entry.FileName.IndexOfAny(ForbiddenCharacters) >= 0))
            {
                Output += "Fail: file name has a character Windows forbids: " + zfe.FileName + '\n';
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
            ValidateDependencies();
        }
    }
}
