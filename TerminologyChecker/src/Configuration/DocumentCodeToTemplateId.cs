/*
 * Holds the document-code-to-template mappings, creating a CodeToIdElement for each add entry and
 * keying each on its document code.
 */
namespace TerminologyChecker.Configuration
{
    using System.Configuration;

    public class DocumentCodeToTemplateId : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new CodeToIdElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((CodeToIdElement)element).DocumentCode;
        }
    }
}
