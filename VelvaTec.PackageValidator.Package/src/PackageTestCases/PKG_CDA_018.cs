/*
 * Checks every reference element in the validatee's attachments for a 'value' attribute that is
 * non-blank and a well-formed relative or absolute URI, and fails the test when any element lacks
 * one.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Exported  refer to TR_Package TC_CDA_018: 'value' attribute SHALL be present on all reference elements in the Package CDA Document
    /// </summary>
    internal class PKG_CDA_018 : InputXmlBaseTestCase
    {
        public PKG_CDA_018(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            if (!PreValidate()) return;
            // With no reference elements the method returns before setting any status.
            if (_validatee.Attachments.Count == 0) return;

            // Pass is set first, and any bad element below switches it to Fail for good.
            TestCaseStatus = PackageTestCaseStatus.Pass;
            foreach (var a in _validatee.Attachments)
            {
                var attr = a.Attributes().FirstOrDefault(a1 => a1.Name == "value");
                if (attr != null)
                {
                    if (!String.IsNullOrWhiteSpace(attr.Value) && Uri.IsWellFormedUriString(attr.Value, UriKind.RelativeOrAbsolute)) continue;

                    // Output is assigned rather than appended, so only the message for the last
                    // failing element remains.
                    Output = "Fail: 'value' attribute or the 'reference' element has an invalid URI. " + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                }
                else
                {
                    Output = "Fail: Could not find the 'value' attribute of the 'reference' element. " + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                }
            }


        }
    }
}
