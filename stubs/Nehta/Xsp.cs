// Stand-in for Nehta.Xsp (no package serves it): the signed container profile service checks each
// XML signature in the document with System.Security.Cryptography.Xml and hands the signing
// certificate to the caller's ICertificateVerifier.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Nehta.Xsp
{
    public interface ICertificateVerifier
    {
        void Verify(X509Certificate2 certificate);
    }

    public enum XspVersion
    {
        V_2012
    }

    public class SignedContainerProfileService
    {
        /// <summary>Throws when the document has no signature or a signature does not verify.</summary>
        public void Check(XmlDocument signedContainer, ICertificateVerifier certificateVerifier)
        {
            var signatures = signedContainer.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)
                .OfType<XmlElement>().ToList();
            if (signatures.Count == 0) throw new CryptographicException("The container holds no signature.");
            foreach (var signature in signatures)
            {
                var signedXml = new SignedXml(signedContainer);
                signedXml.LoadXml(signature);
                var certificate = signedXml.KeyInfo.OfType<KeyInfoX509Data>()
                    .SelectMany(d => d.Certificates.OfType<X509Certificate2>()).FirstOrDefault();
                if (certificate == null) throw new CryptographicException("The signature holds no certificate.");
                if (!signedXml.CheckSignature(certificate, true)) throw new CryptographicException("The signature does not verify.");
                certificateVerifier.Verify(certificate);
            }
        }
    }

    public class XspFactory
    {
        public static XspFactory Instance { get; } = new XspFactory();

        public SignedContainerProfileService GetSignedContainerProfileService(XspVersion version)
        {
            return new SignedContainerProfileService();
        }
    }
}
