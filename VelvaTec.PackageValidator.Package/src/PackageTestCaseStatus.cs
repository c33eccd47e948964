/*
 * Lists the five outcomes a check can report; zero, NotRun, is the enum's default value.
 */
namespace VelvaTec.PackageValidator.Package
{
    public enum PackageTestCaseStatus
    {
        NotRun = 0,
        Pass = 1,
        Fail = 2,
        Warning = 3,
        NotApplicable = 4
    }
}
