/*
 * Passes only when exactly one Signature element sits at /signedPayload/signatures, resolved
 * through the base class's prefixes and namespace manager.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_025 : SignatureBaseTestCase
    {
        public PKG_CDA_025(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            var xpath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature", SplPfx, DsigPfx);
            XmlNodeList signatureNodeList = XmlSignDoc.SelectNodes(xpath, NamespaceManager);
            // Zero matches or more than one match both fail.
            if (signatureNodeList == null || signatureNodeList.Count != 1)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
