/*
 * Checks that exactly one X509Data element sits under the signature's KeyInfo.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_016 : SignatureBaseTestCase
    {
        public XSP_SDP_016(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var x509DataPath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:KeyInfo/{1}:X509Data",
               SplPfx,
               DsigPfx);

            var xmlNodeList = XmlSignDoc.SelectNodes(x509DataPath, NamespaceManager);


            // Zero fails, and so does more than one, whether they share a KeyInfo or come from
            // separate Signatures.
            if (xmlNodeList == null || xmlNodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
