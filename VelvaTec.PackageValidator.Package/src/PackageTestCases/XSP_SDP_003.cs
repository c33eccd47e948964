/*
 * Checks that the SignedInfo canonicalization method of the signature is Exclusive XML
 * Canonicalization.
 */
using System.Security.Cryptography.Xml;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_003 : SignatureBaseTestCase
    {
        const string algorithm = "http://www.w3.org/2001/10/xml-exc-c14n#";

        public XSP_SDP_003(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var canonicalizationMethodPath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:CanonicalizationMethod/@Algorithm",
                SplPfx,
                DsigPfx);

            var xmlNode = XmlSignDoc.SelectSingleNode(canonicalizationMethodPath, NamespaceManager);

            // Only an Algorithm that is present and different fails the case. When the attribute
            // is missing the case stays Pass, and only the first CanonicalizationMethod found is
            // checked, as an exact string.
            if (xmlNode != null && xmlNode.Value != algorithm)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }

    }

}
