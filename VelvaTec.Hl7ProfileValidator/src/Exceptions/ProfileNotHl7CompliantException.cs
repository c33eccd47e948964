namespace VelvaTec.Hl7ProfileValidator.Exceptions
{
    using NHapi.Base;

    /// <summary>
    /// Exception thrown when a profile is not HL7 v2 compliant.
    /// </summary>
    public class ProfileNotHl7CompliantException : HL7Exception
    {
        public ProfileNotHl7CompliantException(string message) : base(message)
        {
        }
    }
}
