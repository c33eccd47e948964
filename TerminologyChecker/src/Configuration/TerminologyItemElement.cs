/*
 * Holds one configured validation rule as text attributes. ConfigurationHelper.GetValidationItems
 * turns it into a ValidationItem: it splits itemname, codesystem and refSets on '|', copies xpath
 * unchanged, and parses minVer and maxVer into decimals.
 */
namespace TerminologyChecker.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Defines a single Terminology Item element, for configuration purposes.
    /// </summary>
    public class TerminologyItemElement : ConfigurationElement
    {
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        [ConfigurationProperty("itemname", DefaultValue = "", IsKey = true, IsRequired = true)]
        public string ItemName
        {
            get
            {
                // This is written as at least three '|'-separated parts, such as "Group|x|Item",
                // where the first part names the group and the third names the item. The full
                // string is also the key in TerminologyItemCollection.
                return (string)this["itemname"];
            }

            set
            {
                this["itemname"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the code system.
        /// </summary>
        [ConfigurationProperty("codesystem", DefaultValue = "", IsKey = false, IsRequired = true)]
        public string CodeSystem
        {
            get
            {
                // Required. Several code systems can be given, separated by '|'.
                return (string)this["codesystem"];
            }

            set
            {
                this["codesystem"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the X path.
        /// </summary>
        [ConfigurationProperty("xpath", DefaultValue = "", IsKey = false, IsRequired = true)]
        public string XPath
        {
            get
            {
                // Required. It is copied unchanged into ValidationItem.Xpath.
                return (string)this["xpath"];
            }

            set
            {
                this["xpath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum version.
        /// </summary>
        [ConfigurationProperty("minVer", DefaultValue = "", IsKey = false, IsRequired = false)]
        public string MinVersion
        {
            get
            {
                // Optional. A blank value becomes 0, and any other value must parse as a decimal,
                // or loading the groups throws.
                return (string)this["minVer"];
            }

            set
            {
                this["minVer"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum version.
        /// </summary>
        [ConfigurationProperty("maxVer", DefaultValue = "", IsKey = false, IsRequired = false)]
        public string MaxVersion
        {
            get
            {
                // Parsed the same way as minVer: blank gives 0, and any other value must be
                // decimal text.
                return (string)this["maxVer"];
            }

            set
            {
                this["maxVer"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the refsets.
        /// </summary>
        [ConfigurationProperty("refSets", DefaultValue = "", IsKey = false, IsRequired = false)]
        public string RefSets
        {
            get
            {
                // Optional. Several ref sets can be given, separated by '|'.
                return (string)this["refSets"];
            }

            set
            {
                this["refSets"] = value;
            }
        }

        [ConfigurationProperty("documentCode", DefaultValue = "", IsKey = false, IsRequired = false)]
        public string DocumentCode
        {
            get
            {
                // ConfigurationHelper does not read this value when it builds a ValidationItem.
                return (string)this["documentCode"];
            }

            set
            {
                this["documentCode"] = value;
            }
        }
    }
}
