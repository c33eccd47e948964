/*
 * Validates the manifest entry for the CDA payload in the signature XML. It computes the base64
 * SHA-1 digest of the CDA file on disk and counts the Reference elements inside Manifest. From the
 * one whose URI is CDA_ROOT.XML it takes the digest value and algorithm. Four checks follow:
 * exactly one manifest reference, URI matching the file name, equal digests and the SHA-1
 * algorithm. Output gets a PASS/FAIL summary, ErrorMessage gets expected-versus-found details for
 * each failed check, and Pass requires all four.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Exported  refer to TR_Package 
    /// TC_CDA_027: Validate CDA package payload hash
    /// The SHA1 hash of the CDA payload (CDA_ROOT.XML) MUST match the hash in the manifest element.
    /// </summary>
    internal class PKG_CDA_027 : SignatureBaseTestCase
    {
        // uses SHA-1
        private const string algorithm = "http://www.w3.org/2000/09/xmldsig#sha1";
        
        public PKG_CDA_027(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            // The zip entry is found by a case-insensitive name match; it is used only for the
            // existence check and the URI comparison, while the hash is taken from
            // CDAFileToValidate.
            var cda = _validatee.Files.Find(ze => ze.FileName.ToUpper().Contains("CDA_ROOT.XML"));
            if (cda == null)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail; Output = "Fail: Could not open CDA XML.";
                return;
            }

            // This Pass is provisional and is replaced by the combined result at the end.
            TestCaseStatus = PackageTestCaseStatus.Pass;
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] file = File.ReadAllBytes(_validatee.CDAFileToValidate);
            byte[] hash = sha1.ComputeHash(file);
            var hashString = Convert.ToBase64String(hash, 0, hash.Length);
            XmlNodeList refList = XmlSignDoc.SelectNodes(string.Format("//{0}:Reference", DsigPfx), NamespaceManager);
            int refCount = 0;
            var hasExpectedPayloadReferenceCount = false;
            var hasExpectedReferenceUrl = false;
            

            string referenceURI = null;
            string referenceHash = null;
            string referenceAlgorithm = null;

            if (refList != null)
            {
                foreach (XmlNode r in refList)
                {
                    // References outside a Manifest, such as those in SignedInfo, are neither
                    // counted nor examined.
                    if (r.ParentNode == null || !r.ParentNode.LocalName.Equals("Manifest")) continue;
                    // Counting happens before the URI filter, so two manifest references fail the
                    // count even if one is CDA_ROOT.XML.
                    ++refCount;
                    if (r.Attributes == null) continue;
                    var uriAtt = r.Attributes.GetNamedItem("URI");
                    // The URI must equal CDA_ROOT.XML exactly; if several match, the last one's
                    // values win.
                    if (uriAtt == null || !uriAtt.Value.Equals("CDA_ROOT.XML")) continue;
                    
                    referenceURI = uriAtt.InnerXml;
                    if (referenceURI.ElementAt(0).Equals('#')) referenceURI = referenceURI.Substring(1);

                    foreach (XmlNode node in r.ChildNodes)
                    {
                        // The DigestValue text is taken as the stored base64 digest.
                        if (node.LocalName.Equals("DigestValue")) 
                            referenceHash = node.InnerXml;

                        if (!node.LocalName.Equals("DigestMethod")) continue;
                        var algorithmAtt = node.Attributes.GetNamedItem("Algorithm");
                        if (algorithmAtt != null)
                        {
                            referenceAlgorithm = algorithmAtt.InnerXml;
                        }
                    }
                }
            }

            if(refCount == 1) 
                hasExpectedPayloadReferenceCount = true;

            // require sha1
            var hasExpectedReferenceAlgorithm = referenceAlgorithm != null && algorithm.Equals(referenceAlgorithm);

            // For example, a file name "pkg/CDA_ROOT.XML" ends with "CDA_ROOT.XML" and passes.
            if (referenceURI != null && cda.FileName.EndsWith(referenceURI))
                hasExpectedReferenceUrl = true;
            
            // CDA_ROOT hash is stored base64 encoded
            var hasExpectedPayloadHash = hashString.Equals(referenceHash);

            // For example: "Reference count: PASS,  URI match: PASS,  Hash check: FAIL,  Algorithm
            // check: PASS".
            var checkStatus = 
                "Reference count: " + (hasExpectedPayloadReferenceCount ? "PASS" : "FAIL") + 
                ",  URI match: " + (hasExpectedReferenceUrl ? "PASS" : "FAIL") + 
                ",  Hash check: " + (hasExpectedPayloadHash ? "PASS" : "FAIL") + 
                ",  Algorithm check: " + (hasExpectedReferenceAlgorithm ? "PASS" : "FAIL");

            // Only failed checks contribute text; every entry after the count check starts with a
            // newline, so the message begins with one when the count passed.
            var errorMessage =
                ((hasExpectedPayloadReferenceCount) ? "" : "Reference count:  Expected - 1,  Found - " + (refCount).ToString()) +
                ((hasExpectedReferenceUrl) ? "" : Environment.NewLine + "URI Match:  Expected - " + cda.FileName + ",  Found - " + referenceURI) +
                ((hasExpectedPayloadHash) ? "" : Environment.NewLine + "Hash check:  Expected - " + hashString + ",  Found - " + referenceHash) +
                ((hasExpectedReferenceAlgorithm) ? "" : Environment.NewLine + "Algorithm check:  Expected - " + algorithm + ",  Found - " + (referenceAlgorithm == null ? "Nothing" : referenceAlgorithm));

            if (hasExpectedPayloadReferenceCount && hasExpectedReferenceUrl && hasExpectedPayloadHash && hasExpectedReferenceAlgorithm)
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;  
            }
            else
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }

            // Output is replaced with the summary whatever the outcome.
            Output = checkStatus;
            ErrorMessage = errorMessage;
        }
    }
}
