/*
 * Builds the package summary area from five PKG_CDA checks and registers each one's dependencies
 * with the shared test case manager. Several dependency lists name checks that other areas gather,
 * such as the XDM ZIP and XSP ids, so the summary checks rest on results from those areas.
 */
using System.Collections.Generic;

namespace VelvaTec.PackageValidator.Package.PackageConformanceAreas
{
    public class ConformanceArea_Summary : ConformanceAreaBase
    {
        /// <summary>
        /// These are archive structure and transport checks, and the XDM ZIP area also lists every
        /// one of them.
        /// </summary>
        private readonly List<string> PKG_CDA_001_dependencies = new List<string>()
        {
            "XDM_ZIP_105", "XDM_ZIP_106", "XDM_ZIP_108", "XDM_ZIP_109", "DEXS_L_154", "DEXS_L_155", "DEXS_L_156", "P2P_T13"
        };

        private readonly List<string> PKG_CDA_003_dependencies = new List<string>()
        {
            "PKG_CDA_014", "PKG_CDA_015", "PKG_CDA_016", "PKG_CDA_017", "PKG_CDA_018", "PKG_CDA_019", "PKG_CDA_020", "PKG_CDA_021", "CPCD_P_CP441_2", "CPCD_P_CP441_3", "CPCD_023743"
        };

        /// <summary>
        /// PKG_CDA_002 and PKG_CDA_004 are not in this area's _testNames, so this area does not
        /// fetch them itself.
        /// </summary>
        private readonly List<string> PKG_CDA_012_dependencies = new List<string>() 
        { 
            "PKG_CDA_001", "PKG_CDA_002", "PKG_CDA_003", "PKG_CDA_004", "PKG_CDA_007"
        };

        /// <summary>
        /// Holds every XSP id plus PKG_CDA_025 to PKG_CDA_031, but leaves out PKG_CDA_024. This
        /// single list serves as the dependencies of both PKG_CDA_007 and PKG_CDA_013.
        /// </summary>
        private readonly List<string> PKG_esig_dependencies = new List<string>()
        {
            "XSP_SCP_000", "XSP_SCP_001", "XSP_SCP_002",
            "XSP_SDP_001", "XSP_SDP_000", "XSP_SDP_002", "XSP_SDP_003", "XSP_SDP_004", "XSP_SDP_004_1", "XSP_SDP_005",
            "XSP_SDP_006", "XSP_SDP_007", "XSP_SDP_008", "XSP_SDP_009", "XSP_SDP_010", "XSP_SDP_011", "XSP_SDP_012", "XSP_SDP_013",
            "XSP_SDP_014", "XSP_SDP_015", "XSP_SDP_016", "XSP_SDP_017", "XSP_SDP_018", "XSP_SDP_019", 
            "PKG_CDA_025", "PKG_CDA_026", "PKG_CDA_027", "PKG_CDA_028", "PKG_CDA_029", "PKG_CDA_030",
            "PKG_CDA_031"
        };
        
        private readonly List<string> _testNames = new List<string>()
        {
            "PKG_CDA_001", "PKG_CDA_003", "PKG_CDA_007", "PKG_CDA_013", "PKG_CDA_012"
        };

        public ConformanceArea_Summary(TestCaseManager testCaseManager) : base("CDA Package Summary")
        {
            _testCases = testCaseManager.GetTestCases(_testNames);
            testCaseManager.SetDependencies("PKG_CDA_001", PKG_CDA_001_dependencies);
            testCaseManager.SetDependencies("PKG_CDA_003", PKG_CDA_003_dependencies);
            testCaseManager.SetDependencies("PKG_CDA_007", PKG_esig_dependencies);
            testCaseManager.SetDependencies("PKG_CDA_013", PKG_esig_dependencies);
            testCaseManager.SetDependencies("PKG_CDA_012", PKG_CDA_012_dependencies);
        }
    }
}
