/*
 * Checks that the signature carries no Object elements; any Object under any Signature fails the
 * case.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_019 : SignatureBaseTestCase
    {
        public XSP_SDP_019(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var objectPath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:Object",
               SplPfx,
               DsigPfx);

            var xmlNodeList = XmlSignDoc.SelectNodes(objectPath, NamespaceManager);

            // A missing or empty list returns with the case still at Pass; otherwise the method
            // falls through to Fail.
            if (xmlNodeList == null || xmlNodeList.Count == 0) return;
            TestCaseStatus = PackageTestCaseStatus.Fail;
            Output = "Fail";

        }
    }
}
