/*
 * Runs two checks on local references, meaning those not starting with http, https or '#'. First,
 * each value element holding one must have xsi:type ED when it declares a type. Then, unless that
 * failed, every zip entry other than CDA_ROOT.XML and CDA_SIGN.XML must be named by some
 * attachment value, and each unnamed entry gets its own failure line.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ionic.Zip;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class PKG_CDA_015 : InputXmlBaseTestCase
    {
        public PKG_CDA_015(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
			if (!PreValidate()) return;

			// find all reference elements that parent the element "value" and do not reference http external references
			List<XElement> listElementsContainingReferences = (from cd in _validatee.CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
															  where cd.Parent != null
																  && cd.Parent.Name == PackageCheckerConstants.HL7NS + "value"
																  && cd.Attribute("value") != null && !cd.Attribute("value").Value.StartsWith("http://")
																  && !cd.Attribute("value").Value.StartsWith("https://")
																  && !cd.Attribute("value").Value.StartsWith("#")
															  select cd.Parent).ToList();

			// Pass is only set here, so with no local references the status stays unchanged even
			// when the file check below finds nothing.
			if (listElementsContainingReferences.Count > 0)
			{
				TestCaseStatus = PackageTestCaseStatus.Pass;
				//check each reference element for the ED type                      
				foreach (var currentRef in listElementsContainingReferences)
				{
					// A value without xsi:type is accepted; only a declared type other than "ED"
					// fails.
					if (currentRef.Attribute(PackageCheckerConstants.XSINS + "type") != null)
					{
						if (currentRef.Attribute(PackageCheckerConstants.XSINS + "type").Value != "ED")
						{
							Output = Output + "Fail: reference " + currentRef.ToString() + " must be an ED type " + Environment.NewLine;
							TestCaseStatus = PackageTestCaseStatus.Fail;
						}
					}
				}
			}

			// only validate files if we have not failed earlier problems
			List<ZipEntry> unreferencedFiles = null;
			// This also runs when the status was never set, because only Fail stops it.
			if (TestCaseStatus != PackageTestCaseStatus.Fail)
			{
				// with all pre-conditions fulfilled, start the test comparing the referenced list with the list of files in the zip directory
				List<ZipEntry> zipFileEntries = _validatee.Files.Where( (fle) =>
					{
						string[] splits = fle.FileName.Split('/');
						// The comparison uses the upper-cased last path segment, so
						// "pkg/cda_root.xml" is excluded too.
						if (splits[splits.Count() - 1].ToUpper() == "CDA_ROOT.XML" || splits[splits.Count() - 1].ToUpper() == "CDA_SIGN.XML")
							return false; // don't check CDA_ROOT or CDA_SIGN documents
						else
							return true;  // any other files
					}
					).ToList();

				// Select is deferred, so the attachment list is read again for each entry in the
				// loop below.
				var referenceValueList = _validatee.Attachments.Select( rf => rf.Attributes("value").FirstOrDefault());

				// iterate through all zip files and look for a reference value pointing to each of them
				unreferencedFiles = new List<ZipEntry>();
				foreach (ZipEntry entry in zipFileEntries)
				{
					// The +1 skips the separator after the base path; if the length is 3 for
					// "pkg", then "pkg/my%20scan.pdf" becomes "my scan.pdf" before the exact
					// match.
					string reference = Uri.UnescapeDataString(entry.FileName.Substring(_validatee.PackageBasePathLength + 1));
					if (!referenceValueList.Any(vattr => vattr != null && vattr.Value == reference))
					{
						unreferencedFiles.Add(entry);
						Output += "Fail: No <reference> element found with value \"" + entry.FileName.Substring(_validatee.PackageBasePathLength+1) + "\".\n";
					}
				}

				if (unreferencedFiles.Count() > 0)
				{
					TestCaseStatus = PackageTestCaseStatus.Fail;
				}
			}
		}
	}
}
