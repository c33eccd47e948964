/*
 * Checks that the root element of the signature XML has the local name signedPayload, and on
 * success marks Pass and runs the dependent test cases.
 */
using System;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_024 : SignatureBaseTestCase
    {
        public PKG_CDA_024(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }
        
        public override void Validate()
        {
            if (!PreValidate()) return;
            
            // Any exception while reading the root fails the test, for example a null document or
            // root element.
            try
            {
                var rootElementLocalName = _validatee.XmlSignDoc.DocumentElement.LocalName;
                // LocalName ignores the prefix and namespace, so only the bare name is checked.
                if (!string.Equals("signedPayload", rootElementLocalName))
                {
                    Output = "Fail: root element of the signature xml is not signedPayload" + Environment.NewLine;
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    return;
                }                
            }
            catch (Exception)
            {
                Output = "Fail: could not find the root element of the sign file" + Environment.NewLine;
                TestCaseStatus = PackageTestCaseStatus.Fail;
                return;
            }
            
            TestCaseStatus = PackageTestCaseStatus.Pass;
            // Dependencies run only after a pass.
            ValidateDependencies(string.Empty);

        }
    }
}
