/*
 * Holds the outcome of one code lookup: a pass flag, the check result and, on a display name
 * mismatch, the text listing the expected names.
 */
namespace TerminologyChecker
{
    public class CodeCheckResult
    {
        public bool Pass { get; private set; }
        public CheckResult Result { get; private set; }
        public string ActualDisplayName { get; set; }

        public CodeCheckResult(bool pass, CheckResult result)
        {
            Pass = pass;
            Result = result;
        }

        public CodeCheckResult(bool pass, CheckResult result, string actualDisplayName)
        {
            Pass = pass;
            Result = result;
            ActualDisplayName = actualDisplayName;
        }
    }
}
