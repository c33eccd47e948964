/*
 * Checks that the eSignature names its approver by exactly one personId.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_031 : SignatureBaseTestCase
    {
        public PKG_CDA_031(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            ValidateSingleNode("/{0}:signedPayload/{0}:signedPayloadData/{2}:eSignature//{2}:personId", "Fail: eSignature must name its approver by exactly one personId", node => node.InnerText.Trim() != "");
        }
    }
}
