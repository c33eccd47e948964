/*
 * Fails the package when any file name contains index.htm, readme.txt or metadata.xml, matched
 * without regard to case; otherwise the status is Pass. The whole check is skipped when a
 * dependency failed.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	class DEXS_L_155 : BaseTestCase
	{

		public DEXS_L_155(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			// If any previous test fails then this TC return a non-sense false Fail.
			var failDependencies = _dependencies.Where(dep => dep.TestCaseStatus == PackageTestCaseStatus.Fail);
			if (failDependencies.Any())
			{
				// This test should not execute if any dependencies have failed saved up more wasted computing.
				return;
			}

			TestCaseStatus = PackageTestCaseStatus.Pass;  // ok, get your hopes up

			foreach (var zfe in _validatee.Files)
			{
				// The pattern is not anchored and its leading slash is optional, so a match
				// anywhere in the path counts, as in "docs/old_readme.txt".
				if (Regex.IsMatch(zfe.FileName, @"/?(INDEX.HTM|README.TXT|METADATA.XML)", RegexOptions.IgnoreCase))
                {
					Output += "Fail: Package can't contain Index.htm, readme.txt or metadata.xml - Found '" +zfe.FileName + Environment.NewLine;
					TestCaseStatus = PackageTestCaseStatus.Fail;
				}
			}			
		}
	}
}
