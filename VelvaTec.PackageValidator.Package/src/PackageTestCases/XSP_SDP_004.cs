/*
 * Checks that the SignedInfo signature method of the signature is RSA with SHA-1.
 */
using System.Security.Cryptography.Xml;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_004: SignatureBaseTestCase
    {
        const string algorithm = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";

        public XSP_SDP_004(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var signatureMethodPath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:SignatureMethod/@Algorithm",
                SplPfx,
                DsigPfx);

            var xmlNode = XmlSignDoc.SelectSingleNode(signatureMethodPath, NamespaceManager);

            // A missing SignatureMethod Algorithm leaves the case at Pass. Only a different value,
            // compared exactly as a string, fails it, and only the first match is checked.
            if (xmlNode != null && xmlNode.Value != algorithm)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }

    }
}
