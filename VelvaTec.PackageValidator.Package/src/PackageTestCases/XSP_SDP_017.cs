/*
 * Checks that exactly one X509Certificate element is present under the signature's KeyInfo
 * X509Data.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_017 : SignatureBaseTestCase
    {
        public XSP_SDP_017(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var x509CertificatePath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:KeyInfo/{1}:X509Data/{1}:X509Certificate",
               SplPfx,
               DsigPfx);

            var xmlNodeList = XmlSignDoc.SelectNodes(x509CertificatePath, NamespaceManager);


            // The count spans all X509Data elements, so several X509Certificate elements fail the
            // check, as does none.
            if (xmlNodeList == null || xmlNodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
