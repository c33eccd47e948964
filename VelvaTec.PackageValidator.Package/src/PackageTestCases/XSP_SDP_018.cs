/*
 * Validates the package's raw signature file against the Nehta.Xsp 2012 signed container profile,
 * and fails on any exception the check raises.
 */
using System.Security.Cryptography.Xml;
using System.Xml;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;
using Nehta.Xsp;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_018 : SignatureBaseTestCase
    {
        public XSP_SDP_018(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            // Without a CDA package there is no signature file to read, so the case returns before
            // PreValidate and leaves the status untouched.
            if (_validatee.CDAPackage == null) return;

            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            VerifySignature();

        }

        public void VerifySignature()
        {
            var signDocAsString = _validatee.CDAPackage.CDASignature.FileContent;

            // Whitespace is preserved on load so the profile check sees the signed bytes as they
            // were written.
            var xmlDoc = new XmlDocument { PreserveWhitespace = true };
            xmlDoc.Load(new System.IO.MemoryStream(signDocAsString));

            try
            {
                var service = XspFactory.Instance.GetSignedContainerProfileService(XspVersion.V_2012);
                service.Check(xmlDoc, new CertificateVerifier());

            }
            catch
            {
                // Every exception, whatever its cause, is reported only as a plain Fail without
                // its message.
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
         
    }
}
