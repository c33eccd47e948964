/*
 * Checks that at least one Reference in the signature has a Transforms element, and fails when
 * none is found.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_009 : SignatureBaseTestCase
    {
        public XSP_SDP_009(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            var transformsPath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference/{1}:Transforms",
               SplPfx,
               DsigPfx);

            var xmlNodeList = XmlSignDoc.SelectNodes(transformsPath, NamespaceManager);

            // One Transforms element under any Reference of any Signature is enough to pass; an
            // empty list fails.
            if (xmlNodeList == null || xmlNodeList.Count == 0)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
