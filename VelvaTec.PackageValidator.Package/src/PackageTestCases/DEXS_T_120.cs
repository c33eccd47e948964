/*
 * Starts from Pass and defers to ValidateDependencies afterwards, so a status that call sets wins.
 */
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class DEXS_T_120 : BaseTestCase
	{

		public DEXS_T_120(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			TestCaseStatus = PackageTestCaseStatus.Pass;
			ValidateDependencies();
		}
	}
}
