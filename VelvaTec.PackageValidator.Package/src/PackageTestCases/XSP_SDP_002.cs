/*
 * Verifies the cryptographic signature of the signed document. The first Signature element is
 * loaded into a SignedXml over XmlSignDoc, and a load failure fails the case. The certificate from
 * the base class is then passed to CheckSignature, and a false result or any exception fails the
 * case.
 */
using System;
using System.Security.Cryptography.Xml;
using System.Xml;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_002: SignatureBaseTestCase
    {
        public XSP_SDP_002(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            var signedXml = new SignedXml(XmlSignDoc);

            try
            {
                var nodeList = XmlSignDoc.SelectNodes(string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature",
                    SplPfx, DsigPfx), NamespaceManager);

                // When no Signature matches, nodeList[0] is null and LoadXml throws, which lands
                // in the catch as an invalid Signature element.
                if (nodeList != null)
                    signedXml.LoadXml((XmlElement)nodeList[0]);

            }
            catch
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Signature element is not valid.";
                return;
            }
            
            try
            {
                if (!CreateCertificate())
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    return;
                }
                // Passing true checks only the signature value against the certificate's key and
                // skips certificate chain validation.
                var signedXmlCheck = signedXml.CheckSignature(_x509Certificate, true);

                if (!signedXmlCheck)
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = "Fail";
                }
            }
            catch (Exception ex)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Signature Certificate is not valid. " + ex.Message;
            }
        }

    }
}
