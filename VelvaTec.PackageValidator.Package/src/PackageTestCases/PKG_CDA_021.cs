/*
 * Checks that the mediaType on each reference's parent element is present and agrees with the
 * referenced file's extension. References of the nested package type and application/octet-stream
 * are skipped. For other types, ValidatorHelper.MediaTypeToFileExtension supplies the allowed
 * extensions. When Target is "MHR", an unknown type or an empty extension list fails; for other
 * targets an unknown type only adds a warning. Pass is set only if no reference failed.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Exported  refer to TR_Package
    /// </summary>
    internal class PKG_CDA_021 : InputXmlBaseTestCase
    {
        public PKG_CDA_021(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            if (_validatee.CDAPackage.CDADocumentAttachments == null)
            {
                Output = "Package containing no attachment";
                return;
            }
            var isValid = true;

            // Selects HL7-namespace reference nodes under a 'value' element whose mediaType is not
            // the nested package type; when there are none, the test returns without a status.
            var referencedAttachmentsNodes = (from cd in _validatee.CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
                                              where cd.Parent != null && cd.Parent.Name == PackageCheckerConstants.HL7NS + "value"
                                              && (string)cd.Parent.Attribute("mediaType") != "application/x.electronichealth.cda.package"
                                              select cd).ToList();
            if (referencedAttachmentsNodes.Count == 0) return;

            foreach (var element in _validatee.Attachments)
            {
                var parentElement = element.Parent;
                // A reference with no parent is skipped.
                if (parentElement == null)
                {
                    continue;
                }
                //refer to bug 24265 - all attachments with mediaType=’application/x.electronichealth.cda.package’ are excluded from TC_CDA_020 and TC_CDA_021.
                var mediaTypeAttribute = parentElement.Attributes().FirstOrDefault(a1 => a1.Name == "mediaType");
                var valueAttribute = element.Attributes().FirstOrDefault(a => a.Name == "value");

                var isMediaTypeCDA = mediaTypeAttribute != null && mediaTypeAttribute.Value.Equals("application/x.electronichealth.cda.package");
                var isMediaTypeOctetStream = mediaTypeAttribute != null && mediaTypeAttribute.Value.Equals("application/octet-stream");

                // When the only reference element is a nested package, the test ends here and no
                // status is set.
                if (_validatee.Attachments.Count == 1 & isMediaTypeCDA) return;

                if (isMediaTypeCDA)
                {
                    continue;
                }

                if (isMediaTypeOctetStream)
                {
                    continue;
                }

                if (mediaTypeAttribute != null && !string.IsNullOrWhiteSpace(mediaTypeAttribute.Value))
                {
                    try
                    {
                        // The mediaType is lowercased before lookup, and the flag passed is true
                        // only for the "MHR" target; an unknown type throws
                        // ValidatorHelperMediaTypeException, handled below.
                        var attachmentExtensions = ValidatorHelper.MediaTypeToFileExtension(mediaTypeAttribute.Value.ToLower(), Target == "MHR");

                        if (attachmentExtensions.Count == 0 && Target == "MHR")
                        {
                            Output += "Fail: mediaType attribute '" + mediaTypeAttribute.Value + "' is not legal for element '" + PackageXmlHelper.GetPath(parentElement) + "'" + Environment.NewLine;
                            TestCaseStatus = PackageTestCaseStatus.Fail;
                            isValid = false;
                        }

                        if (valueAttribute != null && attachmentExtensions.Count > 0)
                        {
                            // The extension is the text after the last '.', e.g. "report.PDF"
                            // gives "PDF", which then matches "pdf" because the comparison ignores
                            // case; a value with no dot uses the whole value, since LastIndexOf
                            // returns -1.
                            var attachmentExtn = valueAttribute.Value.Substring(valueAttribute.Value.LastIndexOf('.') + 1);
                            if (!attachmentExtensions.Exists(a => string.Compare(a, attachmentExtn, StringComparison.OrdinalIgnoreCase) == 0))
                            {
                                Output = Output + "Fail: referenced attachment file extension '." + attachmentExtn + "' incorrect for attachment mediaType" + Environment.NewLine;
                                TestCaseStatus = PackageTestCaseStatus.Fail;
                                isValid = false;
                            }
                        }
                    }
                    catch (ValidatorHelperMediaTypeException)
                    {
                        // Only the "MHR" target fails on an unrecognized type; other targets get a
                        // warning and the status is unchanged.
                        if (Target == "MHR")
                        {
                            Output = Output + "Fail: mediaType attribute '" + mediaTypeAttribute.Value + "' is not legal for element '" + PackageXmlHelper.GetPath(parentElement) + "'" + Environment.NewLine;
                            TestCaseStatus = PackageTestCaseStatus.Fail;
                            isValid = false;
                        }
                        else
                        {
                            Output = Output + "Warning: mediaType attribute '" + mediaTypeAttribute.Value + "' is not recognized'" + Environment.NewLine;
                        }
                    }
                }
                else
                {
                    // A missing or blank mediaType fails for every target.
                    Output += "Fail: mediaType attribute is not present for element '" + PackageXmlHelper.GetPath(parentElement) + "'" + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    isValid = false;
                }
            }

            // Pass is set only when no reference failed.
            if (isValid) TestCaseStatus = PackageTestCaseStatus.Pass;
        }
    }
}
