/*
 * Two kinds of validation item, CodedText and Id, with fixed values 0 and 1.
 */
namespace TerminologyChecker
{
    public enum ValidationItemType
    {
        CodedText = 0,

        Id = 1,
    }
}
