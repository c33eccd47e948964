/*
 * Checks that the signature has exactly one Reference and that no Reference lacks a URI attribute.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_006 : SignatureBaseTestCase
    {
        public XSP_SDP_006(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            // Existence of any references without a URI is failure
            var referencesWithoutUriPath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference[not(@URI)]",
                SplPfx,
                DsigPfx);

            var references = XmlSignDoc.SelectNodes(referencesWithoutUriPath, NamespaceManager);

            // Returns on the first failure, so a missing URI is reported before the Reference
            // count is looked at.
            if (references != null && references.Count > 0)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
                return;
            }


            var referenceNodePath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference",
               SplPfx,
               DsigPfx);

            var xmlNodeList = XmlSignDoc.SelectNodes(referenceNodePath, NamespaceManager);

            // The count covers every Signature under signatures. Two Signatures with one Reference
            // each give a count of 2 and fail, as does a count of zero.
            if (xmlNodeList == null || xmlNodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }

    }
}
