/*
 * Sets Pass before calling ValidateDependencies, so the dependency check has the last word on the
 * status.
 */
using Ionic.Zip;
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class PKG_CDA_001 : BaseTestCase
	{
		public PKG_CDA_001(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			TestCaseStatus = PackageTestCaseStatus.Pass;
            ValidateDependencies();
        }
	}
}
