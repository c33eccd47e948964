/*
 * Checks reference elements whose 'value' is missing or appears in the validatee's
 * ReferencedAttachmentsValues. Each must have the attribute and must not name either reserved root
 * file, and a packaged file must exist whose third '/'-separated segment equals the value's first
 * segment. A missing attribute or a reserved name ends the test at once with Fail. A missing file
 * appends a message and moves on to the next element, and Pass is set only when nothing failed.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Exported  refer to TR_Package  TC_CDA_019: Internal references must link to an attachment (not vice-versa)
    /// </summary>
    internal class PKG_CDA_019 : InputXmlBaseTestCase
    {
        public PKG_CDA_019(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            // With no reference elements no status is set.
            if (_validatee.Attachments.Count == 0) return;

            var isValid = true;
            foreach (var element in _validatee.Attachments)
            {
                var value = element.Attributes("value").FirstOrDefault()?.Value;
                // A value that is present but not among the referenced attachment values is
                // skipped, so only absent values and listed ones reach the checks below.
                if (value != null && !_validatee.ReferencedAttachmentsValues.Contains(value))
                {
                    continue;
                }
                var valueAttribute = element.Attributes().FirstOrDefault(a1 => a1.Name == "value");
                if (valueAttribute == null)
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = "Reference is not found.";
                    isValid = false;
                    return;
                }

                // Ordinal comparison, so only these exact-case names are rejected.
                if (string.CompareOrdinal(valueAttribute.Value, "CDA_SIGN.XML") == 0 || string.CompareOrdinal(valueAttribute.Value, "CDA_ROOT.XML") == 0)
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = "CDA_SIGN.XML or CDA_ROOT.XML are not valid attachments.";
                    isValid = false;
                    return;
                }

                var values = valueAttribute.Value.Split('/');
                var attachmentFileFound = false;
                foreach (var f in _validatee.Files)
                {
                    var fileNames = f.FileName.Split('/');
                    // The loop only succeeds at j == 0, so it compares values[0] with
                    // fileNames[2]; e.g. value "a.pdf" and file "x/y/a.pdf" split to
                    // ["x","y","a.pdf"], and "a.pdf" equals fileNames[2], so the file is found.
                    var j = values.Count() - 1;
                    while (j >= 0)
                    {
                        if (j == 0 && fileNames.Length > j + 2 &&
                            values[j].Equals(fileNames[j + 2]))
                        {
                            attachmentFileFound = true;
                            // The break leaves only the while loop; the remaining files are still
                            // scanned, but the flag stays true.
                            break;
                        }
                        else
                        {
                            j--;
                            continue;
                        }
                    }
                }

                if (attachmentFileFound) continue;

                // Appended, so every missing attachment is listed.
                Output += "Fail: Attachment " + valueAttribute.Value + " not found in zip file. " + Environment.NewLine;
                TestCaseStatus = PackageTestCaseStatus.Fail;
                isValid = false;
            }

            if (isValid) TestCaseStatus = PackageTestCaseStatus.Pass;
        }
    }
}
