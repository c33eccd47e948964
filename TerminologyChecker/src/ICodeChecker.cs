namespace TerminologyChecker
{
    using System.Collections.Generic;

    /// <summary>
    /// Code checker / code details finder.
    /// </summary>
    public interface ICodeChecker
    {
        /// <summary>
        /// Checks if the code exists.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeSystem">The code system.</param>
        /// <param name="codeSystemVersion">The code system version.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="refSets">The ref sets.</param>
        /// <returns>A check result.</returns>
        CodeCheckResult CheckCodeExists(string code, string codeSystem, string codeSystemVersion, string displayName, IList<string> refSets);

        /// <summary>
        /// Gets the code details.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeSystem">The code system.</param>
        /// <param name="codeSystemVersion">The code system version.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="refSets">The ref sets.</param>
        /// <returns>Selected code details.</returns>
        IList<TerminologyInfo> GetCodeDetails(string code, string codeSystem, string codeSystemVersion, string displayName, IList<string> refSets);

        /// <summary>
        /// Gets the code system version.
        /// </summary>
        string GetCodeSystemVersions(string codeSystem, string module);
    }
}
