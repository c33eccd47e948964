/*
 * Recomputes the digest of the signedPayloadData element with Exclusive XML Canonicalization and
 * SHA-1 and compares it with the first DigestValue in the document. A mismatch is reported as
 * exclusive canonicalization not having been used. Any exception fails the case with its message.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_011 : SignatureBaseTestCase
    {
        public XSP_SDP_011(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            if (!PreValidate()) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            try
            {
                var sha1 = new SHA1CryptoServiceProvider();
                var nodeList = XmlSignDoc.SelectNodes(string.Format("/{0}:signedPayload/{0}:signedPayloadData",
                    SplPfx), NamespaceManager);
                var ms = new MemoryStream();

                if (nodeList != null)
                {
                    // The transform parses the element's OuterXml again from its UTF-8 bytes, so
                    // the digest covers that serialized text rather than the node in place.
                    var outerXmlBytes = new UTF8Encoding().GetBytes(nodeList[0].OuterXml);
                    ms.Write(outerXmlBytes, 0, outerXmlBytes.Length);
                }

                ms.Seek(0, SeekOrigin.Begin);
                var xform = new XmlDsigExcC14NTransform();
                xform.LoadInput(ms);
                var output = xform.GetOutput(typeof(Stream));
                // The canonical output stream is hashed and then Base64-encoded, so it can be
                // compared as text with DigestValue.
                var hash = sha1.ComputeHash((Stream)output);
                var computedHashValue = Convert.ToBase64String(hash, 0, hash.Length);

                // The //DigestValue search takes the first DigestValue in document order from
                // anywhere in the document.
                var xmlNodeList = XmlSignDoc.SelectNodes(string.Format("//{0}:DigestValue", DsigPfx), NamespaceManager);

                if (xmlNodeList == null) return;

                // The comparison is ordinal and exact, so whitespace around the stored digest
                // causes a mismatch.
                if (!computedHashValue.Equals(xmlNodeList[0].InnerText))
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = @"Exclusive XML Canonicalization has not been used.";
                }
            }
            catch (Exception ex)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Exception: " + ex.Message;
            }
        }
    }
}
