/*
 * Restricts the certificate product check to a product name of exactly "Specialist Letter" or
 * "Letter", compared case-sensitively; a null name returns false.
 */
using VelvaTec.PackageValidator.Package;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_P_SL3133 : CPCD_P_CertificateBase
    {
        public CPCD_P_SL3133(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        protected override bool CertificateProductCheck()
        {
            return _validatee.ProductName != null && (_validatee.ProductName.Equals("Specialist Letter") || _validatee.ProductName.Equals("Letter"));
        }
    }
}
