/*
 * Names the case significance values; TerminologyInfo.IsNotMatch compares the RF2 values with each
 * row's case indicator.
 */
namespace TerminologyChecker
{
    public class CaseSensetivity
    {
        public const string SNOMED_CaseSignificanceConcept = "900000000000447004";
        public const string SNOMED_CaseSensitiveConcept = "900000000000017005";
        public const string SNOMED_InitialCharCaseInsensitiveConcept = "900000000000020002";
        public const string SNOMED_CaseInsensitiveConcept = "900000000000448009";
        /// <summary>
        /// An indicator outside these three values, including null, gets the same whole-string
        /// case-insensitive comparison as the empty value.
        /// </summary>
        public const string RF2_CASE_SENSETIVE = "1";
        public const string RF2_CASE_INITIAL_CHAR_INSENSETIVE = "0";
        public const string RF2_CASE_INSENSETIVE = "";

    }
}
