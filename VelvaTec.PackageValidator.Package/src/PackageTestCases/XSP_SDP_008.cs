/*
 * Checks that the first Reference URI points at the signedPayloadData element by its id.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_008 : SignatureBaseTestCase
    {
        public XSP_SDP_008(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;

            TestCaseStatus = PackageTestCaseStatus.Pass;

            var referencesUriNodePath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference/@URI",
                SplPfx,
                DsigPfx);

            var referenceUriNode = XmlSignDoc.SelectSingleNode(referencesUriNodePath, NamespaceManager);

            var idNodePath = string.Format("/{0}:signedPayload/{0}:signedPayloadData/@id", SplPfx);
            var idNode = XmlSignDoc.SelectSingleNode(idNodePath, NamespaceManager);

            // A missing id or a missing or empty URI fails the case. Otherwise the first character
            // of the URI is dropped before comparing, so "#ID1" matches id="ID1". The comparison is
            // case-sensitive, and only the first Reference URI is considered.
            if (idNode == null ||
                referenceUriNode == null || referenceUriNode.Value == "" ||
                referenceUriNode.Value.Substring(1) != idNode.Value)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
