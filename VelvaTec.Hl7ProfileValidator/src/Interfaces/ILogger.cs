/*
 * Declares a logging contract for informational messages and for errors that carry an exception.
 */
namespace VelvaTec.Hl7ProfileValidator.Interfaces
{
    using System;

    public interface ILogger
    {
        void Info(string message);

        void Error(string message, Exception exception);
    }
}
