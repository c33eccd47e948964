/*
 * Checks that each zip entry named by a referenced attachment value sits in the same directory as
 * the base directory. When there are no referenced values it returns at once and leaves the status
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Ionic.Zip;
using System.Linq;
using System.IO;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// This test is to check if referenced attachments are in the same folder as the CDA_ROOT.xml
    /// </summary>
    class DEXS_T_125 : BaseTestCase
    {
        public DEXS_T_125(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (_validatee.ReferencedAttachmentsValues.Count == 0)
            {
                return;
            }

            TestCaseStatus = PackageTestCaseStatus.Pass;
            // GetDirectoryName drops the last segment, so a base of "pkg/" gives "pkg", the same
            // as "pkg/a.pdf" gives; both sides go through the same call and get the same
            // separators.
            string cdaDir = Path.GetDirectoryName(ValidatorHelper.GetBaseDir(_validatee));

            IEnumerable<ZipEntry> attachments = _validatee.Files.Where(zipEntry => ZipEntryIsAnAttachment(zipEntry));

            foreach (var attachment in attachments)
            {
                if (!cdaDir.Equals(Path.GetDirectoryName(attachment.FileName)))
                {
                    this.TestCaseStatus = PackageTestCaseStatus.Fail;
                    this.Output += "Fail: attachment '" + attachment.FileName + "'"
                        + "  is not located in the same folder as the CDA_ROOT.XML document \n";
                }
            }
        }

        /// <summary>
        /// The match is by suffix, so the reference "a.pdf" also selects "pkg/sub/a.pdf", which
        /// then fails the directory test.
        /// </summary>
        private bool ZipEntryIsAnAttachment(ZipEntry zipEntry)
        {
            return _validatee.ReferencedAttachmentsValues.Any(reference => zipEntry.FileName.EndsWith(reference));
        }
    }
}
