/*
 * Requires CDA_SIGN.XML and each name in OtherSignFiles to appear in the package file names. The
 * first missing name fails the case and is named in Output; otherwise the case passes.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_006 : InputXmlBaseTestCase
    {
        public PKG_CDA_006(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
		{
			if (!PreValidate()) return;

			// Create a copy of OtherSignFiles because we change it (but we don't want to change the object's OtherSignFiles)
			IList<string> otherSignFiles = new List<string>(_validatee.OtherSignFiles);
			// Added last, so the other sign files are checked and reported first.
			otherSignFiles.Add("CDA_SIGN.XML");

			foreach (string signFile in otherSignFiles)
            {
				if (!_validatee.FileNames.Contains(signFile))
				{
					TestCaseStatus = PackageTestCaseStatus.Fail;
					Output = "Fail: Signature file '" + signFile + "' not found. " + Environment.NewLine;
					return;
				}
			}

			TestCaseStatus = PackageTestCaseStatus.Pass;
		}
	}
}
