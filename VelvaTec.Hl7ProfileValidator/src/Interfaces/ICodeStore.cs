namespace VelvaTec.Hl7ProfileValidator.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Verifies if a given code value actually exists. Does not do any set checking.
    /// </summary>
    public interface ICodeStore
    {
        bool KnowsCodes(string codeSystem);

        bool IsValidCode(string codeSystem, string code);

        IList<string> GetValidCodes(string codeSystem);
    }
}
