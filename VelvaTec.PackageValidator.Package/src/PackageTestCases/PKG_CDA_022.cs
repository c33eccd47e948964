/*
 * Verifies integrity hashes of nested CDA packages. It takes each HL7 reference under a 'value'
 * element of the package media type and finds the attachment in the inner CDAPackage whose file
 * name equals the reference value exactly. It then computes the SHA-1 digest of that attachment's
 * content and compares its base64 form with the parent's integrityCheck attribute. Pass is set
 * before the loop, and a missing integrityCheck, a missing attachment or a mismatch each appends a
 * message and sets Fail.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Security.Cryptography;
using Nehta.VendorLibrary.CDAPackage;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Exported  refer to TR_Package
    /// TC_CDA_022: all attached sections guarded with integrity check shall match recalculated integrity hash.
    /// </summary>
    internal class PKG_CDA_022 : InputXmlBaseTestCase
    {
        public PKG_CDA_022(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            // Here a null inner package fails the test outright instead of returning silently.
            if (_validatee.CDAPackage == null)
            {
                Output = "Fail: could not extract inner CDA Package";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            // With no files in the validatee, no status is set.
            if (_validatee.Files.Count == 0) return;
            var referencedAttachments = (from cd in _validatee.CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
                                         where cd.Parent != null && cd.Parent.Name == PackageCheckerConstants.HL7NS + "value"
                                         && (string)cd.Parent.Attribute("mediaType") == "application/x.electronichealth.cda.package"
                                         select cd).ToList();

            // With no nested package references, no status is set.
            if (referencedAttachments.Count == 0) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;

            foreach (var element in referencedAttachments)
            {
                var parentElement = element.Parent;
                if (parentElement == null)
                {
                    continue;
                }
                var mediaTypeAttribute = parentElement.Attributes().FirstOrDefault(a1 => a1.Name == "mediaType");

                if (mediaTypeAttribute != null && !"application/x.electronichealth.cda.package".Equals(mediaTypeAttribute.Value))
                {
                    continue;
                }

                // A reference without a value attribute is skipped without failing.
                var referenceAttribute = element.Attributes("value").FirstOrDefault();
                if (referenceAttribute == null)
                {
                    continue;
                }

                string referenceFileName = referenceAttribute.Value;
                var integrityCheckAttribute = parentElement.Attributes().FirstOrDefault(a1 => a1.Name == "integrityCheck");

                if (integrityCheckAttribute != null)
                {
                    // A reference that carries an integrityCheck fails when the package has no
                    // attachments at all.
                    if (_validatee.CDAPackage.CDADocumentAttachments == null || _validatee.CDAPackage.CDADocumentAttachments.Count < 1)
                    {
                        Output += "Fail: could not find the attcahed file  " + referenceFileName + Environment.NewLine;
                        TestCaseStatus = PackageTestCaseStatus.Fail;
                    }
                    else
                    {
                        // Ordinal match, so "Doc.zip" does not find "doc.zip".
                        var file = _validatee.CDAPackage.CDADocumentAttachments.FirstOrDefault(x => string.CompareOrdinal(x.FileName, referenceFileName) == 0);
                        if (file == null)
                        {
                            Output += "Fail: could not find the attcahed file " + referenceFileName + Environment.NewLine;
                            TestCaseStatus = PackageTestCaseStatus.Fail;
                        }
                        else
                        {
                            byte[] hash;
                            // The digest is computed from the attachment bytes held in the package
                            // object, not from a file on disk.
                            using (var sha1 = new SHA1CryptoServiceProvider()) hash = sha1.ComputeHash(file.FileContent);
                            string hashHex = Convert.ToBase64String(hash, 0, hash.Length);
                            // An ordinal comparison requires the exact base64 text.
                            if (string.CompareOrdinal(hashHex, integrityCheckAttribute.Value) != 0)
                            {
                                Output += "Fail: integrityCheck hash is invalid for attached package '" +
                                                        PackageXmlHelper.GetPath(parentElement) + "'" + Environment.NewLine;
                                TestCaseStatus = PackageTestCaseStatus.Fail;
                            }
                        }
                    }
                }
                else
                {
                    Output += "Fail: integrityCheck hash is missing for attched package '" +
                                            PackageXmlHelper.GetPath(parentElement) + "'" + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                }
            }
        }
    }
}
