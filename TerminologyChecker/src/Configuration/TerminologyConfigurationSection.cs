/*
 * Maps the custom configuration section, which has a useCodeSystemVersion flag and two
 * collections. The terminologyValidationItemCollection holds validation rules, and the
 * DocumentCodeToTemplateId collection maps document codes to template ids. ConfigurationHelper
 * reads the two collections.
 */
namespace TerminologyChecker.Configuration
{
    using System.Configuration;

    /// <summary>
    /// The Terminology Configuration Section.
    /// </summary>
    /// <seealso cref="System.Configuration.ConfigurationSection" />
    public class TerminologyConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Gets or sets a value indicating whether [use code system version].
        /// </summary>
        [ConfigurationProperty("useCodeSystemVersion", DefaultValue = "true", IsKey = true, IsRequired = true)]
        public bool UseCodeSystemVersion
        {
            get
            {
                // The attribute is marked required, so it must appear on the section element. The
                // value the configuration system stores is cast to bool.
                return (bool)this["useCodeSystemVersion"];
            }

            set
            {
                this["useCodeSystemVersion"] = value;
            }
        }

        /// <summary>
        /// Gets the terminology validation items.
        /// </summary>
        [ConfigurationProperty("terminologyValidationItemCollection", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(TerminologyItemCollection), AddItemName = "add", ClearItemsName = "clear", RemoveItemName = "remove")]
        public TerminologyItemCollection TerminologyValidationItems
        {
            get
            {
                // Entries sit inside a terminologyValidationItemCollection element and are written
                // as add elements; clear and remove are also accepted.
                return (TerminologyItemCollection)base["terminologyValidationItemCollection"];
            }
        }

        /// <summary>
        /// Gets the mapping between Document codes and Template ids.
        /// </summary>
        [ConfigurationProperty("DocumentCodeToTemplateId", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(DocumentCodeToTemplateId), AddItemName = "add", ClearItemsName = "clear", RemoveItemName = "remove")]
        public DocumentCodeToTemplateId DocumentCodeToTemplateId
        {
            get
            {
                // The element name here is DocumentCodeToTemplateId, written in that case, with
                // add, clear and remove entries inside it.
                return (DocumentCodeToTemplateId)base["DocumentCodeToTemplateId"];
            }
        }
    }
}
