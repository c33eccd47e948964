/*
 * Runs the Nehta.Xsp 2012 signed container profile check over the raw signature file of the CDA
 * package, and fails the case if the check throws.
 */
using System.Xml;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;
using Nehta.Xsp;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_004_1 : SignatureBaseTestCase
    {
        public XSP_SDP_004_1(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            // With no CDA package the case returns before PreValidate and without setting any
            // status.
            if (_validatee.CDAPackage == null) return;

            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            VerifySignature();
        }

        public void VerifySignature()
        {
            var signDocAsString = _validatee.CDAPackage.CDASignature.FileContent;

            // Whitespace is kept so the signature bytes reach the profile check without whitespace
            // normalization, which signature digests depend on.
            var xmlDoc = new XmlDocument { PreserveWhitespace = true };
            xmlDoc.Load(new System.IO.MemoryStream(signDocAsString));

            try
            {
                var service = XspFactory.Instance.GetSignedContainerProfileService(XspVersion.V_2012);
                service.Check(xmlDoc, new CertificateVerifier());

            }
            catch
            {
                // Any exception from the profile service becomes a plain Fail without its message.
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
        }
    }
}
