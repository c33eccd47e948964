namespace VelvaTec.Hl7ProfileValidator.Exceptions
{
    /// <summary>
    /// Thrown when an element is present in a profile that should not 
    /// be present.
    /// </summary>
    public class XElementPresentException : ProfileNotFollowedException
    {
        public XElementPresentException(string message) : base(message)
        {
        }
    }
}
