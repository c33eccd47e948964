/*
 * Passes only when external references are allowed, at least one external atomic element exists
 * and none of their parents carries an integrityCheck attribute; unlike its neighbours it does not
 * call PreValidate.
 */
using VelvaTec.PackageValidator.Package;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class PKG_024989 : InputXmlBaseTestCase
	{
		public PKG_024989(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			if (!_validatee.DocumentAllowsExternalReferences())
				return;

			var externalAtomicElements = _validatee.ExternalAtomicElements;

			if (externalAtomicElements.Count == 0)
				return;

			// A single parent with the attribute is enough to return without setting Pass.
			IEnumerable<XElement> atomicElements = externalAtomicElements.Where((cd) => cd.Parent.Attributes("integrityCheck").Any());
			if (atomicElements.Any())
				return;

			// else success
			TestCaseStatus = PackageTestCaseStatus.Pass;
		}
	}
}
