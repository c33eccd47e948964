/*
 * Checks that the root element of the signature file is signedPayload in the signed payload namespace.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XSP_SCP_000 : SignatureBaseTestCase
    {
        public XSP_SCP_000(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            ValidateSingleNode("/{0}:signedPayload", "Fail: the root element is not a signedPayload of the signed payload namespace");
        }
    }
}
