/*
 * Turns the terminology configuration section into plain lookup objects. GetValidationItems splits
 * each configured item's pipe-delimited fields into a ValidationItem, and LoadValidationGroups
 * gathers those items into groups keyed by the first part of the item name. GetCodeToTemplate
 * builds a separate dictionary from document code to template id.
 */
namespace TerminologyChecker.Configuration
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The configuration helper.
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Load validation groups.
        /// </summary>
        /// <param name="terminologyConfigurationSection">The configuration section.</param>
        /// <returns>The validation groups, keyed on group name.</returns>
        public static IDictionary<string, ValidationGroup> LoadValidationGroups(TerminologyConfigurationSection terminologyConfigurationSection)
        {
            // Items come back in configuration order, so each group's list keeps the order the
            // items were written in.
            var validationItems = GetValidationItems(terminologyConfigurationSection);

            IDictionary<string, ValidationGroup> results = new Dictionary<string, ValidationGroup>();

            // Reorganize validation items from grouped list to dictionary.
            foreach (var validationItem in validationItems)
            {
                // The first item with a new name creates its group, and later items with that name
                // are appended. For example, itemnames "A|x|one" and "A|y|two" give one group "A"
                // with two items.
                if (results.ContainsKey(validationItem.Name))
                {
                    results[validationItem.Name].ValidationItems.Add(validationItem);
                }
                else
                {
                    ValidationGroup validationGroup = new ValidationGroup
                    {
                        Name = validationItem.Name,
                        ValidationItems = new List<ValidationItem>
                        {
                            validationItem,
                        },
                    };

                    results.Add(validationGroup.Name, validationGroup);
                }
            }

            return results;
        }

        /// <summary>
        /// Builds a dictionary from each configured document code to its template id.
        /// Dictionary.Add throws ArgumentException if the same document code appears twice.
        /// </summary>
        public static IDictionary<string, string> GetCodeToTemplate(TerminologyConfigurationSection terminologyConfigurationSection)
        {
            IDictionary<string, string> results = new Dictionary<string, string>();

            foreach (CodeToIdElement id in terminologyConfigurationSection.DocumentCodeToTemplateId)
            {
                results.Add(id.DocumentCode, id.TemplateId);
            }

            return results;
        }

        /// <summary>
        /// Gets the validation items.
        /// </summary>
        /// <param name="terminologyConfigurationSection">The terminology configuration section.</param>
        /// <returns>A list of validation items.</returns>
        private static IEnumerable<ValidationItem> GetValidationItems(TerminologyConfigurationSection terminologyConfigurationSection)
        {
            IList<ValidationItem> validationItems = new List<ValidationItem>();

            foreach (TerminologyItemElement terminologyItemElement in terminologyConfigurationSection.TerminologyValidationItems)
            {
                // ItemName must have at least three '|'-separated parts: Name comes from the first
                // part and ItemName from the third. A value with fewer parts throws
                // IndexOutOfRangeException, so "Group|x|Item" works but "Group|Item" does not.
                string[] names = terminologyItemElement.ItemName.Split('|');
                // Ref sets and code systems are lists separated by '|'. A value with no '|'
                // becomes a one-element array.
                string[] refSets = terminologyItemElement.RefSets.Split('|');
                string[] codeSystems = terminologyItemElement.CodeSystem.Split('|');

                ValidationItem validationItem = new ValidationItem
                {
                    Name = names[0],
                    ItemName = names[2],
                    Xpath = terminologyItemElement.XPath,
                    RefSets = refSets,
                    CodeSystems = codeSystems,
                    MinVersion = SafeDecimal(terminologyItemElement.MinVersion),
                    MaxVersion = SafeDecimal(terminologyItemElement.MaxVersion),
                };

                validationItems.Add(validationItem);
            }

            return validationItems;
        }

        private static decimal SafeDecimal(string str)
        {
            // A missing or blank version becomes 0. Any other text is parsed with a dot as the
            // decimal separator whatever the culture, so "1.5" gives 1.5m and non-numeric text
            // throws FormatException.
            return string.IsNullOrWhiteSpace(str) ? 0 : decimal.Parse(str, CultureInfo.InvariantCulture);
        }
    }
}
