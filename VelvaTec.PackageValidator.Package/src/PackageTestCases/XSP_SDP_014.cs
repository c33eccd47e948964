/*
 * Checks that the first Reference DigestMethod in the signature is SHA-1.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_014 : SignatureBaseTestCase
    {
        const string algorithm = "http://www.w3.org/2000/09/xmldsig#sha1";

        public XSP_SDP_014(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var referenceDigestMethodPath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference/{1}:DigestMethod/@Algorithm",
                SplPfx,
                DsigPfx);

            var xmlNode = XmlSignDoc.SelectSingleNode(referenceDigestMethodPath, NamespaceManager);

            // A missing value and a different value both fail, with an Output naming the expected
            // algorithm. The match is an exact string match, so a trailing space or a change of
            // case fails.
            if (xmlNode == null || xmlNode.Value != algorithm)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Algorithm doesn't match 'http://www.w3.org/2000/09/xmldsig#sha1'";
            }
        }
    }
}
