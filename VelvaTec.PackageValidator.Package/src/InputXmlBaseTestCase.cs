/*
 * A test case that reads the CDA document of the package.
 */
namespace VelvaTec.PackageValidator.Package
{
    public abstract class InputXmlBaseTestCase : BaseTestCase
    {
        protected InputXmlBaseTestCase(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public bool PreValidate()
        {
            if (_validatee.CDAInputXmlDocument != null) return true;
            TestCaseStatus = PackageTestCaseStatus.Fail;
            Output = "Fail: Test could not be run. CDA document is missing.";
            return false;
        }
    }
}
