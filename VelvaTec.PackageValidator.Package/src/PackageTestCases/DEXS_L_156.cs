/*
 * Rejects nested CDA packages: any attachment whose value attribute ends in ".zip", in any case,
 * adds a failure line to Output and fails the case. The check is skipped when a dependency failed.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	class DEXS_L_156 : BaseTestCase
	{

		public DEXS_L_156(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			// If any previous test fails then this TC return a non-sense false Fail.
			var failDependencies = _dependencies.Where(dep => dep.TestCaseStatus == PackageTestCaseStatus.Fail);
			if (failDependencies.Any())
			{
				// This test should not execute if any dependencies have failed saved up more wasted computing.
				return;
			}

			// Attachments without a value attribute yield null here, and the Where drops them
			// before the suffix test.
			List<XAttribute> CDApackages = _validatee.Attachments
				.Select(refAttach => refAttach.Attributes("value").FirstOrDefault())
				.Where(vattr => vattr != null && vattr.Value.ToUpper().EndsWith(".ZIP"))
				.ToList();

			TestCaseStatus = PackageTestCaseStatus.Pass;  // ok, get your hopes up
			// With no zip references the case stays at Pass.
			if (CDApackages.Count == 0)
				return;

			foreach (var vattr in CDApackages)
			{
				Output += "Fail: Illegal CDA Package found as attachment '" + vattr.Value + "'" + Environment.NewLine;
				TestCaseStatus = PackageTestCaseStatus.Fail;
			}
		}
	}
}
