/*
 * Assigns Pass and then calls ValidateDependencies, so any status set in that call overrides the
 * Pass.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_012 : BaseTestCase
    {
        public PKG_CDA_012(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            ValidateDependencies();
        }
    }
}
