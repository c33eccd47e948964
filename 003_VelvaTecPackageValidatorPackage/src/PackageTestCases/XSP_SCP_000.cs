/*
 * Checks that the root element of the signature file is signedPayload in the signed payload namespace.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XSP_SCP_000 : SignatureBaseTestCase
    {
        public XSP_SCP_000(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            var xpath = string.Format("/{0}:signedPayload", SplPfx, DsigPfx, ESigNs);
            XmlNodeList nodeList = XmlSignDoc.SelectNodes(xpath, NamespaceManager);
            if (nodeList == null || nodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail: the root element is not a signedPayload of the signed payload namespace";
            }
        }
    }
}
