/*
 * Builds the eSignature conformance area. It fetches the 32 checks named in _testNames from the
 * shared test case manager, and registers the 24 XSP signature checks as the dependencies of
 * PKG_CDA_024.
 */
using System.Collections.Generic;

namespace VelvaTec.PackageValidator.Package.PackageConformanceAreas
{
    public class ConformanceArea_eSignature : ConformanceAreaBase
    {
        /// <summary>
        /// These are the same 24 XSP ids that open _testNames, so PKG_CDA_024 depends on every
        /// signature check grouped in this area.
        /// </summary>
        private readonly List<string> PKG_CDA_024_dependencies = new List<string>()
        {
            "XSP_SCP_000", "XSP_SCP_001", "XSP_SCP_002",
            "XSP_SDP_000", "XSP_SDP_001", "XSP_SDP_002", "XSP_SDP_003", "XSP_SDP_004", "XSP_SDP_004_1", "XSP_SDP_005",
            "XSP_SDP_006", "XSP_SDP_007", "XSP_SDP_008", "XSP_SDP_009", "XSP_SDP_010", "XSP_SDP_011", "XSP_SDP_012",
            "XSP_SDP_013", "XSP_SDP_014", "XSP_SDP_015", "XSP_SDP_016", "XSP_SDP_017", "XSP_SDP_018", "XSP_SDP_019"
        };

        private readonly List<string> _testNames = new List<string>()
        {
            "XSP_SCP_000", "XSP_SCP_001", "XSP_SCP_002",
            "XSP_SDP_000", "XSP_SDP_001", "XSP_SDP_002", "XSP_SDP_003", "XSP_SDP_004", "XSP_SDP_004_1", "XSP_SDP_005",
            "XSP_SDP_006", "XSP_SDP_007", "XSP_SDP_008", "XSP_SDP_009", "XSP_SDP_010", "XSP_SDP_011", "XSP_SDP_012",
            "XSP_SDP_013", "XSP_SDP_014", "XSP_SDP_015", "XSP_SDP_016", "XSP_SDP_017", "XSP_SDP_018", "XSP_SDP_019",
            "PKG_CDA_024", "PKG_CDA_025", "PKG_CDA_026", "PKG_CDA_027", "PKG_CDA_028", "PKG_CDA_029", "PKG_CDA_030",
            "PKG_CDA_031"
        };

        public ConformanceArea_eSignature(TestCaseManager testCaseManager) : base("eSignature")
        {
            // The area keeps only the cases the manager returns. The dependencies in the next line
            // are registered on the manager, not on this area.
            _testCases = testCaseManager.GetTestCases(_testNames);
            testCaseManager.SetDependencies("PKG_CDA_024", PKG_CDA_024_dependencies);
        }
    }
}
