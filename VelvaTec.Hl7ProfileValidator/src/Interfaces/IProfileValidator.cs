namespace VelvaTec.Hl7ProfileValidator.Interfaces
{
    using Hl7ProfileValidator.Models;

    using NHapi.Base.Model;

    /// <summary>
    /// The core contract that any HL7 validator needs to satisfy.
    /// </summary>
    public interface IProfileValidator
    {
        /// <summary>
        /// Carries out validation of the given parsed message
        /// against the given static profile.
        /// </summary>
        /// <param name="message">The message to validate.</param>
        /// <param name="profile">The static profile to validate against.</param>
        ProfileValidatorResult Validate(IMessage message, StaticDef profile);
    }
}
