/*
 * Applies the shared author HPI-O certificate check only when the product name is exactly "Shared
 * Health Summary"; a null name skips it.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_P_SHS3135 : CPCD_P_CertificateBase
    {
        public CPCD_P_SHS3135(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        protected override bool CertificateProductCheck()
        {
            return (_validatee.ProductName != null) && (_validatee.ProductName.Equals("Shared Health Summary"));
        }
    }
}
