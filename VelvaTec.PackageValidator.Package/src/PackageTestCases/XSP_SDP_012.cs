/*
 * Checks that the first Transform of the signature uses Exclusive XML Canonicalization.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_012: SignatureBaseTestCase
    {
        const string algorithm = "http://www.w3.org/2001/10/xml-exc-c14n#";
        
        public XSP_SDP_012(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var transformAlgorithmPath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference/{1}:Transforms/{1}:Transform/@Algorithm",
                SplPfx,
                DsigPfx);

            var xmlNode = XmlSignDoc.SelectSingleNode(transformAlgorithmPath, NamespaceManager);

            // Unlike the canonicalization method check, a missing Algorithm fails here just as a
            // different one does. Only the first Transform Algorithm found is compared.
            if (xmlNode == null || xmlNode.Value != algorithm)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }

    }
}
