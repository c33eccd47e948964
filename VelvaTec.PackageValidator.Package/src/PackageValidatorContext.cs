/*
 * Carries the inputs and loaded documents for one validation run, with no behaviour of its own:
 * working directory, file names, message type, schema path, the CDA package, the parsed CDA and
 * signature XML, and a CDA error count.
 */
using System.Xml;
using Nehta.VendorLibrary.CDAPackage;

namespace VelvaTec.PackageValidator.Package
{
    public class PackageValidatorContext
    {
        public string WorkingDirectory { get; set; }
        public string MessageType { get; set; }
        public string LocalFileToValidate { get; set; }
        public string Sigval { get; set; }
        public string InputZipFileName { get; set; }
        public string SignatureFileToValidate { get; set; }
        public CDAPackage CdaPackage { get; set; }
        public string SchemaPath { get; set; }
        public int CdaErrorCount { get; set; }
        public XmlDocument SignatureXmlDocument { get; set; }
        public XmlDocument CdaXmlDocument { get; set; }
    }
}
