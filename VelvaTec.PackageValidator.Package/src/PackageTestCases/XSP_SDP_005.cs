/*
 * Checks that the signature's SignedInfo contains at least one Reference element, and fails when
 * none is found.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_005 : SignatureBaseTestCase
    {
        public XSP_SDP_005(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var referencePath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference",
               SplPfx,
               DsigPfx);

            // The path runs through every Signature under signatures, so a Reference in any of
            // them satisfies the check.
            var xmlNodeList = XmlSignDoc.SelectNodes(referencePath, NamespaceManager);

            if (xmlNodeList == null || xmlNodeList.Count == 0)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
