namespace VelvaTec.Hl7ProfileValidator.Exceptions
{
    /// <summary>
    /// Thrown when a message does not follow its profile.
    /// </summary>
    public class ProfileNotFollowedException : ProfileException
    {
        public ProfileNotFollowedException(string message) : base(message, null)
        {
        }
    }
}
