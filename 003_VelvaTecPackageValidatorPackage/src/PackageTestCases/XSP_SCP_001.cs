/*
 * Checks that the signed container holds exactly one signatures element.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XSP_SCP_001 : SignatureBaseTestCase
    {
        public XSP_SCP_001(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            var xpath = string.Format("/{0}:signedPayload/{0}:signatures", SplPfx, DsigPfx, ESigNs);
            XmlNodeList nodeList = XmlSignDoc.SelectNodes(xpath, NamespaceManager);
            if (nodeList == null || nodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail: signedPayload must hold exactly one signatures element";
            }
        }
    }
}
