using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package
{
    public static class PackageXmlHelper
    {
        /// <summary>
        /// The element's path from the document root by local names, e.g. "/ClinicalDocument/component".
        /// </summary>
        public static string GetPath(XElement element)
        {
            return "/" + string.Join("/", element.AncestorsAndSelf().Reverse().Select(x => x.Name.LocalName));
        }
    }
}
