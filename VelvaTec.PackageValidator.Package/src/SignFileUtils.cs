/*
 * Reads details out of eSignature files and their X.509 certificates, and classifies certificates
 * by the policy OIDs in the constants. GetSignFileSummary collects the signer name, id and signing
 * time from the eSignature element, then the subject, alternative names, policies and validity
 * from the embedded dsig certificate. It uses the policy checks to set IsNashCert.
 * GetOtherSignFilesList picks out zip entries whose files are signedPayload XML. The remaining
 * helpers extract an identifier from a subject name or map policy text to a description, and
 * SignFileUtils keeps no state between its static calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Ionic.Zip;
using Nehta.Xsp;

namespace VelvaTec.PackageValidator.Package
{
    internal class CertificateVerifier : ICertificateVerifier
    {
        public void Verify(X509Certificate2 certificate)
        {
        }
    }

    public class SignFileSummary
    {
        public SignFileSummary()
        {
            // Starts with an empty list so callers can enumerate policies even when no certificate
            // is read.
            CertificatePolicies = new List<string>();
        }

        public bool IsNashCert { get; set; }
        public DateTime SignTime { get; set; }
        public string SignTimeText { get; set; }
        public string ApproverPersonId { get; set; }
        public string ApproverPersonName { get; set; }
        public string Subject { get; set; }
        public string SubjectAlternativeName { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public IList<string> CertificatePolicies { get; set; }
        public X509Certificate2 Certificate { get; set; }
    }

    public class SignFileUtils
    {
        /// <summary>
        /// Tag lookups below pass these namespace URIs, so elements with the same local name in
        /// other namespaces are ignored.
        /// </summary>
        private const string eSig = "http://ns.electronichealth.net.au/cdaPackage/xsd/eSignature/2012";
        private const string dsig = "http://www.w3.org/2000/09/xmldsig#";

        private const string payload = "http://ns.electronichealth.net.au/xsp/xsd/SignedPayload/2010";

        /// <summary>
        /// Standard X.509 extension OIDs for subject alternative name and certificate policies.
        /// </summary>
        private const string SAN_OID = "2.5.29.17";
        private const string POLICIES_OID = "2.5.29.32";

        /// <summary>
        /// Checked by the Policy helpers; 11_1 is the one left out of the organisation check.
        /// </summary>
        public const string Nash_Policy_OID_10_1 = "1.2.36.174030967.1.10.1.1";
        public const string Nash_Policy_OID_10_2 = "1.2.36.174030967.1.10.1.2";
        public const string Nash_Policy_OID_11_1 = "1.2.36.174030967.1.11.1.1";

        public const string Nash_Policy_OID_12_1 = "1.2.36.174030967.1.12.1.1";
        public const string Nash_Policy_OID_20_1 = "1.2.36.174030967.1.20.1.1";
        public const string Nash_Policy_OID_22_1 = "1.2.36.174030967.1.22.1.1";

        public static SignFileSummary GetSignFileSummary(XmlDocument signFileXml)
        {
            // A null document gives an empty summary, with dates at DateTime.MinValue, strings
            // null and no policies.
            if (signFileXml == null)
                return new SignFileSummary();

            var summary = new SignFileSummary();

            // Only the first eSignature element is read. Indexing an empty node list yields null,
            // which skips this block.
            var eSignature = (XmlElement)signFileXml.GetElementsByTagName("eSignature", eSig)[0];
            if (eSignature != null)
            {
                var signingTimeNodes = eSignature.GetElementsByTagName("signingTime", eSig);
                var timeStr = first(signingTimeNodes);

                var approverPersonNodes = eSignature.GetElementsByTagName("personId", eSig);
                var approverPersonId = first(approverPersonNodes);

                var personNameList = eSignature.GetElementsByTagName("personName", eSig);

                var personName = (XmlElement)personNameList[0];
                var approverPersonName = "";
                if (personName != null)
                {
                    var title = first(personName.GetElementsByTagName("nameTitle", eSig));

                    var givenName = first(personName.GetElementsByTagName("givenName", eSig));

                    var familyName = first(personName.GetElementsByTagName("familyName", eSig));
                    // Missing parts come back as empty strings from first, and Trim removes the
                    // outer spaces; e.g. no title with given A and family B gives "A B". A missing
                    // middle part leaves a double space.
                    approverPersonName = title + " " + givenName + " " + familyName;

                    approverPersonName = approverPersonName.Trim();
                }


                // On unparsable or empty text the out value is DateTime.MinValue, while
                // SignTimeText keeps the raw string.
                DateTime.TryParse(timeStr, out var signTime);
                summary.SignTime = signTime;
                summary.ApproverPersonId = approverPersonId;
                summary.ApproverPersonName = approverPersonName;
                summary.SignTimeText = timeStr;
            }

            var signature = (XmlElement)signFileXml.GetElementsByTagName("Signature", dsig)[0];
            // Certificate data is read independently of the eSignature block, so either part can
            // be filled without the other.
            if (signature != null)
                //Using the certificate to get info as backup
                try
                {
                    var certStr = first(signature.GetElementsByTagName("X509Certificate", dsig));
                    // A missing certificate element gives an empty string, and building a
                    // certificate from empty bytes throws, which lands in the catch below.
                    var signFileCert = new X509Certificate2(Convert.FromBase64String(certStr));
                    // Any failure after this point keeps what was already set; e.g. Subject may be
                    // filled while ValidTo stays at MinValue.
                    summary.Subject = signFileCert.Subject;
                    summary.Certificate = signFileCert;

                    var sanExtensions = GetExt(signFileCert, SAN_OID);
                    if (sanExtensions != null)
                        foreach (var e in sanExtensions)
                            summary.SubjectAlternativeName = e.Format(false) + "\n";

                    var policyExtensions = GetExt(signFileCert, POLICIES_OID);
                    if (policyExtensions != null)
                    {
                        IList<string> policies = new List<string>();
                        foreach (var e in policyExtensions)
                        {
                            // Format(true) gives the readable multi-line form of each policies
                            // extension.
                            var policy = e.Format(true);
                            policies.Add(policy);
                        }

                        summary.CertificatePolicies = policies;
                    }

                    // The certificate formats these dates as local-time strings, and they are
                    // parsed back with the current culture. A failed parse leaves
                    // DateTime.MinValue.
                    var validFromStr = signFileCert.GetEffectiveDateString();
                    var validToStr = signFileCert.GetExpirationDateString();

                    DateTime.TryParse(validFromStr, out var fromDate);
                    summary.ValidFrom = fromDate;
                    summary.IsNashCert = IsNashCertificate(signFileCert);

                    DateTime.TryParse(validToStr, out var toDate);
                    summary.ValidTo = toDate;
                }
                catch (Exception)
                {
                }


            return summary;
        }

        private static IEnumerable<X509Extension> GetExt(X509Certificate2 cert, string needed)
        {
            // Matches extensions by exact dotted OID string. The result is lazy, and when nothing
            // matches it is empty rather than null.
            return cert.Extensions.Cast<X509Extension>().Where(ext => ext.Oid.Value == needed);
        }

        private static string first(XmlNodeList list)
        {
            // Gives an empty string both for a null list and for a list with no nodes, so callers
            // never see null.
            if (list == null) return "";
            var node = list[0];
            if (node == null) return "";
            return node.InnerText;
        }


        public static IList<string> GetOtherSignFilesList(string workingDirectory, string inputZipFile)
        {
            List<string> list;
            // Only an empty name skips reading; the zip is opened and disposed within this block.
            if (inputZipFile != "")
            {
                using (var zip = ZipFile.Read(inputZipFile))
                {
                    var zipFiles = zip.Entries.Where(ze =>
                    {
                        // Each entry is judged by the file of the same name directly in
                        // workingDirectory, ignoring folders inside the zip, so matching files are
                        // expected to have been extracted there. The returned names keep their zip
                        // paths.
                        var filename = workingDirectory + @"\" + Path.GetFileName(ze.FileName);
                        return IsSignFileEntry(filename);
                    });
                    list = zipFiles
                        .Select(ze => ze.FileName)
                        .ToList();
                }
            }
            else
                list = new List<string>();

            return list;
        }

        private static bool IsSignFileEntry(string filename)
        {
            //Signed files end in ".xml"
            if (!filename.ToLower().EndsWith(".xml"))
                return false;
            // Any load or parse failure, including a missing file, counts as not a signed file.
            try
            {
                // and they are signedPayload XML files
                var doc = new XmlDocument();
                doc.Load(filename);
                if (doc.DocumentElement == null)
                    return false;

                // Compares the local name only, so any namespace or prefix on signedPayload is
                // accepted.
                return doc.DocumentElement.LocalName == "signedPayload";
            }
            catch
            {
            }

            return false;
        }

        public static string GetHpioFromCertificate(X509Certificate2 certificate)
        {
            // Splits the subject distinguished name on dots and searches only the second piece.
            // Fewer than three pieces returns null.
            var subjects = certificate.SubjectName.Name.Split('.');
            if (subjects != null && subjects.Length > 2)
            {
                //Look for 800362 or 800363
                var hpioMatch = Regex.Match(subjects[1], @"((?:800362|800363)\d{10})");
                if (!hpioMatch.Success)
                    //not found
                    return null;
                return hpioMatch.Groups[1].Value;
            }

            return null;
        }

        public static bool IsNashCertificate(X509Certificate2 certificate)
        {
            //check if it is a Nash certificate
            if (CheckCertificateHasNashPolicies(certificate))
                //yes so ok it is a Nash certificate for authoring
                return true;

            return false;
        }

        public static bool CheckCertificateHasNashOrgPolicies(X509Certificate2 certificate)
        {
            // Looking for a Nash Organisation certificate for the signature
            return Policy10(certificate) || Policy12(certificate) || Policy20(certificate) || Policy22(certificate);
        }

        public static bool CheckCertificateHasNashPolicies(X509Certificate2 certificate)
        {
            // Looking for a Nash certificate for the signature
            return Policy10(certificate) || Policy12(certificate) || Policy11(certificate) || Policy20(certificate) ||
                   Policy22(certificate);
        }

        private static bool Policy10(X509Certificate2 certificate)
        {
            return CheckCertificateHasPolicy(certificate, Nash_Policy_OID_10_1) ||
                   CheckCertificateHasPolicy(certificate, Nash_Policy_OID_10_2);
        }

        private static bool Policy11(X509Certificate2 certificate)
        {
            return CheckCertificateHasPolicy(certificate, Nash_Policy_OID_11_1);
        }

        private static bool Policy12(X509Certificate2 certificate)
        {
            return CheckCertificateHasPolicy(certificate, Nash_Policy_OID_12_1);
        }

        private static bool Policy20(X509Certificate2 certificate)
        {
            return CheckCertificateHasPolicy(certificate, Nash_Policy_OID_20_1);
        }

        private static bool Policy22(X509Certificate2 certificate)
        {
            return CheckCertificateHasPolicy(certificate, Nash_Policy_OID_22_1);
        }

        public static bool CheckCertificateHasPolicy(X509Certificate2 certificate, string policyOid)
        {
            // A null certificate counts as having no policy.
            if (certificate == null) return false;
            // Find with validOnly false matches the policy even on an expired or untrusted
            // certificate. The collection holds just this certificate, so a count of 1 means it
            // has the policy.
            var certificates = new X509Certificate2Collection(certificate);
            var result = certificates.Find(X509FindType.FindByCertificatePolicy, policyOid, false);
            return result.Count == 1;
        }

        public static string GetPolicyInformation(IList<string> certificatePolicies)
        {
            // Returns the description for the first policy string that contains a known OID,
            // testing the OIDs within one string in the order below. An empty list, or strings
            // with none of the OIDs, give "Policy not recognised".
            foreach (var policy in certificatePolicies)
                if (policy.Contains(Nash_Policy_OID_10_1) || policy.Contains(Nash_Policy_OID_10_2))
                    return "Policy for NASH PKI certificate for healthcare provider organisation";
                else if (policy.Contains(Nash_Policy_OID_11_1))
                    return "Policy for NASH PKI certificate for a healthcare provider individual";
                else if (policy.Contains(Nash_Policy_OID_12_1))
                    return "Policy for NASH PKI certificate for supporting organisation";
                else if (policy.Contains(Nash_Policy_OID_20_1))
                    return "Policy for NASH PKI certificate for healthcare provider organisation";
                else if (policy.Contains(Nash_Policy_OID_22_1)) return "Policy for NASH PKI certificate for supporting organisation";

            return "Policy not recognised";
        }
    }
}
