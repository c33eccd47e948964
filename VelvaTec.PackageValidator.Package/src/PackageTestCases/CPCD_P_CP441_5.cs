/*
 * Starts at Pass and sets Fail for each entry, root and signature XML excluded, whose compressed
 * size exceeds 10,485,760 bytes; Output keeps the last such entry's name.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_P_CP441_5 : BaseTestCase
    {
        private const int MAX_FILE_SIZE = 10485760; //10Mb

        public CPCD_P_CP441_5(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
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
                // Only the compressed size is compared, and the limit itself is allowed:
                // 10,485,760 bytes passes, one byte more fails.
                if (item.CompressedSize > MAX_FILE_SIZE)
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = "Fail: Compressed file size of " + item.FileName + " is greater than 10Mb.";
                }
            }
        }
    }
}
