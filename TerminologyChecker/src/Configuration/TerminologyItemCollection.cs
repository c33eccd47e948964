/*
 * Holds the configured terminology items, creating a TerminologyItemElement for each add entry and
 * keying each on its full item name, pipes included.
 */
namespace TerminologyChecker.Configuration
{
    using System.Configuration;

    public class TerminologyItemCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TerminologyItemElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TerminologyItemElement)element).ItemName;
        }
    }
}
