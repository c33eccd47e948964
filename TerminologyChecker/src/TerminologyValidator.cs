/*
 * Validates the coded elements of a CDA XML document against a terminology store reached through
 * an ICodeChecker. A validation group, chosen by name or by the document's own type code, supplies
 * items. Each item gives an XPath, allowed code systems, reference sets and an optional document
 * version range. Each selected element becomes a CodedText, is matched to an allowed code system
 * or translation, is looked up, and yields one ValidationResult. Whether the code system version
 * takes part is held in a field that each run overwrites, so the setting carries over between
 * calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Xml;
using TerminologyChecker.Configuration;

namespace TerminologyChecker
{
    public class TerminologyValidator : ITerminologyValidator
    {
        /// <summary>
        /// For this code system ValidateCode drops the item's reference sets, so its codes are
        /// looked up without a reference set filter.
        /// </summary>
        private const string PbsCodeSystemOid = "1.2.36.1.2001.1005.22";
        /// <summary>
        /// Read by CheckCode and ValidateCode. ValidateTerminologyItems overwrites it on every
        /// call, so one call's setting stays until the next call.
        /// </summary>
        private bool _useCodeSystemVersion;

        private readonly IDictionary<string, ValidationGroup> _validationGroups;
        private readonly ICodeChecker _codeChecker;
        /// <summary>
        /// Maps namespace URI to prefix for XmlUtils.BuildXPath; the prefixes match those in
        /// CreateCdaNamespaceManager.
        /// </summary>
        private static readonly IDictionary<string, string> XPathBuilderNamespaces;

        /// <summary>
        /// Maps a document type code to the templateId root whose extension holds the document
        /// version; see GetDocumentVersion.
        /// </summary>
        private readonly IDictionary<string, string> _codeToTemplate;

        static TerminologyValidator()
        {
            XPathBuilderNamespaces = new Dictionary<string, string>
            {
                {CheckerConstants.CdaNamespace, "cda"},
                {CheckerConstants.CdaExtensionNamespace, "ext"}
            };
        }

        /// <summary>
        /// Groups and the version flag come from the caller, but the code-to-template map is still
        /// read from the terminologyValidationItems configuration section.
        /// </summary>
        public TerminologyValidator(ICodeChecker codeChecker,
            IDictionary<string, ValidationGroup> validationGroups,
            bool useCodeSystemVersion)
        {
            _codeChecker = codeChecker;
            _validationGroups = validationGroups;
            _useCodeSystemVersion = useCodeSystemVersion;

            var section = (TerminologyConfigurationSection)ConfigurationManager.GetSection("terminologyValidationItems");
            _codeToTemplate = ConfigurationHelper.GetCodeToTemplate(section);
        }

        /// <summary>
        /// Reads everything from the terminologyValidationItems configuration section, including
        /// the default for the version flag.
        /// </summary>
        public TerminologyValidator(ICodeChecker codeChecker)
        {
            _codeChecker = codeChecker;

            var section = (TerminologyConfigurationSection)ConfigurationManager.GetSection("terminologyValidationItems");

            _useCodeSystemVersion = section.UseCodeSystemVersion;
            _validationGroups = ConfigurationHelper.LoadValidationGroups(section);
            _codeToTemplate = ConfigurationHelper.GetCodeToTemplate(section);
        }

        /// <summary>
        /// An unknown group name makes GetValidationItems return null. ValidateTerminologyItems
        /// then rejects it with an ArgumentException rather than a not-found message.
        /// </summary>
        public IList<ValidationResult> ValidateTerminology(XmlDocument cdaDocument, string groupName)
        {
            if (cdaDocument == null) throw new ArgumentException("'cdaDocument' cannot be null");
            if (string.IsNullOrEmpty(groupName)) throw new ArgumentException("'groupName' cannot be null or empty");

            var validationItems = GetValidationItems(groupName);
            return ValidateTerminologyItems(cdaDocument, validationItems, _useCodeSystemVersion);
        }

        /// <summary>
        /// Always includes the code system version and leaves the shared flag set to true.
        /// </summary>
        public IList<ValidationResult> ValidateTerminologyItems(XmlDocument cdaDocument, IList<ValidationItem> validationItems)
        {
            return ValidateTerminologyItems(cdaDocument, validationItems, true);
        }

        public IList<ValidationResult> ValidateTerminologyItems(XmlDocument cdaDocument, IList<ValidationItem> validationItems, bool isValidateVersion)
        {
            if (cdaDocument == null) throw new ArgumentException("'cdaDocument' cannot be null");
            if (validationItems == null || !validationItems.Any()) throw new ArgumentException("'validationItems' cannot be null or empty");

            // Set before any element is read, because CreateCodedText and CheckCode both depend on
            // this field during the loop.
            _useCodeSystemVersion = isValidateVersion;

            var nsmgr = CreateCdaNamespaceManager(cdaDocument);
            var docVersion = GetDocumentVersion(cdaDocument, nsmgr);

            var results = new List<ValidationResult>();
            // An item adds no result when the document version puts it out of range. It adds one
            // NoMatchingElements result when its XPath selects nothing, and otherwise one result
            // per selected element. Item types other than CodedText and Id add nothing.
            foreach (var validationItem in validationItems)
            {
                if (SkipForThisDocumentVersion(validationItem, docVersion))
                {
                    continue;
                }
                var matchingElements = cdaDocument.SelectNodes(validationItem.Xpath, nsmgr);
                if (matchingElements == null || matchingElements.Count == 0)
                {
                    var validationResult = new ValidationResult(validationItem, null, null, "No matching elements found", ValidationStatus.NoMatchingElements);
                    results.Add(validationResult);
                }
                else
                {
                    foreach (XmlElement matchingElement in matchingElements)
                    {
                        if (validationItem.ItemType == ValidationItemType.CodedText)
                        {
                            results.Add(ValidateCode(matchingElement, validationItem));
                        }
                        else if (validationItem.ItemType == ValidationItemType.Id)
                        {
                            results.Add(ValidateIdCode(matchingElement, validationItem));
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Uses the extension as the code and the root as the code system, each empty when missing
        /// or blank, with no version, display name or reference sets. Because no display name is
        /// passed, the lookup cannot report a mismatch, so only not found or found is returned.
        /// </summary>
        private ValidationResult ValidateIdCode(XmlElement idElement, ValidationItem validationItem)
        {
            var xPath = XmlUtils.BuildXPath(idElement, XPathBuilderNamespaces);

            var extensionAttribute = idElement.Attributes["extension"];
            var rootAttribute = idElement.Attributes["root"];

            var extension = extensionAttribute != null && !string.IsNullOrWhiteSpace(extensionAttribute.Value)
                ? extensionAttribute.Value
                : string.Empty;

            var root = rootAttribute != null && !string.IsNullOrWhiteSpace(rootAttribute.Value)
                ? rootAttribute.Value
                : string.Empty;

            var checkCodeExists = _codeChecker.CheckCodeExists(extension, root, null, null, null);

            if (checkCodeExists.Result == CheckResult.CodeNotFound)
            {
                var errorMessage = $"No matching code found for '{extension}' in code system '{root}'";
                return new ValidationResult(validationItem, null, xPath, errorMessage, ValidationStatus.CodeNotFound);
            }

            return new ValidationResult(validationItem, null, xPath, null, ValidationStatus.CodeFound);
        }

        /// <summary>
        /// Follows the document code to a template root through _codeToTemplate, then reads that
        /// templateId's extension as a decimal written with a dot, whatever the culture. With code C
        /// mapped to root R and R's extension 1.3, the version is 1.3. It stays zero when the code,
        /// the mapping or the templateId is missing, or the extension is blank. A non-numeric
        /// extension makes Convert.ToDecimal throw.
        /// </summary>
        private decimal GetDocumentVersion(XmlDocument cdaDocument, XmlNamespaceManager namespaceManager)
        {
            var version = default(decimal);

            var node = cdaDocument.SelectSingleNode(DocumentCodeXpath, namespaceManager);
            if (node != null)
            {
                var code = node.Value;
                if (_codeToTemplate.ContainsKey(code))
                {
                    var templateId = _codeToTemplate[code];

                    var versionNode =
                        cdaDocument.SelectSingleNode("/cda:ClinicalDocument/cda:templateId[@root='" + templateId + "']/@extension", namespaceManager);
                    if (versionNode != null)
                    {
                        version = string.IsNullOrWhiteSpace(versionNode.Value)
                            ? decimal.Zero
                            : Convert.ToDecimal(versionNode.Value, CultureInfo.InvariantCulture);
                    }
                }
            }

            return version;
        }

        /// <summary>
        /// Zero on either bound means that bound is unset, and both limits are inclusive. A
        /// document at 1.3 skips an item limited to 1.0 through 1.2. It keeps an item with minimum
        /// 1.0 and no maximum.
        /// </summary>
        private bool SkipForThisDocumentVersion(ValidationItem validationItem, decimal documentVersion)
        {
            if (documentVersion == decimal.Zero)
            {
                // this means we could not find a match
                return false;
            }

            // At the very least this should eliminate a large of numbers of element that don't apply for this document version
            if (validationItem.HasMinVersion() && documentVersion < validationItem.MinVersion)
            {
                return true;
            }
            if (validationItem.HasMaxVersion() && documentVersion > validationItem.MaxVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order. A nullFlavor ends validation before any code system test.
        /// An element with no allowed code system or translation is reported next. Only then is the
        /// store queried. The result carries the CodedText actually checked, which may be a
        /// translation rather than the element itself.
        /// </summary>
        private ValidationResult ValidateCode(XmlElement codeElement, ValidationItem validationItem)
        {
            var xPath = XmlUtils.BuildXPath(codeElement, XPathBuilderNamespaces);

            var codedText = CheckerUtils.CreateCodedText(codeElement, _useCodeSystemVersion);

            // skip if the nullflavor is present
            if (codedText.NullFlavor != null)
                return new ValidationResult(validationItem, codedText, xPath, "Null Flavor Defined", ValidationStatus.NullFlavorDefined);

            var codeSystemToCheck = FindMatchingCodeSystem(codedText, validationItem);
            if (codeSystemToCheck == null)
            {
                return new ValidationResult(validationItem, codedText, xPath, "No matching code system found", ValidationStatus.NoMatchingCodeSystem);
            }

            IList<string> refSets = null;
            if (codeSystemToCheck.CodeSystem != PbsCodeSystemOid)
            {
                refSets = validationItem.RefSets;
            }
            var result = CheckCode(codeSystemToCheck, refSets);

            if (result.Result == CheckResult.CodeNotFound)
            {
                return new ValidationResult(validationItem, codeSystemToCheck, xPath,
                    $"No matching code found for '{codeSystemToCheck.Code}' in code system '{codeSystemToCheck.CodeSystem}' with code system version '{codeSystemToCheck.CodeSystemVersion}'", ValidationStatus.CodeNotFound);
            }
            // The message embeds the expected names text built by
            // DbCodeCheckerHelper.GetActualDisplayName.
            if (result.Result == CheckResult.DisplayNameMismatch)
            {
                return new ValidationResult(validationItem, codeSystemToCheck, xPath,
                    "Code found but the display name did not match. Expected: " + result.ActualDisplayName, ValidationStatus.DisplayNameMismatch);
            }

            return new ValidationResult(validationItem, codeSystemToCheck, xPath, null, ValidationStatus.CodeFound);
        }

        private bool UserWasUnableToFindCodeInSystem(CodedText codedTextToCheck)
        {
            var nullFlavorIsOtherHere = "OTH".Equals(codedTextToCheck.NullFlavor);
            var codeSystemIsSpecified = !string.IsNullOrWhiteSpace(codedTextToCheck.CodeSystem);
            var originalTextIsPopulated = !string.IsNullOrWhiteSpace(codedTextToCheck.OriginalText);

            var passItem = nullFlavorIsOtherHere
                           && codeSystemIsSpecified
                           && originalTextIsPopulated;

            return passItem;
        }

        /// <summary>
        /// Null CodeSystems accepts the element as it is; an empty list accepts nothing. Otherwise
        /// the element's own system wins, then the first translation in document order whose system
        /// is allowed. With allowed systems {S2}, an element in S1 with a translation in S2 returns
        /// the translation, so its code is the one looked up.
        /// </summary>
        private static CodedText FindMatchingCodeSystem(CodedText codedText, ValidationItem validationItem)
        {
            if (validationItem.CodeSystems == null)
            {
                return codedText;
            }

            if (!string.IsNullOrEmpty(codedText.CodeSystem) && validationItem.CodeSystems.Contains(codedText.CodeSystem))
            {
                return codedText;
            }

            if (codedText.Translations != null)
            {
                return codedText.Translations.FirstOrDefault(translation => validationItem.CodeSystems.Contains(translation.CodeSystem));
            }

            return null;
        }

        /// <summary>
        /// Uses the document's type code as the group key. Validation always includes the code
        /// system version, overriding the configured default for this call and later ones.
        /// </summary>
        public IList<ValidationResult> ValidateTerminology(XmlDocument cdaDocument)
        {
            if (cdaDocument == null) throw new ArgumentException("'cdaDocument' cannot be null");

            var cdaDocumentType = GetCdaDocumentType(cdaDocument);
            var validationItems = GetValidationItems(cdaDocumentType);

            if (validationItems == null)
            {
                throw new Exception($"No matching validation group found for document type '{cdaDocumentType}'");
            }

            return ValidateTerminologyItems(cdaDocument, validationItems, true);
        }

        /// <summary>
        /// LoadXml throws an XmlException on malformed text before any validation runs.
        /// </summary>
        public IList<ValidationResult> ValidateTerminology(string cdaXml)
        {
            if (string.IsNullOrEmpty(cdaXml)) throw new ArgumentException("'cdaXml' cannot be null or empty");

            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(cdaXml);

            return ValidateTerminology(xmlDocument);
        }

        /// <summary>
        /// Matches any element in the CDA namespace that carries one of three fixed code systems.
        /// Translation elements are included, and each is checked on its own code rather than
        /// through its parent. No reference sets are applied, and the results have no
        /// ValidationItem. The version attribute is read, but whether it is used depends on the
        /// flag left by the constructor or the last ValidateTerminologyItems call.
        /// </summary>
        public IList<ValidationResult> ValidateAllTerminology(XmlDocument cdaDocument)
        {
            if (cdaDocument == null) throw new ArgumentException("'cdaDocument' cannot be null");

            var namespaceManager = CreateCdaNamespaceManager(cdaDocument);
            var matchingElements = cdaDocument.SelectNodes("//cda:*[@codeSystem = '2.16.840.1.113883.6.96' or @codeSystem = '1.2.36.1.2001.1004.100' or @codeSystem = '1.2.36.1.2001.1005.22']", namespaceManager);
            var results = new List<ValidationResult>();

            if (matchingElements != null && matchingElements.Count > 0)
            {
                foreach (XmlElement matchingElement in matchingElements)
                {
                    var codedText = CheckerUtils.CreateCodedText(matchingElement, true);
                    var result = CheckCode(codedText, null);

                    string errorMessage = null;
                    var validationStatus = ValidationStatus.CodeFound;
                    if (result.Result == CheckResult.CodeNotFound)
                    {
                        errorMessage = "Code not found";
                        validationStatus = ValidationStatus.CodeNotFound;
                    }
                    else if (result.Result == CheckResult.DisplayNameMismatch)
                    {
                        errorMessage = "Display name mismatch";
                        validationStatus = ValidationStatus.DisplayNameMismatch;
                    }

                    var validationResult = new ValidationResult(null, codedText, XmlUtils.BuildXPath(matchingElement, XPathBuilderNamespaces), errorMessage, validationStatus);
                    results.Add(validationResult);
                }
            }

            return results;
        }

        /// <summary>
        /// A null code or code system becomes an empty string, because CreateSql calls ToUpper on
        /// the code. A null display name skips the display check in ValidateTerminology.
        /// </summary>
        private CodeCheckResult CheckCode(CodedText codedText, IList<string> refSets)
        {
            var code = codedText.Code ?? string.Empty;
            var codeSystem = codedText.CodeSystem ?? string.Empty;
            string codeSystemVersion = null;
            if (_useCodeSystemVersion)
            {
                codeSystemVersion = codedText.CodeSystemVersion;
            }
            var displayName = codedText.DisplayName;

            return _codeChecker.CheckCodeExists(code, codeSystem, codeSystemVersion, displayName, refSets);
        }

        /// <summary>
        /// Returns null rather than throwing for an unknown key; each caller decides how to report
        /// it.
        /// </summary>
        private IList<ValidationItem> GetValidationItems(string documentType)
        {
            if (_validationGroups.ContainsKey(documentType))
            {
                return _validationGroups[documentType].ValidationItems;
            }

            return null;
        }

        /// <summary>
        /// Throws when the code attribute is missing or empty, so ValidateTerminology(XmlDocument)
        /// never looks up a group with an empty key.
        /// </summary>
        private static string GetCdaDocumentType(XmlDocument cdaDocument)
        {
            var nsmgr = CreateCdaNamespaceManager(cdaDocument);
            var attribute = cdaDocument.SelectSingleNode(DocumentCodeXpath, nsmgr) as XmlAttribute;
            if (attribute == null || string.IsNullOrEmpty(attribute.Value))
            {
                throw new Exception("Document type could not be determined");
            }
            return attribute.Value;
        }

        /// <summary>
        /// Shared by document type detection and version lookup, so both read the same code
        /// attribute.
        /// </summary>
        private const string DocumentCodeXpath = "/cda:ClinicalDocument/cda:code/@code";

        /// <summary>
        /// Configured item XPaths must use these cda and ext prefixes, because every query in this
        /// class runs through this manager.
        /// </summary>
        private static XmlNamespaceManager CreateCdaNamespaceManager(XmlDocument cdaDocument)
        {
            var nsmgr = new XmlNamespaceManager(cdaDocument.NameTable);
            nsmgr.AddNamespace("cda", CheckerConstants.CdaNamespace);
            nsmgr.AddNamespace("ext", CheckerConstants.CdaExtensionNamespace);
            return nsmgr;
        }
    }
}
