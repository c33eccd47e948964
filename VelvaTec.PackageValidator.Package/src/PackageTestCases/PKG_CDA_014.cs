/*
 * Maps the validatee's error count to a result: above zero fails with the count, below zero fails
 * as validation not run, and exactly zero passes.
 */
using VelvaTec.PackageValidator.Package;
using System;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class PKG_CDA_014 : BaseTestCase
    {
        public PKG_CDA_014(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
			if (_validatee.ErrorCount > 0)
			{
				// For example, 3 errors gives "Fail: CDA Document has 3 errors."
				Output = "Fail: CDA Document has " + Convert.ToString(_validatee.ErrorCount) + " errors.";
				TestCaseStatus = PackageTestCaseStatus.Fail;
			}
			else if (_validatee.ErrorCount < 0)
			{
				Output = "Fail: CDA Xml Document validation could not be run.";
				TestCaseStatus = PackageTestCaseStatus.Fail;
			}
			else
			{
				TestCaseStatus = PackageTestCaseStatus.Pass;
			}
		}
	}
}
