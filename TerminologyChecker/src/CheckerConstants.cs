namespace TerminologyChecker
{
    /// <summary>
    /// Constants, that are probably only really useful to this codebase.
    /// </summary>
    public static class CheckerConstants
    {
        /// <summary>
        /// The namespace for CDA
        /// </summary>
        public const string CdaNamespace = "urn:hl7-org:v3";

        /// <summary>
        /// The namespace for the CDA extensions.
        /// </summary>
        public const string CdaExtensionNamespace = "http://ns.electronichealth.net.au/Ci/Cda/Extensions/3.0";
    }
}
