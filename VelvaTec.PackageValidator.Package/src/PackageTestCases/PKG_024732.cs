/*
 * Passes only when PreValidate succeeds, the document allows external references and it has at
 * least one external atomic element; each early return leaves the status unchanged.
 */
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	internal class PKG_024732 : InputXmlBaseTestCase
	{
		public PKG_024732(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			if (!PreValidate()) return;

			if (!_validatee.DocumentAllowsExternalReferences())
				return;

			// no external references, nothing to check
			if (_validatee.ExternalAtomicElements.Count == 0)
				return;

			// else success
			TestCaseStatus = PackageTestCaseStatus.Pass;
		}
	}
}
