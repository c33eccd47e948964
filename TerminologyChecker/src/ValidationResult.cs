/*
 * Records one validation outcome: the item, the CodedText checked, the XPath built for the
 * element, a message and a status. Item, CodedText, XPath and message may each be null, depending
 * on the path that produced the result.
 */
namespace TerminologyChecker
{
    public class ValidationResult
    {
        public ValidationItem ValidationItem { get; private set; }
        public string ErrorMessage { get; private set; }
        public ValidationStatus Status { get; private set; }
        public CodedText CodedText { get; private set; }
        public string CalculatedXpath { get; private set; }

        public ValidationResult(ValidationItem validationItem, CodedText codedText, string calculatedXpath, string errorMessage, ValidationStatus status)
        {
            ValidationItem = validationItem;
            ErrorMessage = errorMessage;
            Status = status;
            CodedText = codedText;
            CalculatedXpath = calculatedXpath;
        }
    }
}
