namespace TerminologyChecker
{
    /// <summary>
    /// The result of a call to CheckCodeExists.
    /// </summary>
    public enum CheckResult
    {
        /// <summary>
        /// The code was found in /refsets/code
        /// </summary>
        CodeFound,

        /// <summary>
        /// The code &amp; codeSystem were found, but the display name doesn't match.
        /// </summary>
        DisplayNameMismatch,

        /// <summary>
        /// The code &amp; codeSystem were not found in /refsets/code
        /// </summary>
        CodeNotFound
    }
}
