/*
 * Represents the outcome of a package validation run. Each PackageTestCaseResult holds the
 * computed Status and an optional manual OverrideStatus, and the Is* checks let the override win
 * whenever one is set. PackageValidationResult holds these cases together with the saved result
 * XML and its file name. It recomputes the error and warning totals each time TestCases is
 * assigned, so the totals follow the overridden outcome rather than the raw one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace VelvaTec.PackageValidator.Package
{
    public class PackageTestCaseResult
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string MessageType { get; set; }
        public string XPath { get; set; }
        public string AssessmentComments { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Nullable ToString gives an empty string when Status is null.
        /// </summary>
        public string ActualResult => Status.ToString();

        public PackageTestCaseStatus? Status { get; set; }

        public string OverrideResult
        {
            // Returns an empty string when no override is set, matching the setter treating blank
            // input as clearing it.
            get => OverrideStatus.ToString();
            set
            {
                // Blank or whitespace text clears the override. Any other text must be an enum
                // member name or number, matched case-sensitively, or Enum.Parse throws.
                if (string.IsNullOrWhiteSpace(value))
                    OverrideStatus = null;
                else
                    OverrideStatus = (PackageTestCaseStatus)Enum.Parse(typeof(PackageTestCaseStatus), value);
            }
        }

        public PackageTestCaseStatus? OverrideStatus { get; set; }

        public bool IsOverriden()
        {
            return OverrideStatus.HasValue;
        }

        public bool IsNotOverriden()
        {
            return !OverrideStatus.HasValue;
        }

        public bool IsFail()
        {
            // An override decides on its own; e.g. Status Fail with OverrideStatus Pass makes
            // IsFail false and IsPass true. The raw Status counts only when no override exists.
            return OverrideStatus == PackageTestCaseStatus.Fail ||
                   IsNotOverriden() && Status == PackageTestCaseStatus.Fail;
        }

        public bool IsWarning()
        {
            return OverrideStatus == PackageTestCaseStatus.Warning ||
                   IsNotOverriden() && Status == PackageTestCaseStatus.Warning;
        }

        public bool IsPass()
        {
            return OverrideStatus == PackageTestCaseStatus.Pass ||
                   IsNotOverriden() && Status == PackageTestCaseStatus.Pass;
        }
    }

    public class PackageValidationResult
    {
        private IEnumerable<PackageTestCaseResult> _testCases;

        public XmlDocument ResultXml { get; set; }
        public string ResultFileName { get; set; }

        public int TotalErrorCount { get; set; }
        public int TotalWarningCount { get; set; }

        public IEnumerable<PackageTestCaseResult> TestCases
        {
            get => _testCases;
            set
            {
                // Totals are computed only here, so overriding items after assignment leaves them
                // unchanged until TestCases is set again.
                _testCases = value;
                TotalErrorCount = CountErrors();
                TotalWarningCount = CountWarnings();
            }
        }

        public int CountOverrides()
        {
            return TestCases == null ? 0 : TestCases.Count(x => x.IsOverriden());
        }

        public bool HasOverriddenFails()
        {
            // Checks the raw Status, so it finds cases that originally failed and now carry any
            // override.
            return TestCases != null && TestCases.Any(x => x.IsOverriden() && x.Status == PackageTestCaseStatus.Fail);
        }

        public bool HasAnyOverriddenResults()
        {
            return TestCases != null && TestCases.Any(x => x.IsOverriden());
        }

        public IList<PackageTestCaseResult> TestsWithAssesmentOrOverride()
        {
            return TestCases.Where(x => x.IsOverriden() ||
                                        !string.IsNullOrWhiteSpace(x.AssessmentComments)).ToList();
        }

        public int CountErrors()
        {
            // With no cases the stored total is returned, so assigning null keeps the previous
            // count.
            return TestCases == null ? TotalErrorCount : TestCases.Count(x => x.IsFail());
        }

        public int CountWarnings()
        {
            return TestCases == null ? TotalWarningCount : TestCases.Count(x => x.IsWarning());
        }

        public int TotalPassCount()
        {
            return TestCases.Count(x => x.IsPass());
        }

        public bool HasResults()
        {
            // The && binds first, so this is true when there are cases or when ResultXml is set.
            return TestCases != null && TestCases.Any() || ResultXml != null;
        }
    }
}
