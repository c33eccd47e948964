/*
 * Reports the outcome of checking one terminology item, from no matching element through code
 * system and code mismatches to a found code. Each member has an explicit value, so its number
 * stays the same even if members are reordered or added.
 */
namespace TerminologyChecker
{
    /// <summary>
    /// Specifies the status after Terminology validation
    /// </summary>
    public enum ValidationStatus
    {
        /// <summary>
        /// No matching element is found for provided Xpath.
        /// </summary>
        NoMatchingElements = 0,

        /// <summary>
        /// Terminology item is found but for different code system.
        /// </summary>
        NoMatchingCodeSystem = 1,

        /// <summary>
        /// Terminology item is found, no matching code is not found for the provided code system.
        /// </summary>
        CodeNotFound = 2,

        /// <summary>
        /// Terminology item is found, code and code system are matched but display name is mismatched.
        /// </summary>
        DisplayNameMismatch = 3,

        /// <summary>
        /// Terminology item is found, code and display name is found with a matched code system.
        /// </summary>
        CodeFound = 4,

        NullFlavorDefined = 5
    }
}
