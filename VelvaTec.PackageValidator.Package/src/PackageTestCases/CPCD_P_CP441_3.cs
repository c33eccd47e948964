/*
 * Fails when any entry other than CDA_ROOT.XML and CDA_SIGN.XML has a compressed size above
 * 10,485,760 bytes; otherwise, including for an empty package, it passes.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_P_CP441_3 : BaseTestCase
    {

        private const int MAX_FILE_SIZE = 10485760; //10Mb

        public CPCD_P_CP441_3(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        public override void Validate()
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            foreach (Ionic.Zip.ZipEntry item in _validatee.Files)
            {
                string[] arr = item.FileName.Split('/');
                if (arr[arr.Length - 1].ToUpper() == "CDA_ROOT.XML" || arr[arr.Length - 1].ToUpper() == "CDA_SIGN.XML")
                    continue;
                // Strictly greater and compressed size: an entry of exactly 10,485,760 compressed
                // bytes passes whatever its uncompressed size. Output names only the last
                // oversized entry.
                if (item.CompressedSize > MAX_FILE_SIZE)
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = "Fail: Compressed file size of " + item.FileName + " is greater than 10Mb.";
                }
            }
        }
    }
}
