namespace VelvaTec.Hl7ProfileValidator.Interfaces
{
    using Hl7ProfileValidator.Models;

    public interface IProfileParser
    {
        /// <summary>
        /// Parses a profile.
        /// </summary>
        /// <param name="profileXml">
        /// The profile as XML text.
        /// </param>
        RuntimeProfile Parse(string profileXml);
    }
}
