/*
 * Base for test cases that inspect the signature XML held by the validatee. The constructor
 * resolves the namespace manager and the signed payload, signature and eSignature prefixes once.
 * Derived cases call PreValidate or ValidateSingleNode, and both fail the case when no signature
 * document exists.
 */
using System;
using System.Xml;
using VelvaTec.PackageValidator.Package.PackageConformanceAreas;

namespace VelvaTec.PackageValidator.Package
{
    public class SignatureBaseTestCase : BaseTestCase
    {
        protected string DsigPfx;
        protected string ESigNs;
        protected XmlNamespaceManager NamespaceManager;
        protected string SplPfx;

        public SignatureBaseTestCase(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
            // Without a document the manager and prefixes stay null, and PreValidate keeps later
            // code from using them.
            if (XmlSignDoc == null)
                return;
            NamespaceManager = ValidatorHelper.ParseSignDocNamespaces(XmlSignDoc);
            SplPfx = ValidatorHelper.GetSplNamespacePrefix(NamespaceManager);
            DsigPfx = ValidatorHelper.GetDSigNamespacePrefix(NamespaceManager);
            ESigNs = ValidatorHelper.GetESigNamespacePrefix(NamespaceManager);
        }

        /// <summary>
        /// Read from the validatee on each access rather than stored.
        /// </summary>
        public XmlDocument XmlSignDoc => _validatee.XmlSignDoc;

        public bool PreValidate()
        {
            if (XmlSignDoc == null)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail: Test could not be run. Xml Signature file is missing.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes when the XPath, formatted with the signed payload, signature and eSignature
        /// prefixes, selects exactly one node that isValid accepts; otherwise fails with failOutput.
        /// </summary>
        protected void ValidateSingleNode(string xpathFormat, string failOutput, Func<XmlNode, bool> isValid = null)
        {
            if (!PreValidate()) return;
            // The prefixes fill placeholders 0, 1 and 2 in that order; e.g. a format of
            // /{0}:signedPayload with prefix sp selects /sp:signedPayload.
            var nodeList = XmlSignDoc.SelectNodes(string.Format(xpathFormat, SplPfx, DsigPfx, ESigNs), NamespaceManager);
            // A null list fails, and so do zero or several matches.
            if (nodeList != null && nodeList.Count == 1 && (isValid == null || isValid(nodeList[0])))
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;
                return;
            }
            TestCaseStatus = PackageTestCaseStatus.Fail;
            Output = failOutput;
        }
    }
}
