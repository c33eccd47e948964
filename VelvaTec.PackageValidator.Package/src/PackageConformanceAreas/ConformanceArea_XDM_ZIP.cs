/*
 * Builds the XDM ZIP area from ten archive and transport checks and registers a two-level
 * dependency chain. XDM_ZIP_105 depends on 106, 108 and 109, and four further checks depend on
 * 105.
 */
using System.Collections.Generic;

namespace VelvaTec.PackageValidator.Package.PackageConformanceAreas
{
    public class ConformanceArea_XDM_ZIP : ConformanceAreaBase
    {
        private readonly List<string> XDM_ZIP_105_dependencies = new List<string>()
        {
            "XDM_ZIP_106", "XDM_ZIP_108", "XDM_ZIP_109"
        };

        private readonly List<string> _testNames = new List<string>()
        {
            "XDM_ZIP_105", "XDM_ZIP_106", "XDM_ZIP_108", "XDM_ZIP_109", "DEXS_L_154", "DEXS_L_155", "DEXS_L_156",
            "DEXS_T_121","DEXS_T_125","P2P_T13"
        };

        /// <summary>
        /// Shared by DEXS_L_154, DEXS_L_155, DEXS_L_156 and P2P_T13. DEXS_T_121 and DEXS_T_125 get
        /// no dependencies registered here.
        /// </summary>
        private readonly List<string> XDM_ZIPdependencies = new List<string>() { "XDM_ZIP_105" };

        public ConformanceArea_XDM_ZIP(TestCaseManager testCaseManager) : base("XDM ZIP Summary")
        {
            _testCases = testCaseManager.GetTestCases(_testNames);
            testCaseManager.SetDependencies("XDM_ZIP_105", XDM_ZIP_105_dependencies);
            testCaseManager.SetDependencies("DEXS_L_154", XDM_ZIPdependencies);
            testCaseManager.SetDependencies("DEXS_L_155", XDM_ZIPdependencies);
            testCaseManager.SetDependencies("DEXS_L_156", XDM_ZIPdependencies);
            testCaseManager.SetDependencies("P2P_T13", XDM_ZIPdependencies);
        }
    }
}
