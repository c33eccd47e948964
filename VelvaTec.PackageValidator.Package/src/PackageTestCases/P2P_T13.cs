/*
 * Fails the package when any file name ends in "/METADATA.XML", compared case-insensitively, and
 * passes otherwise; it does nothing when a dependency failed.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	class P2P_T13 : BaseTestCase
	{
		public P2P_T13(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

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
				// The slash in the suffix means a metadata.xml at the archive root, with no
				// directory part, is not matched, nor is "dir/xmetadata.xml".
				if (zfe.FileName.ToUpper().EndsWith("/METADATA.XML"))
				{
					Output = "Fail: Illegal Repository meta data attachment '" + zfe.FileName + "'" + Environment.NewLine;
					TestCaseStatus = PackageTestCaseStatus.Fail;
				}
			}
		}
	}
}
