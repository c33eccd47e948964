/*
 * Named list of validation items, looked up by document type or group name.
 */
using System.Collections.Generic;

namespace TerminologyChecker
{
    public class ValidationGroup
    {
        public string Name { get; set; }
        public IList<ValidationItem> ValidationItems { get; set; }
    }
}
