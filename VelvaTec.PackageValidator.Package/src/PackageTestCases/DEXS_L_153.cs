/*
 * Marks the case as passing, then calls ValidateDependencies; because of this order, any status
 * that call sets replaces the initial Pass.
 */
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class DEXS_L_153 : BaseTestCase
    {
        public DEXS_L_153(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            ValidateDependencies();
        }
    }
}
