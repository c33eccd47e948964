/*
 * Decides whether attachment references in a CDA style rendering template document are acceptable.
 * It returns with no status when the template check fails or there are no attachment elements, and
 * otherwise combines dependency results, package membership and the external-reference setting.
 */
using System.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CDAR_AS_053_10: BaseTestCase
    {
        public CDAR_AS_053_10(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }


        /// <summary>
        /// CDAR_AS_053_10 – APML external references file check
        /// CDAR_AS_053_10 references can only refer to attached files if allowExternalReferences = false
        /// </summary>
        public override void Validate()
        {
            // this test only applies if the document contains Linked Clinical Files to check
            if (!ValidatorHelper.IsCDAStyleRenderingTemplate(_validatee.CDAFileToValidate) || _validatee.Attachments.Count == 0) return;

            // _dependencies are other test cases; any one of them failing blocks the first Pass
            // branch.
            bool dependencyTestsFailed = _dependencies.Any(dep => dep.TestCaseStatus == PackageTestCaseStatus.Fail);
            bool allRfAttachmentsInPackage = AllAttachmentsInPackage();
            if ((!dependencyTestsFailed) && (allRfAttachmentsInPackage))
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;
            }
            else
            {
                // Example: a dependency failed and all references are present gives Fail; no
                // dependency failed, one reference is missing and the document allows external
                // references gives Pass.
                if ((!allRfAttachmentsInPackage) && (_validatee.DocumentAllowsExternalReferences()))
                {
                    TestCaseStatus = PackageTestCaseStatus.Pass;
                }
                else
                {
                    Output = "Fail: reference element refers to an external resource where it is not allowed";
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                }
            }
        }


        /// <summary>
        /// True when every value in ReferencedAttachmentsValues is among the package file names; an
        /// empty list gives true.
        /// </summary>
        private bool AllAttachmentsInPackage()
        {
            // check to see if all the attachments came from the package and not downloaded.
            foreach (string attachment in _validatee.ReferencedAttachmentsValues)
            {
                if (!_validatee.FileNames.Contains(attachment))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
