/*
 * Builds the package test catalogue once, when the manager is constructed, pairing each test case
 * class with its catalogue entry and the shared Validatee. Callers then pick the tests they want
 * by name with GetTestCases and link tests to each other with SetDependencies. Both lookups search
 * the single _testCases list built by CreateTests. That list keeps the order in which the
 * conformance areas and their tests are added.
 */
using System.Collections.Generic;
using System.Linq;
using VelvaTec.PackageValidator.Package.PackageTestCases;

namespace VelvaTec.PackageValidator.Package
{
    /// <summary>
    /// Owns the list of test case objects for one package; every test case in it receives the same
    /// Validatee instance.
    /// </summary>
    public class TestCaseManager
    {
        /// <summary>
        /// Shared by every test case created here, so all of them read the same loaded package
        /// contents.
        /// </summary>
        private readonly Validatee _validatee;
        /// <summary>
        /// Catalogue entries searched by GetValidationItem; supplied by the caller and never
        /// modified here.
        /// </summary>
        private readonly List<ValidationItem> _validationItems;
        /// <summary>
        /// Filled only by CreateTests; the constructor calls it, so the list exists before any
        /// public method can run.
        /// </summary>
        private List<BaseTestCase> _testCases;

        /// <summary>
        /// CreateTests runs inside the constructor, so packageValItems must already hold the
        /// catalogue entries at this point; entries added to that list later reach no test case.
        /// </summary>
        public TestCaseManager(Validatee validatee, List<ValidationItem> packageValItems)
        {
            _validatee = validatee;
            _validationItems = packageValItems;
            CreateTests();
        }

        /// <summary>
        /// The area methods only append, so the final list order is area order, then the order
        /// within each method. That order is also the order GetTestCases returns.
        /// </summary>
        private void CreateTests()
        {
            _testCases = new List<BaseTestCase>();
            CreateConformanceAreaCDADOC();
            CreateConformanceAreaCDAPKGTests();
            CreateConformanceArea_eSignatureTests();
            CreateConformanceArea_XDM_ZIPTests();
            CreateConformanceArea_SummaryTests();
            // Test cases whose Name is null or empty are dropped here, so neither GetTestCases nor
            // SetDependencies can ever select them.
            _testCases.RemoveAll(x => string.IsNullOrEmpty(x.Name));
        }

        /// <summary>
        /// Each test case is built with the catalogue entry of the same name; if the catalogue has
        /// no such entry, the test case is built with null.
        /// </summary>
        private void CreateConformanceAreaCDADOC()
        {            
            _testCases.Add(new PKG_CDA_014(GetValidationItem("PKG_CDA_014"), _validatee));
            _testCases.Add(new PKG_CDA_015(GetValidationItem("PKG_CDA_015"), _validatee));
            _testCases.Add(new PKG_CDA_016(GetValidationItem("PKG_CDA_016"), _validatee));
            _testCases.Add(new PKG_CDA_017(GetValidationItem("PKG_CDA_017"), _validatee));
            _testCases.Add(new PKG_CDA_018(GetValidationItem("PKG_CDA_018"), _validatee));
            _testCases.Add(new PKG_CDA_019(GetValidationItem("PKG_CDA_019"), _validatee));
            _testCases.Add(new PKG_CDA_020(GetValidationItem("PKG_CDA_020"), _validatee));
            _testCases.Add(new PKG_CDA_021(GetValidationItem("PKG_CDA_021"), _validatee));
            _testCases.Add(new PKG_CDA_022(GetValidationItem("PKG_CDA_022"), _validatee));
            _testCases.Add(new PKG_CDA_023(GetValidationItem("PKG_CDA_023"), _validatee));
            _testCases.Add(new CDAR_AS_053_06(GetValidationItem("CDAR_AS_053_06"), _validatee));
            _testCases.Add(new CDAR_AS_053_07(GetValidationItem("CDAR_AS_053_07"), _validatee));
            _testCases.Add(new CDAR_AS_053_10(GetValidationItem("CDAR_AS_053_10"), _validatee));
            _testCases.Add(new CPCD_P_CP441_2(GetValidationItem("CPCD_P_CP441_2"), _validatee));
            _testCases.Add(new CPCD_P_CP441_3(GetValidationItem("CPCD_P_CP441_3"), _validatee));
            _testCases.Add(new CPCD_023741(GetValidationItem("CPCD_023741"), _validatee));
            _testCases.Add(new CPCD_024629(GetValidationItem("CPCD_024629"), _validatee));
            _testCases.Add(new CPCD_024630(GetValidationItem("CPCD_024630"), _validatee));
            _testCases.Add(new CPCD_023743(GetValidationItem("CPCD_023743"), _validatee));
            _testCases.Add(new CPCD_023744(GetValidationItem("CPCD_023744"), _validatee));
            _testCases.Add(new CPCD_023748(GetValidationItem("CPCD_023748"), _validatee));
            _testCases.Add(new PKG_024732(GetValidationItem("PKG_024732"), _validatee));
            _testCases.Add(new PKG_024988(GetValidationItem("PKG_024988"), _validatee));
            _testCases.Add(new PKG_025077(GetValidationItem("PKG_025077"), _validatee));
            _testCases.Add(new PKG_024989(GetValidationItem("PKG_024989"), _validatee));
        }

