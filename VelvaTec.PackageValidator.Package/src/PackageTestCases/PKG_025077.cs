/*
 * When external references are allowed and external atomic elements exist, it sets Pass and then
 * runs CheckMimeType on each element, so a status set there is not overwritten later. Otherwise
 * the status is left unchanged.
 */
using VelvaTec.PackageValidator.Package;
using System.Linq;
using Nehta.VendorLibrary.CDAPackage.PackageChecker;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class PKG_025077 : BaseTestCase
    {
        public PKG_025077(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            if (!_validatee.DocumentAllowsExternalReferences())
                return;

            var externalAtomicElements = _validatee.ExternalAtomicElements;

            if (!externalAtomicElements.Any())
                return;

            TestCaseStatus = PackageTestCaseStatus.Pass;

            foreach (var refElement in externalAtomicElements)
            {
                CheckMimeType(refElement);
            }
        }
    }
}
