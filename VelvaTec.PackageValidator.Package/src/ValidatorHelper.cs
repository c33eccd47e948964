/*
 * Shared helpers of the test cases: zip entry names, the media type tables without their dots,
 * namespace prefixes of the signature and CDA documents, and the kinds of signing certificate.
 * File extensions are compared without their dot.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package
{
    public static class ValidatorHelper
    {
        private const string XmlnsNs = "http://www.w3.org/2000/xmlns/";

        public static readonly List<string> ExecutableFileExtensions = WithoutDots(PackageCheckerConstants.ExecutableMediaTypes.Values.SelectMany(x => x));

        /// <summary>
        /// The extensions that a package for the record may hold: the restricted and the
        /// unrestricted media types.
        /// </summary>
        public static readonly List<string> PcehrRestrictedFileExtensions = WithoutDots(PackageCheckerConstants.PcehrRestrictedMediaTypeFileExtensions
            .Concat(PackageCheckerConstants.UnRestrictedMediaTypes.Values.SelectMany(x => x)));

        /// <summary>
        /// The zip folder that holds CDA_ROOT.XML, with its trailing slash, e.g. "IHE_XDM/SUBSET01/";
        /// empty when the package has no root document.
        /// </summary>
        public static string GetBaseDir(Validatee validatee)
        {
            var root = validatee.Files.FirstOrDefault(f => ZipFileName(f).ToUpper() == "CDA_ROOT.XML");
            return root == null ? "" : root.FileName.Substring(0, root.FileName.Length - ZipFileName(root).Length);
        }

        public static string ZipFileName(ZipEntry entry)
        {
            return Path.GetFileName(entry.FileName);
        }

        public static string ZipFileExtension(ZipEntry entry)
        {
            return Path.GetExtension(entry.FileName).TrimStart('.');
        }

        /// <summary>
        /// True when the CDA document names a stylesheet that renders it; false when it is not XML.
        /// </summary>
        public static bool IsCDAStyleRenderingTemplate(string cdaFileName)
        {
            using (var reader = XmlReader.Create(cdaFileName))
            {
                try
                {
                    while (reader.Read() && reader.NodeType != XmlNodeType.Element)
                        if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Name == "xml-stylesheet") return true;
                }
                catch (XmlException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// The extensions of a media type; none for an executable type when the target is the
        /// record. An unknown media type throws ValidatorHelperMediaTypeException.
        /// </summary>
        public static List<string> MediaTypeToFileExtension(string mediaType, bool isMhr)
        {
            if (PackageCheckerConstants.UnRestrictedMediaTypes.TryGetValue(mediaType, out var extensions)
                || PackageCheckerConstants.PcehrRestrictedMediaTypes.TryGetValue(mediaType, out extensions))
                return WithoutDots(extensions);
            if (PackageCheckerConstants.ExecutableMediaTypes.TryGetValue(mediaType, out extensions))
                return isMhr ? new List<string>() : WithoutDots(extensions);
            throw new ValidatorHelperMediaTypeException("Unknown mediaType " + mediaType);
        }

        public static List<string> UnrestrictedMediaTypeToFileExtension(string mediaType)
        {
            return PackageCheckerConstants.UnRestrictedMediaTypes.TryGetValue(mediaType, out var extensions)
                ? WithoutDots(extensions) : new List<string>();
        }

        public static XmlNamespaceManager ParseSignDocNamespaces(XmlDocument signDocument)
        {
            return ParseNamespaces(signDocument, ("spl", PackageCheckerConstants.SplNs), ("ds", PackageCheckerConstants.DSigNs),
                ("esig", PackageCheckerConstants.ESigNs));
        }

        public static XmlNamespaceManager ParseCdaDocNamespaces(XmlDocument cdaDocument)
        {
            return ParseNamespaces(cdaDocument, ("cda", PackageCheckerConstants.Hl7Ns), ("ext", PackageCheckerConstants.ExtNs));
        }

        public static string GetSplNamespacePrefix(XmlNamespaceManager manager) => manager.LookupPrefix(PackageCheckerConstants.SplNs);
        public static string GetDSigNamespacePrefix(XmlNamespaceManager manager) => manager.LookupPrefix(PackageCheckerConstants.DSigNs);
        public static string GetESigNamespacePrefix(XmlNamespaceManager manager) => manager.LookupPrefix(PackageCheckerConstants.ESigNs);
        public static string GetHl7NamespacePrefix(XmlNamespaceManager manager) => manager.LookupPrefix(PackageCheckerConstants.Hl7Ns);
        public static string GetExtNamespacePrefix(XmlNamespaceManager manager) => manager.LookupPrefix(PackageCheckerConstants.ExtNs);

        /// <summary>
        /// NASH certificate for a healthcare provider organisation.
        /// </summary>
        public static bool IsHealthcareServiceProviderOrganizationCertificate(X509Certificate2 certificate)
        {
            return SignFileUtils.CheckCertificateHasPolicy(certificate, SignFileUtils.Nash_Policy_OID_10_1)
                || SignFileUtils.CheckCertificateHasPolicy(certificate, SignFileUtils.Nash_Policy_OID_10_2)
                || SignFileUtils.CheckCertificateHasPolicy(certificate, SignFileUtils.Nash_Policy_OID_20_1);
        }

        /// <summary>
        /// NASH certificate for a supporting (contracted service provider) organisation.
        /// </summary>
        public static bool IsContractedServiceProviderOrganizationCertificate(X509Certificate2 certificate)
        {
            return SignFileUtils.CheckCertificateHasPolicy(certificate, SignFileUtils.Nash_Policy_OID_12_1)
                || SignFileUtils.CheckCertificateHasPolicy(certificate, SignFileUtils.Nash_Policy_OID_22_1);
        }

        public static string GetHpioFromHealthcareServiceProviderOrganizationCertificate(X509Certificate2 certificate)
        {
            return SignFileUtils.GetHpioFromCertificate(certificate);
        }

        private static List<string> WithoutDots(IEnumerable<string> extensions)
        {
            return extensions.Where(x => x != "").Select(x => x.TrimStart('.')).Distinct().ToList();
        }

        /// <summary>
        /// Takes the prefixes that the document declares, and gives each known namespace that has
        /// none its default prefix.
        /// </summary>
        private static XmlNamespaceManager ParseNamespaces(XmlDocument document, params (string Prefix, string Namespace)[] known)
        {
            var manager = new XmlNamespaceManager(document.NameTable);
            foreach (XmlElement element in document.GetElementsByTagName("*"))
                foreach (XmlAttribute attribute in element.Attributes)
                    if (attribute.NamespaceURI == XmlnsNs && attribute.Prefix == "xmlns" && manager.LookupNamespace(attribute.LocalName) == null)
                        manager.AddNamespace(attribute.LocalName, attribute.Value);
            foreach (var (prefix, ns) in known)
                if (string.IsNullOrEmpty(manager.LookupPrefix(ns))) manager.AddNamespace(prefix, ns);
            return manager;
        }
    }
}