        /// <summary>
        /// Package-structure area; the same construction pattern as the document area above.
        /// </summary>
        private void CreateConformanceAreaCDAPKGTests()
        {            
            _testCases.Add(new PKG_CDA_002(GetValidationItem("PKG_CDA_002"), _validatee));
            _testCases.Add(new PKG_CDA_004(GetValidationItem("PKG_CDA_004"), _validatee));
            _testCases.Add(new PKG_CDA_005(GetValidationItem("PKG_CDA_005"), _validatee));
            _testCases.Add(new PKG_CDA_006(GetValidationItem("PKG_CDA_006"), _validatee));
        }

        /// <summary>
        /// Signature area, which also includes some PKG_CDA and CDAR_AS tests; a test's area
        /// follows only from the method that adds it.
        /// </summary>
        private void CreateConformanceArea_eSignatureTests()
        {            
            _testCases.Add(new XSP_SCP_000(GetValidationItem("XSP_SCP_000"), _validatee));
            _testCases.Add(new XSP_SCP_001(GetValidationItem("XSP_SCP_001"), _validatee));
            _testCases.Add(new XSP_SCP_002(GetValidationItem("XSP_SCP_002"), _validatee));
            _testCases.Add(new XSP_SDP_000(GetValidationItem("XSP_SDP_000"), _validatee));
            _testCases.Add(new XSP_SDP_001(GetValidationItem("XSP_SDP_001"), _validatee));
            _testCases.Add(new XSP_SDP_002(GetValidationItem("XSP_SDP_002"), _validatee));
            _testCases.Add(new XSP_SDP_003(GetValidationItem("XSP_SDP_003"), _validatee));
            _testCases.Add(new XSP_SDP_004(GetValidationItem("XSP_SDP_004"), _validatee));
            _testCases.Add(new XSP_SDP_004_1(GetValidationItem("XSP_SDP_004_1"), _validatee));
            _testCases.Add(new XSP_SDP_005(GetValidationItem("XSP_SDP_005"), _validatee));
            _testCases.Add(new XSP_SDP_006(GetValidationItem("XSP_SDP_006"), _validatee));
            _testCases.Add(new XSP_SDP_007(GetValidationItem("XSP_SDP_007"), _validatee));
            _testCases.Add(new XSP_SDP_008(GetValidationItem("XSP_SDP_008"), _validatee));
            _testCases.Add(new XSP_SDP_009(GetValidationItem("XSP_SDP_009"), _validatee));
            _testCases.Add(new XSP_SDP_010(GetValidationItem("XSP_SDP_010"), _validatee));
            _testCases.Add(new XSP_SDP_011(GetValidationItem("XSP_SDP_011"), _validatee));
            _testCases.Add(new XSP_SDP_012(GetValidationItem("XSP_SDP_012"), _validatee));
            _testCases.Add(new XSP_SDP_013(GetValidationItem("XSP_SDP_013"), _validatee));
            _testCases.Add(new XSP_SDP_014(GetValidationItem("XSP_SDP_014"), _validatee));
            _testCases.Add(new XSP_SDP_015(GetValidationItem("XSP_SDP_015"), _validatee));
            _testCases.Add(new XSP_SDP_016(GetValidationItem("XSP_SDP_016"), _validatee));
            _testCases.Add(new XSP_SDP_017(GetValidationItem("XSP_SDP_017"), _validatee));
            _testCases.Add(new XSP_SDP_018(GetValidationItem("XSP_SDP_018"), _validatee));
            _testCases.Add(new XSP_SDP_019(GetValidationItem("XSP_SDP_019"), _validatee));
            _testCases.Add(new PKG_CDA_024(GetValidationItem("PKG_CDA_024"), _validatee));
            _testCases.Add(new PKG_CDA_025(GetValidationItem("PKG_CDA_025"), _validatee));
            _testCases.Add(new PKG_CDA_026(GetValidationItem("PKG_CDA_026"), _validatee));
            _testCases.Add(new PKG_CDA_027(GetValidationItem("PKG_CDA_027"), _validatee));
            _testCases.Add(new PKG_CDA_029(GetValidationItem("PKG_CDA_029"), _validatee));
            _testCases.Add(new PKG_CDA_030(GetValidationItem("PKG_CDA_030"), _validatee));
            _testCases.Add(new PKG_CDA_031(GetValidationItem("PKG_CDA_031"), _validatee));
            _testCases.Add(new CDAR_AS_050(GetValidationItem("CDAR_AS_050"), _validatee));
        }

