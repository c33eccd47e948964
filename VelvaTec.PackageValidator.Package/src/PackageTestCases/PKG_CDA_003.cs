/*
 * Begins from a Pass status and then calls ValidateDependencies; any status that call sets
 * replaces the Pass because the call runs second.
 */
using Ionic.Zip;
using VelvaTec.PackageValidator.Package;


namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class PKG_CDA_003 : BaseTestCase
	{
		public PKG_CDA_003(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			TestCaseStatus = PackageTestCaseStatus.Pass;
            ValidateDependencies();
        }
	}
}
