/*
 * Recomputes the SHA-1 digest of each packaged attachment file on disk and compares its base64
 * form with the integrityCheck attribute on the reference's parent element. Only references whose
 * value is listed in PackagedAttachments are checked, and those whose parent carries the nested
 * package media type are excluded. A missing integrityCheck, a missing file or a digest mismatch
 * each appends a Fail message and checking continues. The status becomes Pass only when no
 * reference failed.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.IO;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Exported  refer to TR_Package TC_CDA_020: integrityCheck attribute SHALL be present on all external references in the Package CDA Document
    /// </summary>
    internal class PKG_CDA_020 : InputXmlBaseTestCase
    {
        public PKG_CDA_020(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {

        }

        public override void Validate()
        {
            if (!PreValidate()) return;
            // A null attachment list yields a message but no status.
            if (_validatee.CDAPackage.CDADocumentAttachments == null)
            {
                Output = "Package containing no attachment";
                return;
            }

            // No packaged attachments means the test ends without a status.
            if (_validatee.PackagedAttachments.Count == 0)
            {
                return;
            }

            var isValid = true;
            foreach (var element in _validatee.Attachments)
            {
                var value = element.Attributes("value").FirstOrDefault()?.Value;
                // References whose value is not among the packaged attachments are not checked.
                if (!_validatee.PackagedAttachments.Contains(value))
                {
                    continue;
                }

                var parentElement = element.Parent;
                // A reference with no parent is passed over without failing.
                if (parentElement != null)
                {
                    //refer to bug 24265 - all attachments with mediaType=’application/x.electronichealth.cda.package’ are excluded from TC_CDA_020 and TC_CDA_021.
                    var mediaTypeAttribute = parentElement.Attributes().FirstOrDefault(a1 => a1.Name == "mediaType");
                    if (mediaTypeAttribute != null && mediaTypeAttribute.Value.Equals("application/x.electronichealth.cda.package"))
                    {
                        continue;
                    }
                    var integrityCheckAttribute = parentElement.Attributes().FirstOrDefault(a1 => a1.Name == "integrityCheck");
                    if (integrityCheckAttribute != null)
                    {
                        var referenceAttr = element.Attributes("value").FirstOrDefault();
                        // The value is treated as a path relative to the extracted package folder;
                        // e.g. working directory "dir" and value "a.pdf" give "dir\a.pdf".
                        var fileName = _validatee.WorkingDirectory + "\\" + referenceAttr.Value;

                        if (File.Exists(fileName))
                        {
                            byte[] file = File.ReadAllBytes(fileName);
                            byte[] hash;
                            using (SHA1 sha1 = new SHA1CryptoServiceProvider()) hash = sha1.ComputeHash(file);
                            // The digest is base64 encoded and compared case-sensitively, so the
                            // attribute matches only if it holds the base64 of the 20-byte SHA-1
                            // digest.
                            string hashHex = Convert.ToBase64String(hash, 0, hash.Length);
                            if (!hashHex.Equals(integrityCheckAttribute.Value))
                            {
                                Output += "Fail: integrityCheck hash is invalid for element '" +
                                          PackageXmlHelper.GetPath(parentElement) + "'" + Environment.NewLine;
                                TestCaseStatus = PackageTestCaseStatus.Fail;
                                isValid = false;
                            }
                        }
                        else
                        {
                            // The message is written only when the attribute exists, but the
                            // status fails either way.
                            if (referenceAttr != null)
                                Output +=
                                    string.Format(
                                        "Fail: reference attachment file '{0}' specified in element '{1}' not exist{2}",
                                        referenceAttr.Value, PackageXmlHelper.GetPath(parentElement),
                                        Environment.NewLine);
                            TestCaseStatus = PackageTestCaseStatus.Fail;
                            isValid = false;
                        }
                    }
                    else
                    {
                        Output += "Fail: integrityCheck hash is missing for element '" + PackageXmlHelper.GetPath(parentElement) + "'" + Environment.NewLine;
                        TestCaseStatus = PackageTestCaseStatus.Fail;
                        isValid = false;
                    }
                }

            }
            // Pass is set only when no reference failed.
            if (isValid)
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;
            }

        }
    }
}