        /// <summary>
        /// Zip and XDM packaging area.
        /// </summary>
        private void CreateConformanceArea_XDM_ZIPTests()
        {
            _testCases.Add(new XDM_ZIP_105(GetValidationItem("XDM_ZIP_105"), _validatee));
            _testCases.Add(new XDM_ZIP_106(GetValidationItem("XDM_ZIP_106"), _validatee));
            _testCases.Add(new XDM_ZIP_108(GetValidationItem("XDM_ZIP_108"), _validatee));
            _testCases.Add(new XDM_ZIP_109(GetValidationItem("XDM_ZIP_109"), _validatee));
            _testCases.Add(new DEXS_L_154(GetValidationItem("DEXS_L_154"), _validatee));
            _testCases.Add(new DEXS_L_155(GetValidationItem("DEXS_L_155"), _validatee));
            _testCases.Add(new DEXS_L_156(GetValidationItem("DEXS_L_156"), _validatee));
            _testCases.Add(new DEXS_T_121(GetValidationItem("DEXS_T_121"), _validatee));
            _testCases.Add(new DEXS_T_125(GetValidationItem("DEXS_T_125"), _validatee));
            _testCases.Add(new P2P_T13(GetValidationItem("P2P_T13"), _validatee));
            _testCases.Add(new P2P_T12(GetValidationItem("P2P_T12"), _validatee));
        }

        /// <summary>
        /// Summary area, added last, so these tests come at the end of the list.
        /// </summary>
        private void CreateConformanceArea_SummaryTests()
        {
            _testCases.Add(new PKG_CDA_007(GetValidationItem("PKG_CDA_007"), _validatee));
            _testCases.Add(new PKG_CDA_001(GetValidationItem("PKG_CDA_001"), _validatee));
            _testCases.Add(new PKG_CDA_003(GetValidationItem("PKG_CDA_003"), _validatee));
            _testCases.Add(new PKG_CDA_012(GetValidationItem("PKG_CDA_012"), _validatee));
            _testCases.Add(new PKG_CDA_013(GetValidationItem("PKG_CDA_013"), _validatee));
        }

        /// <summary>
        /// Returns the first entry whose ItemName matches exactly (ordinal, case-sensitive), or
        /// null if none does; duplicate names in the catalogue resolve to the first.
        /// </summary>
        private ValidationItem GetValidationItem(string validationName)
        {
            return _validationItems.FirstOrDefault(x => x.ItemName == validationName);
        }

        /// <summary>
        /// Filters in catalogue order, not in the order of testNames. For example, a request for
        /// ["XSP_SDP_001", "PKG_CDA_002"] returns PKG_CDA_002 first. Repeated names in the request
        /// add nothing extra. A name that matches no test case is ignored.
        /// </summary>
        public IEnumerable<BaseTestCase> GetTestCases(List<string> testNames)
        {
            // ToList materialises the selection, so later changes to testNames or to the catalogue
            // do not affect the returned sequence.
            return _testCases.Where(x => testNames.Any(y => y == x.Name)).ToList();            
        }

        /// <summary>
        /// Replaces, and does not extend, the Dependencies of the first test case named testName;
        /// calling it twice for the same test keeps only the second list.
        /// </summary>
        public void SetDependencies(string testName, List<string> dependencyList)
        {
            var tc = _testCases.FirstOrDefault(x => x.Name == testName);
            // An unknown test name is silently ignored.
            if (tc == null) return;

            // Unknown dependency names are skipped without error, and the list follows catalogue
            // order. An empty dependencyList therefore clears the test's dependencies, and a test
            // that names itself becomes its own dependency.
            tc.Dependencies = _testCases.Where(x => dependencyList.Any(y => y == x.Name)).ToList();
        }
    }
}
