/*
 * Shared check that the HPI-O of the CDA document's author organisation matches the HPI-O in the
 * signing certificate. Subclasses supply CertificateProductCheck to say whether the validatee's
 * product is one they handle; when it is not, only Output is set and the status is left alone.
 * Otherwise CreateCertificate must succeed, the author identifier is found by XPath and cut from
 * its first 800362, and that is compared with the value ValidatorHelper extracts from a healthcare
 * provider organisation certificate; other certificate kinds fail.
 */
using System.Xml;
using Nehta.VendorLibrary.CDAPackage;
using Nehta.VendorLibrary.Common;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal abstract class CPCD_P_CertificateBase : BaseTestCase
    {
        protected CPCD_P_CertificateBase(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
            // The document reference is taken once at construction and used by Validate.
            _cdaInputXmlDocument = validatee.CDAInputXmlDocument;
        }

        /// <summary>
        /// {0} is filled with the HL7 namespace prefix and {1} with the extension namespace prefix;
        /// only an id whose assigningAuthorityName is HPI-O is selected.
        /// </summary>
        private const string HPIO_XPATH =
            @"/{0}:ClinicalDocument/{0}:author/{0}:assignedAuthor/{0}:assignedPerson/{1}:asEmployment/{1}:employerOrganization/{0}:asOrganizationPartOf/{0}:wholeOrganization/{1}:asEntityIdentifier/{1}:id[@assigningAuthorityName='HPI-O']";

        private const string HPIO_Prefix = "800362";

        protected abstract bool CertificateProductCheck();

        private readonly XmlDocument _cdaInputXmlDocument;

        public override void Validate()
        {
            if (!CertificateProductCheck())
            {
                Output = "Product type is " + (_validatee.ProductName ?? "undetermined");
                return;
            }

            // A false result fails the case without setting Output.
            if (!CreateCertificate())
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            if (_cdaInputXmlDocument == null)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            // Check H1 document author's HPI-O against HPI-O in certificate
            // Get HPI-O from H1doc
            var namespaceManager = ValidatorHelper.ParseCdaDocNamespaces(_cdaInputXmlDocument);
            var hl7Prefix = ValidatorHelper.GetHl7NamespacePrefix(namespaceManager);
            var extPrefix = ValidatorHelper.GetExtNamespacePrefix(namespaceManager);
            // For example, prefixes cda and ext give /cda:ClinicalDocument/cda:author/... with
            // ext: on the extension steps.
            var xpath = string.Format(HPIO_XPATH, hl7Prefix, extPrefix);

            var idElement = _cdaInputXmlDocument.SelectSingleNode(xpath, namespaceManager) as XmlElement;
            if (idElement == null)
            {
                Output = "ROOT document author HPIO XPATH error";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            var rootAttribute = idElement.Attributes["root"];
            if (rootAttribute == null)
            {
                Output = "ROOT document author HPIO XPATH error";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }
            if (string.IsNullOrEmpty(rootAttribute.InnerText))
            {
                Output = "ROOT document author HPI-O XPATH error";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }


            var authorRoot = rootAttribute.InnerText;
            // Example: a root of "1.2.3.8003621234567890" gives "8003621234567890"; a root without
            // 800362 yields an empty string and fails below.
            var hpioIndex = authorRoot.IndexOf(HPIO_Prefix);
            string documentHpio = hpioIndex < 0 ? string.Empty : authorRoot.Substring(hpioIndex);
            if (string.IsNullOrEmpty(documentHpio))
            {
                Output = "ROOT document author HPIO content error";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            if (_x509Certificate == null)
            {
                Output = "x509Certificate error in signature document";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            if (ValidatorHelper.IsHealthcareServiceProviderOrganizationCertificate(_x509Certificate))
            {
                var certificateHpio = ValidatorHelper.GetHpioFromHealthcareServiceProviderOrganizationCertificate(_x509Certificate);

                // The comparison is exact and case-sensitive, and an empty certificate value
                // always fails.
                if (!string.IsNullOrEmpty(certificateHpio) && certificateHpio.Equals(documentHpio))
                {
                    TestCaseStatus = PackageTestCaseStatus.Pass;
                }
                else
                {
                    Output = "Fail: SigFile HPI-O = " + certificateHpio + "   CDA Doc Author HIP-O = " + documentHpio;
                    TestCaseStatus = PackageTestCaseStatus.Fail; 
                }

            }
            else
            {
                // A contracted service provider certificate is reported by subject name but still
                // fails.
                if (ValidatorHelper.IsContractedServiceProviderOrganizationCertificate(_x509Certificate))
                {
                    Output = "Fail: Documented signed with a Contracted Service Provider Organization Certificate (" +
                             _x509Certificate.SubjectName.Name + ") - Not a Healthcare Serverice Provider Certificate.";
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                }
                else
                {
                    Output = "Fail: Unknown Certificate found";
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                }
            }
        }
    }
}
