/*
 * Holds one coded element's attributes; Translations holds nested alternative codings and is null
 * when the element has none.
 */
using System.Collections.Generic;

namespace TerminologyChecker
{
    public class CodedText
    {
        public string Code { get; set; }
        public string DisplayName { get; set; }
        public string CodeSystem { get; set; }
        public string CodeSystemName { get; set; }
        public string OriginalText { get; set; }
        public string CodeSystemVersion { get; set; }
        public IList<CodedText> Translations { get; set; }
        public string NullFlavor { get; set; }
    }
}
