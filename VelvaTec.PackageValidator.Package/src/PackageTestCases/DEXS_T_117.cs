/*
 * Sets Pass and then calls ValidateDependencies, so any status set by that call takes precedence
 * over the Pass.
 */
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	class DEXS_T_117 : BaseTestCase
	{
		public DEXS_T_117(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			TestCaseStatus = PackageTestCaseStatus.Pass;
			ValidateDependencies();
        }
    }
}
