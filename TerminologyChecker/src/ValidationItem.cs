/*
 * Describes one configured check: where to find the elements, which code systems and reference
 * sets apply, and which document versions it covers. ItemType defaults to CodedText.
 */
using System.Collections.Generic;

namespace TerminologyChecker
{
    public class ValidationItem
    {
        public string Name { get; set; }
        public string ItemName { get; set; }
        public string Xpath { get; set; }
        public IList<string> RefSets { get; set; }
        public IList<string> CodeSystems { get; set; }
        public decimal MinVersion { get; set; }
        public decimal MaxVersion { get; set; }
        public ValidationItemType ItemType { get; set; }

        public ValidationItem()
        {
            ItemType = ValidationItemType.CodedText;
        }

        public ValidationItem(string name, string itemName, string xpath, IList<string> refSets,
            IList<string> codeSystems)
            : this()
        {
            Xpath = xpath;
            RefSets = refSets;
            CodeSystems = codeSystems;
            Name = name;
            ItemName = itemName;
        }

        /// <summary>
        /// Zero means unset, so a bound of exactly zero cannot be expressed.
        /// </summary>
        public bool HasMinVersion()
        {
            return MinVersion != decimal.Zero;
        }

        public bool HasMaxVersion()
        {
            return MaxVersion != decimal.Zero;
        }
    }
}
