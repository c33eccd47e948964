/*
 * Holds one package under validation: the CDA document, the signature document, the zip entries
 * and the result file paths, all taken from the validator context. The attachment views are
 * computed lazily on first read and then cached, each building on CDAInputXml.
 * ReferencedAttachmentsValues comes from Attachments, and PackagedAttachments compares that list
 * against the zip file names. The cached views are never recomputed, so they reflect the document
 * as it was at first access. External and local attachments are told apart by the reference's
 * value text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Ionic.Zip;
using Nehta.VendorLibrary.CDAPackage;
using Nehta.VendorLibrary.Common;

namespace VelvaTec.PackageValidator.Package
{
    public class Validatee
    {
        private XElement _cdaXElement;
        private List<XElement> _referencedAttachments;        
        private IList<string> _packagedAttachments;
        private IList<string> _referencedAttachmentValues;
        private IList<string> _atomicAttachmentValues;
        private IList<XElement> _externalAtomicElements;
        /// <summary>
        /// Overwritten by the constructor from the context, so the -1 is only the value before
        /// construction finishes.
        /// </summary>
        private int _errorCount = -1;

        public string SchemaPath;
        public string FileName { get; set; }
        public string ProductName { get; set; }
        public string CDAFileToValidate { get; set; }
        public string InputZipFileName { get; set; }
        public string Sigval { get; set; }
        public string SignFile { get; set; }
        public string WorkingDirectory { get; set; }
        public List<ZipEntry> Directories { get; set; }
        public List<ZipEntry> Files { get; set; }
        public List<string> FileNames { get; set; }
        public CDAPackage CDAPackage { get; set; }
        public string ResultFileName { get; set; }
        public string FormattedResultsFileName { get; set; }
        public XmlDocument XmlSignDoc { get; set; }
        public XmlElement SigElement { get; set; }
        public string BaseDir { get; set; }
        public XmlDocument CDAInputXmlDocument { get; set; }
        public IList<string> OtherSignFiles { get; set; }

        /// <summary>
        /// Length of the zip folder that holds CDA_ROOT.XML, without its trailing slash.
        /// </summary>
        public int PackageBasePathLength => ValidatorHelper.GetBaseDir(this).TrimEnd('/').Length;
                
        public Validatee(PackageValidatorContext packageValidatorContext)
        {
            SchemaPath = packageValidatorContext.SchemaPath;
            Directories = new List<ZipEntry>();
            Files = new List<ZipEntry>();
            FileNames = new List<string>();
            ProductName = packageValidatorContext.MessageType;
            CDAFileToValidate = packageValidatorContext.LocalFileToValidate;
            Sigval = packageValidatorContext.Sigval;
            InputZipFileName = packageValidatorContext.InputZipFileName;
            SignFile = packageValidatorContext.SignatureFileToValidate;
            CDAPackage = packageValidatorContext.CdaPackage;
            CDAInputXmlDocument = packageValidatorContext.CdaXmlDocument;
            XmlSignDoc = packageValidatorContext.SignatureXmlDocument;
            // Must run after XmlSignDoc is assigned above, because it reads that document.
            LoadSigElement();
            // Needs InputZipFileName and the three lists set first; it fills Directories, Files
            // and FileNames.
            LoadZipFiles(); 
            OtherSignFiles = SignFileUtils.GetOtherSignFilesList(packageValidatorContext.WorkingDirectory,
                packageValidatorContext.InputZipFileName);
            FileName = new FileInfo(CDAFileToValidate).Name;
            WorkingDirectory = packageValidatorContext.WorkingDirectory;
            // Joined with a backslash. For example, WorkingDirectory "C:\work" and FileName
            // "doc.xml" give "C:\work\doc.xml_Error_output.xml".
            ResultFileName = WorkingDirectory + "\\" + FileName + "_Error_output.xml";
            FormattedResultsFileName = WorkingDirectory + "\\" + FileName + "_CDA.xml";
            _errorCount = packageValidatorContext.CdaErrorCount;
        }

        private void LoadZipFiles()
        {
            // An empty zip name means no archive to read, and the entry lists stay empty.
            if (InputZipFileName == "") return; 

            using (ZipFile zip = ZipFile.Read(InputZipFileName))
            {
                foreach (ZipEntry e in zip.Entries)
                {
                    if (e.IsDirectory)
                    {
                        Directories.Add(e);
                    }
                    else
                    {
                        Files.Add(e);
                        // Only the last path segment is kept, so "attachments/img.png" is stored
                        // as "img.png". Files and FileNames are appended together and so stay
                        // index-aligned.
                        FileNames.Add(Path.GetFileName(e.FileName));                        
                    }
                }
            }
        }

        public XElement CDAInputXml
        {
            get
            {
                // Parsed once and cached. When no CDA document is set, null is returned and
                // nothing is cached, so a later read tries again.
                if (_cdaXElement != null) return _cdaXElement;
                if (CDAInputXmlDocument == null) return null;
                _cdaXElement = XElement.Load(CDAInputXmlDocument.CreateNavigator().ReadSubtree());
                return _cdaXElement;
            }
         }

        /// <summary>
        /// Takes the first XML-DSig X509Certificate element in the signature document; the method
        /// is public, so it can be re-run after XmlSignDoc is replaced.
        /// </summary>
        public void LoadSigElement()
        {
            if (XmlSignDoc == null) return;
            XmlNodeList nodes = XmlSignDoc.GetElementsByTagName("X509Certificate", "http://www.w3.org/2000/09/xmldsig#");
            SigElement = nodes[0] as XmlElement;
        }

        public IList<XElement> Attachments
        {
            get
            {                
                if (_referencedAttachments != null) return _referencedAttachments;
                // When there is no CDA, an empty list is returned without caching it.
                if (CDAInputXml == null) return new List<XElement>();

                // Keeps only reference elements whose direct parent is an HL7 value or text
                // element.
                _referencedAttachments = CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
                    .Where(cd => cd.Parent != null && (cd.Parent.Name == PackageCheckerConstants.HL7NS + "value" || cd.Parent.Name == PackageCheckerConstants.HL7NS + "text")).ToList();
                    return _referencedAttachments;
            }
        }
        
        public IList<string> ReferencedAttachmentsValues
        {
            get
            {
                if (_referencedAttachmentValues != null) return _referencedAttachmentValues;
                if (Attachments.Count == 0)
                {
                    _referencedAttachmentValues = new List<string>();
                    return _referencedAttachmentValues;
                }
                
                // Takes each reference's value attribute, where it has one, and removes duplicates.
                // For example, two references to "a.pdf" and one to "b.png" give "a.pdf" and "b.png".
                _referencedAttachmentValues = Attachments.Attributes("value").Select(value => value.Value).Distinct().ToList();                    
                return _referencedAttachmentValues;
            }
        }

        public IList<string> AtomicAttachmentsValues
        {
            get
            {
                if (_atomicAttachmentValues != null) return _atomicAttachmentValues;
                // When there is no CDA, an empty list is returned without caching it.
                if (CDAInputXml == null) return new List<string>();

                _atomicAttachmentValues = CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
                        .Where(cd => IsEDElement(cd.Parent) && !MediaTypeCdaPackage(cd.Parent) && cd.Attribute("value") != null && !cd.Attribute("value").Value.Contains(":") && !cd.Attribute("value").Value.StartsWith("#")).Select(cd => cd.Attribute("value").Value).ToList();

                return _atomicAttachmentValues;
            }
        }

        public IList<XElement> ExternalAtomicElements
        {
            get
            {
                if (_externalAtomicElements != null) return _externalAtomicElements;
                if (CDAInputXml == null) return new List<XElement>();

                // Uses the opposite value test to AtomicAttachmentsValues: values with a colon or
                // a leading "#" count as external.
                _externalAtomicElements = CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference").Where(cd => IsAtomicAndExternal(cd)).ToList();
                return _externalAtomicElements;
            }
        }

        public IList<string> PackagedAttachments
        {
            get
            {
                if (_packagedAttachments != null) return _packagedAttachments;
                // With no references, the result is empty without looking at the zip at all.
                if (ReferencedAttachmentsValues.Count == 0)
                {
                    _packagedAttachments = new List<string>();
                    return _packagedAttachments;
                }
                if (Files.Count == 0)
                {
                    _packagedAttachments = new List<string>();
                    return _packagedAttachments;
                }
                                    
               // Compares file names exactly and case-sensitively against the reference values. A
               // reference "docs/a.pdf" never matches, because FileNames holds only "a.pdf". Files
               // with the same name in different folders each appear.
               _packagedAttachments = FileNames.Where(x => ReferencedAttachmentsValues.Contains(Path.GetFileName(x))).ToList();

                return _packagedAttachments;
            }
        }

        public int ErrorCount
        {
            get { return _errorCount; }
            set { _errorCount = value; }
        }

        public bool DocumentAllowsExternalReferences()
        {
            // True only for these two exact product names.
            return ProductName == "eHealth Diagnostic Imaging Report" || ProductName == "Diagnostic Imaging Report";
        }

        private static bool IsAtomicAndExternal(XElement cd)
        {
            return (IsEDElement(cd.Parent) && IsExternalReference(cd) && !MediaTypeCdaPackage(cd.Parent));
        }

        private static bool MediaTypeCdaPackage(XElement element)
        {
            XAttribute attribute = element.Attribute("mediaType");

            // Requires an exact, case-sensitive match of the mediaType attribute.
            return attribute != null && attribute.Value == "application/x.electronichealth.cda.package";
        }

        private static bool IsEDElement(XElement element)
        {
            if (element == null) return false;

            bool isValueElement = element.Name == PackageCheckerConstants.HL7NS + "value";
            bool isTextElement = element.Name == PackageCheckerConstants.HL7NS + "text";
            bool parentNameIsSection = element.Parent.Name == PackageCheckerConstants.HL7NS + "section";
            XAttribute xsiTypeAttribute = element.Attribute(PackageCheckerConstants.XSINS + "type");
            bool isEDAtt = xsiTypeAttribute != null &&  xsiTypeAttribute.Value == "ED";

            // A value element always qualifies, and so does any element typed xsi:type="ED". A
            // text element qualifies only outside a section, so observationMedia/value counts but
            // section/text does not.
            return (isValueElement || isEDAtt || (isTextElement && !parentNameIsSection));
        }

        private static bool IsExternalReference(XElement cd)
        {
            if (cd == null) return false;

            // A reference without a value attribute is never treated as external.
            if (cd.Attribute("value") == null) return false;

            return (cd.Attribute("value").Value.Contains(":") || cd.Attribute("value").Value.StartsWith("#"));
        }        
    }
}
