/*
 * Uses the same pattern: Pass first, then ValidateDependencies, whose result stands because
 * nothing runs after it.
 */
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class PKG_CDA_007 : BaseTestCase
    {
        public PKG_CDA_007(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
		{
			TestCaseStatus = PackageTestCaseStatus.Pass;
            ValidateDependencies();
        }
	}
}
