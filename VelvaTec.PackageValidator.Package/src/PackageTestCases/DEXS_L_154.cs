/*
 * Cross-checks package files against attachment references in both directions: every local
 * reference needs a file, and every file needs a reference. File names are made relative to the
 * base directory, and the decoded reference values are compared with them ordinally, so case and
 * spelling must match exactly. Each failure is appended to Output as its own line.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	class DEXS_L_154 : BaseTestCase
	{

		public DEXS_L_154(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{

			// If any previous test fails(files with Windows forbidden characters in names), then this TC return a non-sense false Fail.
            var failDependencies = _dependencies.Where(dep => dep.TestCaseStatus == PackageTestCaseStatus.Fail);
            // An early return leaves TestCaseStatus as it was, so this case neither passes nor
            // fails when a dependency failed.
            if (failDependencies.Any())
            {
                // This test should not execute if any dependencies have failed saved up more wasted computing.
                return;
            }

            TestCaseStatus = PackageTestCaseStatus.Pass;  // ok, get your hopes up

			// As all package paths start with './' the length of the location must be well defined before the Linq query.
			string packageLocation = ValidatorHelper.GetBaseDir(_validatee);

			// create a list of all referenced file names in this package
			// Convenient for lookup in the file list below. This saves looking into the same zip file multiple times
			var filePaths = new List<string>();
			foreach (var zfe in _validatee.Files)
			{
				// Exclude cda_sign.xml and cda_root.xml these are the only two files exempt from this rule
				if (zfe.FileName.ToUpper().EndsWith("/CDA_SIGN.XML") || zfe.FileName.ToUpper().EndsWith("/CDA_ROOT.XML"))
				{
					continue;
				}
				else
				{
					string relativePath = zfe.FileName;
					// Only the prefix is stripped; with a base of "X/", the entry "X/scan.pdf"
					// becomes "scan.pdf". An entry outside the base keeps its whole name.
					if (zfe.FileName.StartsWith(packageLocation))
					{
						relativePath = zfe.FileName.Substring(packageLocation.Length);
					}
					filePaths.Add(relativePath);
				}
			}

			// get a unique list of values that are referenced attachments in the package
			var refFileNames = new List<string>();
			foreach (var refAttach in _validatee.Attachments)
			{
				var vattr = refAttach.Attributes("value").FirstOrDefault();
				if (vattr == null)
					continue;

				// Decoding lets "my%20scan.pdf" match the zip entry "my scan.pdf", while a plus sign
				// stays as it is.
				string reference = Uri.UnescapeDataString(vattr.Value);
				refFileNames.Add(reference);

			}

			// For each reference in the attachment value list, check if there is a file present with that
			// name. Fail if no match is found
			foreach (string referenceFileName in refFileNames)
            {
				if (referenceFileName.ToLower().StartsWith("http://") || referenceFileName.ToLower().StartsWith("https://"))
                {
					continue;
                }

				if (filePaths.All((y)=>string.CompareOrdinal(referenceFileName, y) != 0))
				{
					Output += "Fail: Attachment for " + referenceFileName + " not found." + '\n';
					TestCaseStatus = PackageTestCaseStatus.Fail;
				}
			}

			// For each file in the filePaths list, make sure there is a corresponding attachment value,
			// otherwise Fail that file does not have a reference
			foreach (var fileName in filePaths)
			{
				// This reverse pass reports files, other than the two exempt documents, that no
				// decoded reference names.
				if(refFileNames.All((y) => string.CompareOrdinal(fileName, y) != 0))
                {
					Output +=  "Fail: File Reference for " + fileName + " not found." + '\n';
					TestCaseStatus = PackageTestCaseStatus.Fail;
				}
			}
		}
	}
}
