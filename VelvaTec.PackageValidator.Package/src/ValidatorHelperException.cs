/*
 * Declares one base exception and four specialised subclasses, so callers can catch the whole
 * family or one kind.
 */
using System;

namespace VelvaTec.PackageValidator.Package
{    
    /// <summary>
    /// Base of the family; it carries only a message.
    /// </summary>
    public class ValidatorHelperException : Exception
    {
        public ValidatorHelperException(String reason) : base(reason) {}
    }

    public class ValidatorHelperMultipleSubmissionException : ValidatorHelperException 
    { 
        public ValidatorHelperMultipleSubmissionException(String reason) : base(reason) { }
    }

    public class ValidatorHelperCdaRootMissingException : ValidatorHelperException 
    { 
        public ValidatorHelperCdaRootMissingException(String reason) : base(reason) { }
    }

    public class ValidatorHelperSignatureMissingException : ValidatorHelperException 
    { 
        public ValidatorHelperSignatureMissingException(String reason) : base(reason) { }
    }

    public class ValidatorHelperMediaTypeException : ValidatorHelperException 
    {
        public ValidatorHelperMediaTypeException(String reason) : base(reason) { }
    }
}
