/*
 * Checks local attachment references against the zip entries, leaving out nested CDA package media
 * types and http, https or fragment values. Each reference must name a file directly in the base
 * directory; references in a subfolder or with no matching file are collected into Output and fail
 * the case.
 */
using VelvaTec.PackageValidator.Package;
using System.Linq;
using System.Xml.Linq;
using System.Web;
using Ionic.Zip;
using System.Collections.Generic;
using System;


namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class PKG_CDA_004 : InputXmlBaseTestCase
	{
		public PKG_CDA_004(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			if (!PreValidate()) return;

			List<XElement> listReference = (from cd in _validatee.CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
											where cd.Parent != null
												&& cd.Parent.Name == PackageCheckerConstants.HL7NS + "value"
												&& cd.Parent.Attribute("mediaType").Value != "application/x.electronichealth.cda.package"
												&& cd.Attribute("value") != null && !cd.Attribute("value").Value.StartsWith("http://")
												&& !cd.Attribute("value").Value.StartsWith("https://")
												&& !cd.Attribute("value").Value.StartsWith("#")
											select cd).ToList();

			// With no matching references the case returns with its status unchanged.
			if (listReference.Count == 0)
				return;

			string basedir = ValidatorHelper.GetBaseDir(_validatee);

			IEnumerable<string> fileNames = from element in listReference
											select element.Attribute("value").Value.Replace('\\', '/');


			// Each entry name is cut by the base length, so with a base of "pkg/" the entry
			// "pkg/scan.pdf" becomes "scan.pdf".
			var entries = (from zfe in _validatee.Files
						   select zfe.FileName.Substring(basedir.Length)).ToList();

			bool success = true;
			string tmpOutput = "";

			foreach (var referenceName in fileNames)
			{
				// Test that the reference doesn't point to a child directory.
				if ((referenceName.IndexOf("/") > 0) || (referenceName.IndexOf("\\") > 0))
				{
					// Backslashes were already turned into slashes, so "img\scan.pdf" and
					// "img/scan.pdf" both fail here; a slash at index 0 is not caught.
					tmpOutput += "Fail: Attachment " + referenceName + " is referenced in a subfolder and subfolders are not supported " + Environment.NewLine;
					TestCaseStatus = PackageTestCaseStatus.Fail;
					success = false;
					continue;
				}

				// The lookup is exact and case-sensitive.
				if (!entries.Contains(referenceName))
				{
					tmpOutput += "Fail: Attachment " + referenceName + " not found. " + Environment.NewLine;
					TestCaseStatus = PackageTestCaseStatus.Fail;
					success = false;
					continue;
				}
			}
			Output = tmpOutput;
			if (success)
			{
				TestCaseStatus = PackageTestCaseStatus.Pass;
			}
		}
	}
}
