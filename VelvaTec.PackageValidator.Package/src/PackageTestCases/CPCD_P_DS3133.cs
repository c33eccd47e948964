/*
 * Applies the shared author HPI-O certificate check only when the product name contains "Discharge
 * Summ", a case-sensitive substring match.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_P_DS3133 : CPCD_P_CertificateBase
    {
        public CPCD_P_DS3133(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        protected override bool CertificateProductCheck()
        {
            return _validatee.ProductName != null && _validatee.ProductName.Contains("Discharge Summ");
        }
    }
}
