/*
 * Checks that the signature part of a package conforms to its schemas. The CDA schema under the
 * configured schema folder must exist. If that schema imports the eSignature namespace with the
 * expected schemaLocation, the eSignature schema file must exist too. The signedPayloadData id
 * must then be a valid NCName and at least one Signature must be present. The first Signature is
 * read through a schema-validating reader whose ValidationHandler gathers each error and marks the
 * case failed, and those errors become the Output.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.IO;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;
using VelvaTec.PackageValidator.Framework.SchemaValidation;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_000 : SignatureBaseTestCase
    {
        /// <summary>
        /// An import needs exactly this namespace together with the SignatureSchema file name
        /// before the eSignature schema file is required.
        /// </summary>
        private const string SignatureSchemaNamespace = "http://ns.electronichealth.net.au/cdaPackage/xsd/eSignature/2012";
        private const string SignatureSchema = "cdaPackage-eSignature-2012.xsd";
        private const string SignedPayLoadSchema = "xsp-SignedPayload-2010.xsd";
        private const string XmlDsigCoreSchema = "xmldsig-core-schema.xsd";
        private readonly string _cdaSchema;
        private readonly string _signatureSchemaLocation;
        private readonly string _signedPayloadSchemaLocation;
        private readonly string _xmlDsigCoreSchemaLocation;
        private readonly string _schemaPath = string.Empty;
        /// <summary>
        /// Collects Severity and Message lines from ValidationHandler; it starts null, and
        /// appending to null yields just the appended text.
        /// </summary>
        private string validationErrors;

        public XSP_SDP_000(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
            // SchemaPath is placed directly before "cdar2", so it needs its trailing separator:
            // "C:\schemas\" gives "C:\schemas\cdar2\CDA.xsd".
            _schemaPath = validatee.SchemaPath;
            _cdaSchema = string.Format("{0}cdar2\\CDA.xsd", _schemaPath);
            _signatureSchemaLocation = string.Format("{0}cdar2\\{1}", _schemaPath, SignatureSchema);
            _xmlDsigCoreSchemaLocation = string.Format("{0}cdar2\\{1}", _schemaPath, XmlDsigCoreSchema);
            _signedPayloadSchemaLocation = string.Format("{0}cdar2\\{1}", _schemaPath, SignedPayLoadSchema);
        }

        public override void Validate()
        {
            // Every later step reads XmlSignDoc, so nothing runs unless PreValidate returns true.
            if (!PreValidate()) return; 

            if (!File.Exists(_cdaSchema))
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Missing CDA schema file for validating document signature"; 
                return;
            }

            // Load and process imports to verify that the disitalSignature namespace is imported using cdaPackage-eSiganture-2012.xsd schema file
            var xCda = XElement.Load(_cdaSchema);
            // Only direct children of the schema root are scanned, and an import counts only when
            // both its namespace and its schemaLocation match exactly.
            var xCdaElements = xCda.Elements();
            var importedNamespacesInCdaSchemaFile = xCdaElements.Where(xmlImport => xmlImport.Name.LocalName == "import")
               .Select(xmlImport => new { xmlImport, ns = xmlImport.Attribute("namespace") })
               .Select(a => new { a, loc = a.xmlImport.Attribute("schemaLocation") })
               .Where(a => a.a.ns.Value == SignatureSchemaNamespace
                   && a.loc.Value == SignatureSchema)
               .Select(a => a.a.ns).ToList();

            // When no matching import exists, the eSignature schema file is not required and the
            // status is left as it was.
            if (importedNamespacesInCdaSchemaFile.Any())
            {
                TestCaseStatus = PackageTestCaseStatus.Pass;

                if (!File.Exists(_signatureSchemaLocation))
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = "Missing Signature schema file for validating document signature";
                    return;
                }

               
            }

            // A Reference URI points at this id, so it must be a valid NCName; VerifyNCName throws
            // XmlException for a value such as "1abc" that starts with a digit.
            var idNode = XmlSignDoc.SelectSingleNode(string.Format("/{0}:signedPayload/{0}:signedPayloadData/@id", SplPfx), NamespaceManager);

            if (idNode != null)
            {
                try
                {
                    XmlConvert.VerifyNCName(idNode.InnerText);
                }
                catch (XmlException)
                {
                    Output = "id attribute does not meet NCName format";
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    return;
                }
            }
            else
            {
                Output = "Can't find the id reference element";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            var signatureNodeList = XmlSignDoc.SelectNodes(string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature",
                SplPfx, DsigPfx), NamespaceManager);

            if (signatureNodeList == null || signatureNodeList.Count == 0)
            {
                Output = "Can't find the Signature element";
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }

            // Because a handler is attached, each schema violation raises ValidationHandler
            // instead of throwing, and only the signed payload and XML-DSig schemas are loaded.
            var xmlReaderSettings = new XmlReaderSettings() { ValidationType = ValidationType.Schema };
            xmlReaderSettings.Schemas.Add(PackageCheckerConstants.SplNs, _signedPayloadSchemaLocation);
            xmlReaderSettings.Schemas.Add(PackageCheckerConstants.DSigNs, _xmlDsigCoreSchemaLocation);
            xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(ValidationHandler);
            // Only the first Signature found is validated.
            var xmlRdr = new XmlNodeReader(signatureNodeList[0]);
            var rdr = XmlReader.Create(xmlRdr, xmlReaderSettings);

            // Reading to the end is what drives validation, so the loop body has nothing to do.
            while (rdr.Read())
            { }


            // A Fail status set by ValidationHandler during the read turns the collected messages
            // into the Output.
            if (TestCaseStatus == PackageTestCaseStatus.Fail)
            {
                Output = "Fail.";
                Output += "Validation error\n";
                Output += validationErrors;  
            }
            
        }


        public void ValidationHandler(object sender, ValidationEventArgs args)
        {
            // Messages build up across events so one run reports every schema error, not just the
            // first; any severity, warnings included, fails the case.
            validationErrors += string.Format("Severity:{0}\n", args.Severity); 
            validationErrors += string.Format("Message:{0}\n", args.Message); 

            TestCaseStatus = PackageTestCaseStatus.Fail;
        }

    }
}
