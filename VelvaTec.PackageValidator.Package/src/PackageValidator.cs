/*
 * Runs every conformance area over one package, then turns their test cases into a styled XML
 * report saved to the working directory and into a PackageValidationResult. The constructor builds
 * the five areas around one shared TestCaseManager. ValidatePackage calls Validate on each area in
 * list order, builds the report, writes it, and only then maps the cases, so the report and Result
 * come from the same run. Report building works through shared fields: _resultsXml is the document
 * being built and _testDataXml is the item currently being filled. Each Generate method must
 * therefore create a fresh TestDataItem before calling the AddXmlDiv helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using VelvaTec.PackageValidator.Package.PackageConformanceAreas;

namespace VelvaTec.PackageValidator.Package
{
    public class PackageValidator
    {
        /// <summary>
        /// Order in this list sets both the validation order and the order of sections in the
        /// report.
        /// </summary>
        private readonly List<ConformanceAreaBase> _conformanceAreaList;

        private readonly Validatee _validatee;

        /// <summary>
        /// Looked up by ItemName to supply each row's Rating, so every named test case needs a
        /// matching entry.
        /// </summary>
        private readonly List<ValidationItem> _packageValidationItems;

        private readonly string _workingDirectory;
        private XmlElement _results;

        private XmlDocument _resultsXml;

        private XmlElement _testDataXml;

        public PackageValidationResult Result { get; private set; }

        public PackageValidator(Validatee validatee, List<ValidationItem> packageValidationItems,
            string workingDirectory)
        {
            Result = new PackageValidationResult();
            _conformanceAreaList = new List<ConformanceAreaBase>();
            _validatee = validatee;
            _packageValidationItems = packageValidationItems;
            _workingDirectory = workingDirectory;

            // A single manager is passed to all five areas, so they share whatever it tracks.
            var testCaseManager = new TestCaseManager(validatee, packageValidationItems);

            _conformanceAreaList.Add(new ConformanceArea_CDA_DOC(testCaseManager));
            _conformanceAreaList.Add(new ConformanceArea_CDA_PKG(testCaseManager));
            _conformanceAreaList.Add(new ConformanceArea_eSignature(testCaseManager));
            _conformanceAreaList.Add(new ConformanceArea_XDM_ZIP(testCaseManager));
            _conformanceAreaList.Add(new ConformanceArea_Summary(testCaseManager));
        }

        public bool ValidatePackage()
        {
            _conformanceAreaList.ForEach(ca => ca.Validate());
            var resultXml = GenerateXmlResult();
            // Builds the path with a backslash separator; e.g. working directory C:\work and file
            // name pkg.zip give C:\work\pkg.zip_PkgValResult.xml.
            var resultFileName = $"{_workingDirectory}\\{_validatee.FileName}_PkgValResult.xml";
            // Saving inserts the stylesheet instruction into the same document that is then stored
            // in Result.ResultXml, so that object includes it.
            CreateResultFile(resultXml, resultFileName);

            // Maps each area's cases in area order. The result's XPath gets ErrorMessage and
            // Description joined by a space, and its ErrorMessage gets the case Output; Id and
            // MessageType stay unset.
            var testCases =
                _conformanceAreaList.SelectMany(conformanceArea => conformanceArea.TestCases).Select(r => new PackageTestCaseResult
                {
                    Name = r.Name,
                    Status = r.TestCaseStatus,
                    XPath = r.ErrorMessage + " " + r.Description,
                    ErrorMessage = r.Output
                }).ToList();


            // A new result replaces the previous one on each call. Setting TestCases in the
            // initializer computes the error and warning totals from these cases.
            Result = new PackageValidationResult
            {
                ResultXml = resultXml,
                ResultFileName = resultFileName,

                TestCases = testCases
            };
            // Failures surface as exceptions from the calls above rather than through this value.
            return true;
        }

        private static void CreateResultFile(XmlDocument resultXml, string resultFileName)
        {
            var xmlProcessingInstruction = resultXml.CreateProcessingInstruction("xml-stylesheet",
                "type=\"text/xsl\" href=\"PackageResultStyleSheet.xslt\"");
            // Placed before the root so it follows the XML declaration, in the prolog where an
            // xml-stylesheet instruction belongs.
            resultXml.InsertBefore(xmlProcessingInstruction, resultXml.DocumentElement);

            // Overwrites any existing file at that path.
            resultXml.Save(resultFileName);
        }

        private XmlDocument GenerateXmlResult()
        {
            _resultsXml = new XmlDocument();

            // Version only; encoding and standalone are left out of the declaration.
            var declaration = _resultsXml.CreateXmlDeclaration("1.0", null, null);
            _resultsXml.AppendChild(declaration);
            var report = _resultsXml.CreateElement("Report");
            _resultsXml.AppendChild(report);
            var heading = _resultsXml.CreateElement("Heading");
            heading.InnerText = "CDA Packaging Validation";
            _resultsXml.DocumentElement.AppendChild(heading);

            var runTime = _resultsXml.CreateElement("RunTime");
            var now = DateTime.Now;
            // Uses the current local time and the culture's formats for both parts.
            runTime.InnerText = "Test Date: " + now.ToShortDateString() + ",  " + now.ToLongTimeString();
            _resultsXml.DocumentElement.AppendChild(runTime);

            // Results must stay the last child of Report. Every Generate method appends through
            // DocumentElement.LastChild, so adding any element after it would send rows to the
            // wrong parent.
            _results = _resultsXml.CreateElement("Results");
            _resultsXml.DocumentElement.AppendChild(_results);

            foreach (var conformanceArea in _conformanceAreaList)
                GenerateConformanceAreaResult(conformanceArea);

            return _resultsXml;
        }

        private void GenerateConformanceAreaResult(ConformanceAreaBase conformanceAreaBase)
        {
            // Each area starts with a heading item, followed by one item per test case in the
            // area's order.
            GenerateTestHeading(conformanceAreaBase.ConformanceAreaName);
            foreach (var testCase in conformanceAreaBase.TestCases)
                GenerateTestCaseResult(testCase);
        }

        private void GenerateTestCaseResult(BaseTestCase testCase)
        {
            // Cases with no name are left out of the report. They still appear in Result, since
            // ValidatePackage maps every case.
            if (string.IsNullOrEmpty(testCase.Name))
            {
                //do nothing
            }
            else if (testCase.TestCaseStatus == PackageTestCaseStatus.NotRun)
            {
                var value = "Not Run " + testCase.Output;
                GenerateTestNotRun(testCase.Name, testCase.Description, value);
            }
            else if (testCase.TestCaseStatus == PackageTestCaseStatus.Warning)
            {
                GenerateTestWarning(testCase.Name, testCase.Description, testCase.Output);
            }
            else
            {
                // Any status other than NotRun, Warning or Pass is reported as a failure.
                if (testCase.TestCaseStatus == PackageTestCaseStatus.Pass)
                {
                    GenerateTestPass(testCase.Name, testCase.Description, testCase.Output);
                }
                else
                {
                    GenerateTestFail(testCase.Name, testCase.Description, testCase.Output, testCase.ErrorMessage,
                        testCase.Info);
                }
            }
        }

        private void GenerateTestHeading(string heading)
        {
            // The literal HEADING is the only XPath child this class writes, which sets area
            // headings apart from test rows. Headings have no Rating or Result.
            _testDataXml = _resultsXml.CreateElement("TestDataItem");
            AddXmlDiv(heading, "Reference");
            AddXmlDiv("HEADING", "XPath");
            _resultsXml.DocumentElement.LastChild.AppendChild(_testDataXml);
        }

        private void GenerateTestPass(string testCaseReference, string testCaseDescription, string value)
        {
            // First throws if no ValidationItem has this name; the exception leaves
            // ValidatePackage before the result file is saved.
            var validationResultItem =
                _packageValidationItems.First(p => p.ItemName == testCaseReference);

            _testDataXml = _resultsXml.CreateElement("TestDataItem");
            AddXmlDiv(testCaseReference, "Reference");
            AddXmlDiv(testCaseDescription, "Description");
            // An empty Rating element is still written when the item has no rating, so every row
            // has the same children.
            AddXmlDiv(!string.IsNullOrEmpty(validationResultItem.Rating) ? validationResultItem.Rating : "", "Rating");
            AddXmlDiv("Pass " + value, "Message");
            AddXmlDivTextWithImage("Pass", "Accept.png", "Result"); //this adds nested text element and image
            _resultsXml.DocumentElement.LastChild.AppendChild(_testDataXml);
        }

        private void GenerateTestNotRun(string testCaseReference, string testCaseDescription, string value)
        {
            var validationResultItem =
                _packageValidationItems.First(p => p.ItemName == testCaseReference);

            _testDataXml = _resultsXml.CreateElement("TestDataItem");
            AddXmlDiv(testCaseReference, "Reference");
            AddXmlDiv(testCaseDescription, "Description");
            AddXmlDiv(!string.IsNullOrEmpty(validationResultItem.Rating) ? validationResultItem.Rating : "", "Rating");
            AddXmlDiv(value, "Message");
            AddXmlDivTextWithImage("Not Run", "NA.png", "Result"); //this adds nested text element and image
            _resultsXml.DocumentElement.LastChild.AppendChild(_testDataXml);
        }

        private void GenerateTestWarning(string testCaseReference, string testCaseDescription, string value)
        {
            var validationResultItem =
                _packageValidationItems.First(p => p.ItemName == testCaseReference);

            _testDataXml = _resultsXml.CreateElement("TestDataItem");
            AddXmlDiv(testCaseReference, "Reference");
            AddXmlDiv(testCaseDescription, "Description");
            AddXmlDiv(!string.IsNullOrEmpty(validationResultItem.Rating) ? validationResultItem.Rating : "", "Rating");
            AddXmlDiv(value, "Message");
            AddXmlDivTextWithImage("Warning", "Warning.png", "Result"); //this adds nested text element and image
            _resultsXml.DocumentElement.LastChild.AppendChild(_testDataXml);
        }

        private void GenerateTestFail(string testCaseReference, string testCaseDescription, string value, string error,
            string info)
        {
            var validationResultItem =
                _packageValidationItems.First(p => p.ItemName == testCaseReference);

            _testDataXml = _resultsXml.CreateElement("TestDataItem");
            AddXmlDiv(testCaseReference, "Reference");
            // Message comes before Description here, unlike the other rows. The error text is
            // appended after " - " only when present.
            AddXmlDiv(value + (string.IsNullOrEmpty(error) ? "" : " - " + error), "Message");

            AddXmlDiv(testCaseDescription, "Description");
            AddXmlDiv(!string.IsNullOrEmpty(validationResultItem.Rating) ? validationResultItem.Rating : "", "Rating");
            // The Result text is the case output itself rather than a fixed word such as Pass or
            // Warning.
            AddXmlDivTextWithImage(value, "No.png", "Result"); //this adds nested text element and image
            // Info is written only for failures that carry it.
            if (!string.IsNullOrEmpty(info))
            {
                AddXmlDiv(info, "Info");
            }

            _resultsXml.DocumentElement.LastChild.AppendChild(_testDataXml);
        }

        private void AddXmlDiv(string instr, string lbl)
        {
            // Creates an element named by lbl and sets InnerText, which escapes markup characters
            // in instr. It appends to whatever _testDataXml currently holds.
            var tmpXmlEle = _resultsXml.CreateElement(lbl);
            tmpXmlEle.InnerText = instr;
            _testDataXml.AppendChild(tmpXmlEle);
        }

        private void AddXmlDivTextWithImage(string instr, string imageString, string lbl)
        {
            // Builds an element named lbl holding a text child with instr and an image child
            // wrapping an IMG whose src is the bare file name, e.g. Accept.png.
            var divEle = _resultsXml.CreateElement(lbl);
            var tmpXmlEle = _resultsXml.CreateElement("text");
            tmpXmlEle.InnerText = instr;
            divEle.AppendChild(tmpXmlEle);
            var image = _resultsXml.CreateElement("image");
            var img = _resultsXml.CreateElement("IMG");
            img.SetAttribute("src", imageString);
            image.AppendChild(img);
            divEle.AppendChild(image);
            _testDataXml.AppendChild(divEle);
        }
    }
}
