/*
 * Holds one terminology row and decides whether a document's display name fails to match it, using
 * the row's case indicator.
 */
using System;

namespace TerminologyChecker
{
    public class TerminologyInfo
    {
        public string Code { get; set; }
        public string CodeSystem { get; set; }
        public string CodeSystemVersion { get; set; }
        public string ReferenceSet { get; set; }
        public string DisplayName { get; set; }
        public string RF2CaseSensitiveIndicator { get; set; }
        public string AssociationCode { get; set; }
        public string AssociationDesc { get; set; }
        public string EffectiveTime { get; set; }

        /// <summary>
        /// Returns true for a mismatch. Lengths are compared first, so names of different lengths
        /// never match whatever the case rule, and the whitespace checks only see equal-length
        /// strings. DisplayName must not be null because its Length is read.
        /// </summary>
        public bool IsNotMatch(string displayName)
        {
            if (displayName.Length != DisplayName.Length)
                return true;
            if (!string.IsNullOrWhiteSpace(DisplayName) && string.IsNullOrWhiteSpace(displayName))
                return true;
            if (string.IsNullOrWhiteSpace(DisplayName) && string.IsNullOrWhiteSpace(displayName))
                return false;


            // With indicator 0, only the first character ignores case: row Asthma matches asthma
            // but not ASTHMA. Indicator 1 needs an exact ordinal match. Any other indicator,
            // including empty and null, compares the whole string ignoring case.
            switch (RF2CaseSensitiveIndicator)
            {
                case CaseSensetivity.RF2_CASE_INITIAL_CHAR_INSENSETIVE:
                    // Substring(0, 1) is reached only with equal, non-zero lengths, because empty
                    // and all-whitespace pairs have already returned.
                    var firstCharDisplayName = DisplayName.Substring(0, 1);
                    var firstCharDisplayName2 = displayName.Substring(0, 1);
                    var isFirstCharMatched = string.Equals(firstCharDisplayName, firstCharDisplayName2, StringComparison.OrdinalIgnoreCase);
                    //if this was just a single char check, return here
                    if (DisplayName.Length == 1)
                        return !isFirstCharMatched;
                    var restOfDisplayName = DisplayName.Substring(1);
                    var restOfDisplayName2 = displayName.Substring(1);
                    var isRestOfTheStringMatched = string.Equals(restOfDisplayName, restOfDisplayName2, StringComparison.Ordinal);
                    return !isFirstCharMatched || !isRestOfTheStringMatched;

                case CaseSensetivity.RF2_CASE_SENSETIVE:
                    return DisplayName != displayName;

                case CaseSensetivity.RF2_CASE_INSENSETIVE:
                    break;
            }

            return !string.Equals(displayName, DisplayName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
