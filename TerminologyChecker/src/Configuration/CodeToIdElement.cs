/*
 * Holds one mapping entry with name, documentCode and templateId attributes. The name and
 * templateId attributes must be present, while documentCode may be left out and then takes its
 * declared default. ConfigurationHelper.GetCodeToTemplate reads DocumentCode and TemplateId, and
 * the owning collection keys entries on DocumentCode.
 */
namespace TerminologyChecker.Configuration
{
    using System.Configuration;

    public class CodeToIdElement : ConfigurationElement
    {
        [ConfigurationProperty("name", DefaultValue = "", IsKey = true, IsRequired = true)]
        public string Name
        {
            get
            {
                return (string)this["name"];
            }

            set
            {
                this["name"] = value;
            }
        }

        [ConfigurationProperty("documentCode", DefaultValue = "", IsKey = true, IsRequired = false)]
        public string DocumentCode
        {
            get
            {
                return (string)this["documentCode"];
            }

            set
            {
                this["documentCode"] = value;
            }
        }

        [ConfigurationProperty("templateId", DefaultValue = "", IsKey = true, IsRequired = true)]
        public string TemplateId
        {
            get
            {
                return (string)this["templateId"];
            }

            set
            {
                this["templateId"] = value;
            }
        }
    }
}
