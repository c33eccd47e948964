/*
 * Defines the CDA Package conformance area from four named test cases, which the TestCaseManager
 * looks up when the area is constructed.
 */
using System.Collections.Generic;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageConformanceAreas
{
    public class ConformanceArea_CDA_PKG : ConformanceAreaBase
    {
        private readonly List<string> _testNames = new List<string>
        {
            "PKG_CDA_002","PKG_CDA_004","PKG_CDA_005", "PKG_CDA_006"
        };



        public ConformanceArea_CDA_PKG(TestCaseManager testCaseManager)
            : base("CDA Package")
        {
            _testCases = testCaseManager.GetTestCases(_testNames);
        }
    }
}
