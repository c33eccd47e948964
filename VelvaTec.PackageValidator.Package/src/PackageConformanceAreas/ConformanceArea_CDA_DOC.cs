/*
 * Defines the CDA XML Document conformance area as the 26 test cases listed by name, which the
 * TestCaseManager resolves when the area is built.
 */
using System.Collections.Generic;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageConformanceAreas
{
    public class ConformanceArea_CDA_DOC : ConformanceAreaBase
    {
        private readonly List<string> _testNames = new List<string>
        {
            "PKG_CDA_014","PKG_CDA_015","PKG_CDA_016","PKG_CDA_017","PKG_CDA_018",
            "PKG_CDA_019","PKG_CDA_020","PKG_CDA_021","PKG_CDA_022","PKG_CDA_023",
            "CDAR_AS_053_06","CDAR_AS_053_07","CDAR_AS_053_10","CDAR_AS_050","CPCD_P_CP441_2","CPCD_P_CP441_3",
            "CPCD_023741","CPCD_024629","CPCD_024630","CPCD_023743","CPCD_023748","CPCD_023744",
            "PKG_024732","PKG_024988","PKG_024989","PKG_025077"
        };




        public ConformanceArea_CDA_DOC(TestCaseManager testCaseManager)
            : base("CDA XML Document")
        {
            // The TestCaseManager looks up each name in the list, and the test cases it returns
            // become this area's cases.
            _testCases = testCaseManager.GetTestCases(_testNames);
        }
    }
}
