/*
 * Checks that the eSignature holds exactly one Manifest.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_029 : SignatureBaseTestCase
    {
        public PKG_CDA_029(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            var xpath = string.Format("/{0}:signedPayload/{0}:signedPayloadData/{2}:eSignature/{1}:Manifest", SplPfx, DsigPfx, ESigNs);
            XmlNodeList nodeList = XmlSignDoc.SelectNodes(xpath, NamespaceManager);
            if (nodeList == null || nodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail: eSignature must hold exactly one Manifest";
            }
        }
    }
}
