namespace VelvaTec.Hl7ProfileValidator.Interfaces
{
    using NHapi.Base;

    using System.Collections.Generic;

    /// <summary>
    /// A Code Checker carries out the checking that a vlue is defined in a particularcode or value set.
    /// </summary>
    public interface ICodeChecker
    {
        void CheckCode(string codeSystem, string code, string text, IList<HL7Exception> exceptions);
    }
}
