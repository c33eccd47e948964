/*
 * Checks that the eSignature holds exactly one Manifest.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_029 : SignatureBaseTestCase
    {
        public PKG_CDA_029(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            // The Manifest is sought only directly under eSignature, which sits in
            // signedPayloadData under the signedPayload root; the {0}–{2} prefix placeholders are
            // left for ValidateSingleNode to resolve.
            ValidateSingleNode("/{0}:signedPayload/{0}:signedPayloadData/{2}:eSignature/{1}:Manifest", "Fail: eSignature must hold exactly one Manifest");
        }
    }
}
