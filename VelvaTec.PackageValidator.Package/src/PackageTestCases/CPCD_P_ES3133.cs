/*
 * Applies the shared author HPI-O certificate check only when the product name is exactly "Event
 * Summary" or "Summary of episode note", compared case-sensitively.
 */
namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class CPCD_P_ES3133 : CPCD_P_CertificateBase
    {
        public CPCD_P_ES3133(ValidationItem tcr, Validatee validatee) : base(tcr, validatee)
        {
        }

        protected override bool CertificateProductCheck()
        {
            return _validatee.ProductName != null && (_validatee.ProductName.Equals("Event Summary") || _validatee.ProductName.Equals("Summary of episode note"));
        }
    }
}
