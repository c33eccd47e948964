/*
 * Checks that the eSignature holds exactly one signingTime, an XML Schema dateTime.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_030 : SignatureBaseTestCase
    {
        public PKG_CDA_030(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            var xpath = string.Format("/{0}:signedPayload/{0}:signedPayloadData/{2}:eSignature/{2}:signingTime", SplPfx, DsigPfx, ESigNs);
            XmlNodeList nodeList = XmlSignDoc.SelectNodes(xpath, NamespaceManager);
            if (nodeList == null || nodeList.Count != 1 || !IsDateTime(nodeList[0].InnerText))
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail: eSignature must hold exactly one signingTime that is a dateTime";
            }
        }

        private static bool IsDateTime(string text)
        {
            try
            {
                XmlConvert.ToDateTimeOffset(text);
                return true;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }
    }
}
