/*
 * Recomputes the SHA-1 digest of the exclusively canonicalized signedPayloadData element and
 * checks it against the first DigestValue in the document. On a mismatch, Output shows both Base64
 * values and ErrorMessage carries a short summary. Any exception fails the case with its message.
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
    class XSP_SDP_013 : SignatureBaseTestCase
    {
        public XSP_SDP_013(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            
            try
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;

                var sha1 = new SHA1CryptoServiceProvider();
                var signatureNodeList = XmlSignDoc.SelectNodes(string.Format("/{0}:signedPayload/{0}:signedPayloadData", 
                    SplPfx), NamespaceManager);
                // The memory stream holds the UTF-8 bytes of the element's OuterXml and is rewound
                // so the transform reads it from the start.
                var ms = new MemoryStream();

                if (signatureNodeList != null)
                {
                    var outerXmlBytes = new UTF8Encoding().GetBytes(signatureNodeList[0].OuterXml);
                    ms.Write(outerXmlBytes, 0, outerXmlBytes.Length);
                }

                ms.Seek(0, SeekOrigin.Begin);
                var xform = new XmlDsigExcC14NTransform();
                xform.LoadInput(ms);

                // Asking for a Stream makes the transform return the canonical bytes, which are
                // hashed directly.
                var output = xform.GetOutput(typeof(Stream));

                var hash = sha1.ComputeHash((Stream)output);
                var computedHashValue = Convert.ToBase64String(hash, 0, hash.Length);


                var xmlNodeList = XmlSignDoc.SelectNodes(string.Format("//{0}:DigestValue", DsigPfx), NamespaceManager);

                // The first DigestValue in document order is compared; with several Signatures or
                // References that is whichever appears first.
                if (xmlNodeList != null)
                {
                    if (computedHashValue.Equals(xmlNodeList[0].InnerText))
                    {
                        TestCaseStatus = PackageTestCaseStatus.Pass;
                    }
                    else
                    {
                        TestCaseStatus = PackageTestCaseStatus.Fail;
                        // Output holds the detail, with the computed value on one line and the
                        // stored value on the next, while ErrorMessage holds the short summary.
                        Output = @"Expected Hash Value: " + computedHashValue + Environment.NewLine + "Found Hash Value: " + xmlNodeList[0].InnerText;
                        ErrorMessage = "Hash Value is incorrect.";
                    }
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
