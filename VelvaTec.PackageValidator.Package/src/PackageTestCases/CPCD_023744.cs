/*
 * Checks the certificate that signed the package, using the summary SignFileUtils extracts from
 * the signature document. Four checks run in order: organisation policies and subject number,
 * issuer name, validity at signing time, and chain building with revocation. The first that fails
 * sets its message and Fail, and Pass is set only when all succeed.
 */
using System;
using Nehta.VendorLibrary.CDAPackage;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_023744 : BaseTestCase
    {
        public CPCD_023744(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            var summary = SignFileUtils.GetSignFileSummary(_validatee.XmlSignDoc);

            if (!HasOrganisationPolicyAndIdentifier(summary))
            {
                Output = "Fail: CDA Package has NOT been signed with a NASH PKI certificate for a healthcare provider organisation, or a supporting organisation (a CSP or GSO).";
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
        /// Builds a chain for the signing certificate as of SignTime, checking revocation online
        /// for the end certificate only. No verification flags are relaxed, so any chain status
        /// error, including revocation that cannot be determined, makes Build return false; any
        /// exception also gives false.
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
            // Both comparisons are strict: a signature made at exactly ValidFrom or exactly
            // ValidTo fails.
            return (summary.ValidFrom.CompareTo(summary.SignTime) < 0) &&
                   (summary.ValidTo.CompareTo(summary.SignTime) > 0);
        }

        private bool IsIssuedByNashAuthority(SignFileSummary summary)
        {
            var issuer = summary.Certificate.Issuer;
            // The issuer must begin with one of four common names, the production and test forms
            // of both the Certificate and Certification Authority spellings.
            return (issuer.StartsWith("CN=Medicare Australia Organisation Certificate Authority")) ||
                   (issuer.StartsWith("CN=Medicare Australia Organisation Certification Authority")) ||
                   (issuer.StartsWith("CN=Test Medicare Australia Organisation Certificate Authority")) ||
                    (issuer.StartsWith("CN=Test Medicare Australia Organisation Certification Authority"));
        }

        private bool HasOrganisationPolicyAndIdentifier(SignFileSummary summary)
        {
            // Subject.Contains matches anywhere in the subject, so any of the four number strings
            // passes; CPCD_023748 accepts only the first.
            return (SignFileUtils.CheckCertificateHasNashOrgPolicies(summary.Certificate)) && (
                ((summary.Subject.Contains("800362")) || (summary.Subject.Contains("800363")) ||
                 (summary.Subject.Contains("800364")) || (summary.Subject.Contains("900360"))
                    ));
        }
    }
}
