/*
 * Requires every .zip entry in the validatee's files to be named by a reference element whose
 * parent has the nested package media type, matching on the name after the last '/'. Each
 * unmatched zip appends a Fail message. With no zip entries no status is set.
 */
using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    /// <summary>
    /// Exported  refer to TR_Package 
    /// </summary>
    internal class PKG_CDA_023 : InputXmlBaseTestCase
    {
        public PKG_CDA_023(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!PreValidate()) return;
            foreach (var file in _validatee.Files.Where(a => a.FileName.ToUpper().EndsWith(".ZIP")))
            {
                // This guard stops a Fail from an earlier zip being overwritten with Pass by a
                // later one.
                if (TestCaseStatus != PackageTestCaseStatus.Fail) TestCaseStatus = PackageTestCaseStatus.Pass;
                var attachmentNameMatchWithFile = false;

                // For example, "attach/inner.zip" gives "inner.zip"; a name without '/' is used
                // whole, since LastIndexOf returns -1.
                var packageFileName = file.FileName.Substring(file.FileName.LastIndexOf('/') + 1);

                if (_validatee.Attachments != null)
                {
                    foreach (var element in _validatee.Attachments)
                    {
                        var parentElement = element.Parent;
                        // An element with no parent skips the media-type filter, and its value is
                        // still compared.
                        if (parentElement != null)
                        {
                            var mediaTypeAttribute = parentElement.Attributes().FirstOrDefault(a1 => a1.Name == "mediaType");
                            if (mediaTypeAttribute == null || !mediaTypeAttribute.Value.Equals("application/x.electronichealth.cda.package"))
                            {
                                continue;
                            }
                        }

                        var attr = element.Attributes().FirstOrDefault(a1 => a1.Name == "value");
                        if (attr == null)
                        {
                            continue;
                        }

                        // Ordinal, so case must match exactly.
                        if (string.CompareOrdinal(attr.Value, packageFileName) == 0)
                            attachmentNameMatchWithFile = true;
    
                    }
                }

                if (attachmentNameMatchWithFile)
                {
                    continue;//Test case pass if media type is correct
                }
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output += "Fail: File " + file.FileName + " does not have the correct media type of application/x.electronichealth.cda.package" + System.Environment.NewLine;
            }
        }
    }



}
