/*
 * Finds value elements holding at least one reference element at any depth and fails at the first
 * that holds more than one; otherwise it passes. With no such elements the status is left
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	class PKG_CDA_017 : InputXmlBaseTestCase
	{
		public PKG_CDA_017(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			if (!PreValidate()) return;
			List<XElement> listAttachments = (from va in _validatee.CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "value")
											  where va.Descendants(PackageCheckerConstants.HL7NS + "reference").Any()
											  select va).ToList();
			if (listAttachments.Count > 0)
			{
				//count the references for each value element
				foreach (var currentRef in listAttachments)
				{
					// Nested references count as well, so a value with one direct and one deeper
					// reference gives 2 and fails.
					int counter = currentRef.Descendants(PackageCheckerConstants.HL7NS + "reference").Count();
					if (counter == 1)
					{
						continue;
					}
					else if (counter > 1)
					{
						Output = "Fail: 'value' element has more than 1 'reference' element'. " + Environment.NewLine;
						TestCaseStatus = PackageTestCaseStatus.Fail;
						// The return stops the scan, so only one failure line is written.
						return;

					}
				}
				//can only have a single reference element according to HL7 specifications
				TestCaseStatus = PackageTestCaseStatus.Pass;
			}
		}
	}
}
