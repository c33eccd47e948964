/*
 * The method inspects no files itself: it sets Pass and then calls ValidateDependencies, so any
 * status that call sets is the final one.
 */
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Append an HTM file as the top attachment to the attachment list (audit of package) is REQUIRED for CDA R7 packages
    /// This control has been removed.
    /// </summary>
    class PKG_CDA_013 : BaseTestCase
    {
        public PKG_CDA_013(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            ValidateDependencies();
        }
    }
}
