/*
 * One test case of the package catalogue: its name, description and target come from its
 * catalogue entry, and Validate sets TestCaseStatus and Output. Dependencies are other test cases
 * whose results this one reads; the manager sets them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package
{
    public abstract class BaseTestCase
    {
        protected readonly Validatee _validatee;
        protected List<BaseTestCase> _dependencies = new List<BaseTestCase>();
        protected X509Certificate2 _x509Certificate;

        /// <summary>
        /// Without a catalogue entry the case has no name, and the manager drops it.
        /// </summary>
        protected BaseTestCase(ValidationItem tcr, Validatee validatee)
        {
            _validatee = validatee;
            if (tcr == null) return;
            Name = tcr.ItemName;
            Description = tcr.ItemDescription;
            Target = tcr.TestCaseTarget ?? "";
        }

        public string Name { get; }
        public string Description { get; }
        public string Target { get; } = "";
        public PackageTestCaseStatus TestCaseStatus { get; set; }
        public string Output { get; set; }
        public string ErrorMessage { get; set; }
        public string Info { get; set; }

        public List<BaseTestCase> Dependencies
        {
            get { return _dependencies; }
            set { _dependencies = value; }
        }

        public virtual void Validate()
        {
        }

        /// <summary>
        /// Fails the case when any dependency failed, and lists their names after failMessage.
        /// </summary>
        protected void ValidateDependencies(string failMessage = "Fail: dependent test cases failed: ")
        {
            var failed = _dependencies.Where(dep => dep.TestCaseStatus == PackageTestCaseStatus.Fail).Select(dep => dep.Name).ToList();
            if (!failed.Any()) return;
            TestCaseStatus = PackageTestCaseStatus.Fail;
            Output = failMessage + string.Join(", ", failed);
        }

        /// <summary>
        /// Passes, then fails with one Output line for each zip file that isBad picks.
        /// </summary>
        protected void FailEachFile(Func<ZipEntry, bool> isBad, string failMessage)
        {
            TestCaseStatus = PackageTestCaseStatus.Pass;
            foreach (var zfe in _validatee.Files.Where(isBad))
            {
                Output += "Fail: " + failMessage + zfe.FileName + '\n';
                TestCaseStatus = PackageTestCaseStatus.Fail;
            }
        }

        /// <summary>
        /// Fails the case when the extension of the reference's value does not belong to the
        /// mediaType of its parent element.
        /// </summary>
        protected void CheckMimeType(XElement reference)
        {
            var mediaType = (string)reference.Parent?.Attribute("mediaType") ?? "";
            var value = (string)reference.Attribute("value") ?? "";
            List<string> extensions;
            try
            {
                extensions = ValidatorHelper.MediaTypeToFileExtension(mediaType.ToLower(), Target == "MHR");
            }
            catch (ValidatorHelperMediaTypeException)
            {
                extensions = new List<string>();
            }
            var extension = Path.GetExtension(value).TrimStart('.');
            if (extensions.Exists(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase))) return;
            TestCaseStatus = PackageTestCaseStatus.Fail;
            Output += "Fail: file '" + value + "' does not match mediaType '" + mediaType + "'" + Environment.NewLine;
        }

        /// <summary>
        /// Fails the case when the file's extension belongs to no permitted media type.
        /// </summary>
        protected void CheckFileExtensionMimeType(string fileName)
        {
            var extension = Path.GetExtension(fileName).TrimStart('.').ToLower();
            if (ValidatorHelper.PcehrRestrictedFileExtensions.Contains(extension)) return;
            TestCaseStatus = PackageTestCaseStatus.Fail;
            Output += "Fail: file '" + fileName + "' has no permitted media type" + Environment.NewLine;
        }

        /// <summary>
        /// Reads the signing certificate from the signature document into _x509Certificate.
        /// </summary>
        protected bool CreateCertificate()
        {
            if (_validatee.SigElement == null) return false;
            try
            {
                _x509Certificate = new X509Certificate2(Convert.FromBase64String(_validatee.SigElement.InnerText));
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                return false;
            }
        }
    }
}
