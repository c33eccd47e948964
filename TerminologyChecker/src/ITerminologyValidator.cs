namespace TerminologyChecker
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Validates terminology within a CDA document.
    /// </summary>
    public interface ITerminologyValidator
    {
        /// <summary>
        /// Validate the terminology in a given CDA document.
        /// </summary>
        /// <param name="cdaDocument">The CDA document, as an <see cref="XmlDocument" />.</param>
        /// <returns>Collection of <see cref="ValidationResult" /></returns>
        IList<ValidationResult> ValidateTerminology(XmlDocument cdaDocument);

        /// <summary>
        /// Validate the terminology in a given CDA document.
        /// </summary>
        /// <param name="cdaXml">The CDA document, as an XML string.</param>
        /// <returns>Collection of <see cref="ValidationResult" /></returns>
        IList<ValidationResult> ValidateTerminology(string cdaXml);

        /// <summary>
        /// Validates the terminology items.
        /// </summary>
        /// <param name="cdaDocument">The CDA document.</param>
        /// <param name="validationItems">The validation items.</param>
        IList<ValidationResult> ValidateTerminologyItems(XmlDocument cdaDocument, IList<ValidationItem> validationItems);

        /// <summary>
        /// Validates the terminology items.
        /// </summary>
        /// <param name="cdaDocument">The CDA document.</param>
        /// <param name="validationItems">The validation items.</param>
        /// <param name="isValidateVersion">Validate against the version.</param>
        IList<ValidationResult> ValidateTerminologyItems(XmlDocument cdaDocument, IList<ValidationItem> validationItems, bool isValidateVersion);

        /// <summary>
        /// Validate Terminology in a CDA document using specific configuration group
        /// </summary>
        /// <param name="cdaDocument">CDA Document</param>
        /// <param name="groupName">Configuration group name</param>
        /// <returns>Collection of <see cref="ValidationResult" /></returns>
        IList<ValidationResult> ValidateTerminology(XmlDocument cdaDocument, string groupName);

        /// <summary>
        /// Validate Terminology in a CDA document using passing all Terminology elements
        /// </summary>
        /// <param name="cdaDocument">CDA Document</param>
        /// <returns>Collection of <see cref="ValidationResult" /></returns>
        IList<ValidationResult> ValidateAllTerminology(XmlDocument cdaDocument);
    }
}
