/*
 * Checks that the signed container holds exactly one signatures element.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XSP_SCP_001 : SignatureBaseTestCase
    {
        public XSP_SCP_001(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            ValidateSingleNode("/{0}:signedPayload/{0}:signatures", "Fail: signedPayload must hold exactly one signatures element");
        }
    }
}
