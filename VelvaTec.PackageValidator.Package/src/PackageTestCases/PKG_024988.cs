/*
 * Checks reference elements under value elements for nested reference elements, but only when the
 * document allows external references. The case passes when none of them holds more than one and
 * fails at the first that does.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class PKG_024988 : InputXmlBaseTestCase
	{
		public PKG_024988(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			if (!PreValidate()) return;

			//find all reference elements whose parent is the element "value"
			//Reference values doesn't have prefix in integrity check 
			List<XElement> listReference = (from cd in _validatee.CDAInputXml.Descendants(PackageCheckerConstants.HL7NS + "reference")
											where cd.Parent != null
												&& cd.Parent.Name == PackageCheckerConstants.HL7NS + "value"
												&& cd.Attribute("value") != null && !cd.Attribute("value").Value.Contains(":")
											select cd).ToList();

			if (!_validatee.DocumentAllowsExternalReferences())
				return;

			if (listReference.Count == 0)
				return;

			//if value element has more then one reference is incorrect
			if (listReference.Count > 0)
			{
				//count the references for each value element			
				foreach (var currentRef in listReference)
				{
					// Counts the reference elements of the value element that holds the current one.
					int counter = currentRef.Parent.Elements(PackageCheckerConstants.HL7NS + "reference").Count();
					if (counter == 1)
					{
						continue;
					}
					else if (counter > 1)
					{
						Output = "Fail: 'value' element has more than 1 'reference' element'. " + Environment.NewLine;
						TestCaseStatus = PackageTestCaseStatus.Fail;
						return;

					}
				}
				//can only have a single reference element according to HL7 specifications				
				TestCaseStatus = PackageTestCaseStatus.Pass;
			}
		}
	}
}
