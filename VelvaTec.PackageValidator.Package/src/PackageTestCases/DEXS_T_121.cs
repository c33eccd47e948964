/*
 * Passes only when a main sign file exists and no other sign files were recorded; every other
 * combination fails with the multiple sign files message.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class DEXS_T_121 : BaseTestCase
    {
        public DEXS_T_121(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if((_validatee.OtherSignFiles.Count == 0) && _validatee.SignFile != null)
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;
               return;
            }
            TestCaseStatus = PackageTestCaseStatus.Fail;
            Output = "Fail: Multiple sign files found";     
        }
    }
}
