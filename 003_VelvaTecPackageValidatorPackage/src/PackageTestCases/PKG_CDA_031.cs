/*
 * Checks that the eSignature names its approver by exactly one personId.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_031 : SignatureBaseTestCase
    {
        public PKG_CDA_031(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            var xpath = string.Format("/{0}:signedPayload/{0}:signedPayloadData/{2}:eSignature//{2}:personId", SplPfx, DsigPfx, ESigNs);
            XmlNodeList nodeList = XmlSignDoc.SelectNodes(xpath, NamespaceManager);
            if (nodeList == null || nodeList.Count != 1 || nodeList[0].InnerText.Trim() == "")
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail: eSignature must name its approver by exactly one personId";
            }
        }
    }
}
