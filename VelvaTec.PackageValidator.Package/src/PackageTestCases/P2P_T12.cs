/*
 * Calls only ValidateDependencies, without setting Pass first, so the status comes from that call
 * alone.
 */
using System.Web;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
	class P2P_T12 : BaseTestCase
	{
		public P2P_T12(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

		public override void Validate()
		{
			ValidateDependencies();
        }
    }
}
