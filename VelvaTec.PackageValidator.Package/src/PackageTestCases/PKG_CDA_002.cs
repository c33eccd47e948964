/*
 * Fails when more than one zip entry ends in "/CDA_ROOT.XML", in any case. It passes otherwise,
 * including when no such entry exists at all.
 */
using System.Linq;
using Ionic.Zip;
using System.Collections.Generic;


namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class PKG_CDA_002 : BaseTestCase
	{
		public PKG_CDA_002(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			List<ZipEntry> cdaRootList = _validatee.Files.Where((a) => a.FileName.ToUpper().EndsWith("/CDA_ROOT.XML")).ToList();			
			// Two roots in different folders also count as more than one.
			if (cdaRootList.Count > 1)
			{
				TestCaseStatus = PackageTestCaseStatus.Fail;
				Output = "Fail: " + "Only one " + "CDA_ROOT.XML" + " document permitted";
			}
			else
			{
				TestCaseStatus = PackageTestCaseStatus.Pass;
			}
		}
	}
}
