/*
 * Checks the package's signing certificate in four ordered steps from the SignFileUtils summary;
 * the first failing step sets its message and Fail, otherwise Pass. It matches CPCD_023744 step
 * for step except that the first step accepts only subjects containing 800362, the value
 * CPCD_P_CertificateBase names HPIO_Prefix, rather than any of four values.
 */
using System;
using Nehta.VendorLibrary.CDAPackage;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_023748 : BaseTestCase
    {
        public CPCD_023748(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            var summary = SignFileUtils.GetSignFileSummary(_validatee.XmlSignDoc);

            if (!HasOrganisationPolicyAndIdentifier(summary))
            {
                Output = "Fail: CDA Package has NOT been signed with a NASH PKI certificate for a healthcare provider organisation";
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
            else if (!IsIssuedByNashAuthority(summary))
            {
                Output = "Fail: the CDA Package has NOT been signed with a certificate issued by the NASH Certification Authority.";
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
            else if (!WasCurrentAtSigningTime(summary))
            {
                Output = "Fail:   the NASH PKI certificate used to sign the CDA package was NOT current at the time of signing.";
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
            else if (!HasValidChain(summary))
            {
                Output = "Fail:  The certificate is NOT a valid NASH PKI certificate as issued by the NASH Certification Authority.";
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
            else
                TestCaseStatus = PackageTestCaseStatus.Pass;
        }

        /// <summary>
        /// The chain is built as of the signing time with online revocation checking of the end
        /// certificate only; Build returns false on any chain status error, and an exception is
        /// caught and reported as false.
        /// </summary>
        private bool HasValidChain(SignFileSummary summary)
        {
            try
            {
                // One second for fetching revocation data.
                var chain = new System.Security.Cryptography.X509Certificates.X509Chain
                {
                    ChainPolicy =
                    {
                        RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.Online,
                        RevocationFlag = System.Security.Cryptography.X509Certificates.X509RevocationFlag.EndCertificateOnly,
                        UrlRetrievalTimeout = TimeSpan.FromMilliseconds(1000),
                        VerificationTime = summary.SignTime
                    }
                };
                return chain.Build(summary.Certificate);
            }
            catch
            {
            }
            return false;
        }

        private bool WasCurrentAtSigningTime(SignFileSummary summary)
        {
            // The signing time must lie strictly inside the validity period: signed one second
            // after ValidFrom passes, signed at ValidTo fails.
            return (summary.ValidFrom.CompareTo(summary.SignTime) < 0) &&
                   (summary.ValidTo.CompareTo(summary.SignTime) > 0);
        }

        private bool IsIssuedByNashAuthority(SignFileSummary summary)
        {
            var issuer = summary.Certificate.Issuer;
            // Any of the four issuer common-name prefixes is accepted, test issuers included.
            return (issuer.StartsWith("CN=Medicare Australia Organisation Certificate Authority")) ||
                   (issuer.StartsWith("CN=Medicare Australia Organisation Certification Authority")) ||
                   (issuer.StartsWith("CN=Test Medicare Australia Organisation Certificate Authority")) ||
                    (issuer.StartsWith("CN=Test Medicare Australia Organisation Certification Authority"));
        }
        private bool HasOrganisationPolicyAndIdentifier(SignFileSummary summary)
        {
            // Both the organisation policy check and the subject substring must hold.
            return (SignFileUtils.CheckCertificateHasNashOrgPolicies(summary.Certificate)) && (summary.Subject.Contains("800362"));
        }
    }
}
