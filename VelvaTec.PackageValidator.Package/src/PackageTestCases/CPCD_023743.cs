/*
 * Passes when the package zip file on disk is smaller than 10,485,760 bytes (10 MiB) and otherwise
 * fails, reporting the actual size.
 */
using System.IO;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_023743 : BaseTestCase
    {
        private const int MAX_FILE_SIZE = 10485760; //10Mb

        public CPCD_023743(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }
        public override void Validate()
        {
            FileInfo fileinfo = new FileInfo(_validatee.InputZipFileName);
            // Strictly less than: a package of exactly 10,485,760 bytes fails.
            if (fileinfo.Length < MAX_FILE_SIZE)
                TestCaseStatus = PackageTestCaseStatus.Pass;
            else
            {
                Output = "Fail: Package size is " + fileinfo.Length + " bytes. Expected file size less than " + MAX_FILE_SIZE + " bytes.";
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
        }
    }
}
