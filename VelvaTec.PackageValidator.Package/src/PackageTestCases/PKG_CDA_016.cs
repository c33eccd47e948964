/*
 * Requires every attachment's parent value element either to omit integrityCheckAlgorithm or to
 * set it to exactly "SHA-1". The case returns with its status unchanged when PreValidate fails or
 * there are no attachments.
 */
using VelvaTec.PackageValidator.Package;
using System;
using System.Linq;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class PKG_CDA_016 : InputXmlBaseTestCase
    {
        public PKG_CDA_016(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
			if (!PreValidate()) return;

			// If we don't have any references, then we can exit this test
			if (_validatee.Attachments.Count == 0)
				return;


            TestCaseStatus = PackageTestCaseStatus.Pass;

  			foreach (var refAttach in _validatee.Attachments)
			{
				var refValue = refAttach.Parent;
				if (refValue != null)
				{
					var integrityAlgoAttribute = refValue.Attributes("integrityCheckAlgorithm").FirstOrDefault();
					// Equals is case-sensitive, so "sha-1" or "SHA-256" fails; an attachment with
					// no parent fails too.
					if (integrityAlgoAttribute == null || integrityAlgoAttribute.Value.Equals("SHA-1"))
					{
						continue;
					}
				}

				Output = "Fail: Attribute 'integrityCheckAlgorithm' not equal 'SHA-1'. " + Environment.NewLine;
				TestCaseStatus = PackageTestCaseStatus.Fail;
			}
		}
	}
}
