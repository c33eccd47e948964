/*
 * Checks that the signature contains exactly one Transform element.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_010 : SignatureBaseTestCase
    {
        public XSP_SDP_010(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var transformPath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference/{1}:Transforms/{1}:Transform",
               SplPfx,
               DsigPfx);

            var xmlNodeList = XmlSignDoc.SelectNodes(transformPath, NamespaceManager);

            // The count spans every Transforms under every Reference, so one Reference with two
            // Transform children fails just as zero Transform elements do.
            if (xmlNodeList == null || xmlNodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
