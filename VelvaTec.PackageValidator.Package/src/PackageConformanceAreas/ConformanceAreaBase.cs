/*
 * A named group of test cases, shown as one heading of the report.
 */
using System.Collections.Generic;

namespace VelvaTec.PackageValidator.Package.PackageConformanceAreas
{
    public abstract class ConformanceAreaBase
    {
        protected IEnumerable<BaseTestCase> _testCases = new List<BaseTestCase>();

        protected ConformanceAreaBase(string conformanceAreaName)
        {
            ConformanceAreaName = conformanceAreaName;
        }

        public string ConformanceAreaName { get; }

        public IEnumerable<BaseTestCase> TestCases => _testCases;

        public void Validate()
        {
            foreach (var testCase in _testCases) testCase.Validate();
        }
    }
}
