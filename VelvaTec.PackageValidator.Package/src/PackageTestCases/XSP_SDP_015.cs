/*
 * Checks that the signature has exactly one KeyInfo element.
 */
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_015 : SignatureBaseTestCase
    {
        public XSP_SDP_015(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            
            var keyInfoPath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:KeyInfo",
               SplPfx,
               DsigPfx);

            var xmlNodeList = XmlSignDoc.SelectNodes(keyInfoPath, NamespaceManager);


            // The count covers every Signature under signatures, so two Signatures with one
            // KeyInfo each fail, as does a Signature with none.
            if (xmlNodeList == null || xmlNodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }

        }
    }
}
