/*
 * Checks that every package entry other than CDA_ROOT.XML and CDA_SIGN.XML, and the value of every
 * attachment reference, ends in an extension on ValidatorHelper's restricted list. It is skipped for
 * the P2P target or when there are no entries and no attachments. Otherwise it starts at Pass and
 * each bad name sets Fail, with Output holding the last one.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_P_CP441_2 : BaseTestCase
    {
        public CPCD_P_CP441_2(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            if (Target.Equals("P2P")) return;
            if ((_validatee.Files.Count == 0) && (_validatee.Attachments.Count == 0)) return;
            TestCaseStatus = PackageTestCaseStatus.Pass;
            
            foreach (ZipEntry item in _validatee.Files)
            {
                string[] arr = item.FileName.Split('/');
                if (arr[arr.Count() - 1].ToUpper() == "CDA_ROOT.XML" || arr[arr.Count() - 1].ToUpper() == "CDA_SIGN.XML")
                    continue;
                CheckFileName(item.FileName, "Fail: File extension for file '{0}' is invalid.");
            }

            foreach (XElement item in _validatee.Attachments)
            {
                CheckFileName((string)item.Attribute("value"), "Fail: File extension for file attachment '{0}' is invalid.");
            }
        }

        public void CheckFileName(string rfFileName, string message)
        {
            if (rfFileName == null) return;
            var tempFileName = rfFileName.ToLower();
            var arr = tempFileName.Split('/');
            // The extension is everything after the last dot of the last path segment:
            // "docs/a.tar.gz" gives "gz", and "readme" with no dot gives "readme".
            var extension =
                arr[arr.Count() - 1].Substring(arr[arr.Count() - 1].LastIndexOf('.') +
                                               1);

            if (!ValidatorHelper.PcehrRestrictedFileExtensions.Exists(x => x == extension.ToLower()))
            {
                Output = string.Format(message, rfFileName);
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
        }
    }
}
