/*
 * Declares an exception type that pairs a message with the exception that caused it.
 */
using System;

namespace VelvaTec.Hl7ProfileValidator.Exceptions
{
    public class ProfileException : Exception
    {
        public ProfileException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
