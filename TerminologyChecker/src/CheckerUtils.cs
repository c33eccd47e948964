/*
 * Copies the attributes of a coded XML element into a CodedText, turning missing or empty
 * attributes into null, and does the same recursively for its translation elements.
 */
using System.Collections.Generic;
using System.Xml;

namespace TerminologyChecker
{
    public static class CheckerUtils
    {
        /// <summary>
        /// GetElementsByTagName searches all descendants, not just children. So a translation
        /// nested under another translation appears in the top list and again in that translation's
        /// own list. originalText is taken only when exactly one descendant of that name exists in
        /// the HL7 v3 namespace. Translations stays null when there are none.
        /// </summary>
        public static CodedText CreateCodedText(XmlElement codeElement, bool includeCodeSystemVersion)
        {
            var codedText = new CodedText();
            codedText.Code = GetAttributeValue(codeElement, "code");
            codedText.CodeSystem = GetAttributeValue(codeElement, "codeSystem");
            codedText.DisplayName = GetAttributeValue(codeElement, "displayName");
            codedText.CodeSystemName = GetAttributeValue(codeElement, "codeSystemName");
            codedText.NullFlavor = GetAttributeValue(codeElement, "nullFlavor");

            if (includeCodeSystemVersion)
            {
                codedText.CodeSystemVersion = GetAttributeValue(codeElement, "codeSystemVersion");
            }

            var originalTextNode = codeElement.GetElementsByTagName("originalText", CheckerConstants.CdaNamespace);
            if (originalTextNode.Count == 1)
            {
                codedText.OriginalText = originalTextNode[0].InnerText;
            }

            var translationNodes = codeElement.GetElementsByTagName("translation", CheckerConstants.CdaNamespace);

            if (translationNodes.Count > 0)
            {
                codedText.Translations = new List<CodedText>();
                foreach (XmlElement translationNode in translationNodes)
                {
                    codedText.Translations.Add(CreateCodedText(translationNode, includeCodeSystemVersion));
                }
            }

            return codedText;
        }

        /// <summary>
        /// Returns null both for a missing attribute and for an empty one, so callers only need to
        /// test for null.
        /// </summary>
        private static string GetAttributeValue(XmlElement element, string attributeName)
        {
            var attribute = element.GetAttributeNode(attributeName);

            if (attribute == null || string.IsNullOrEmpty(attribute.Value))
            {
                return null;
            }

            return attribute.Value;
        }
    }
}
