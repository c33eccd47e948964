/*
 * Runs the package validator end to end on zips from PackageMaker and checks single test case
 * outcomes in its XML report. Validate calls Program.Main with a fresh working directory, reads
 * the report and turns it into a lookup from reference to status word plus message. AssertResults
 * then requires each named reference to occur once and start with the expected text. The tests
 * vary the packaged root, the signature text or the extra entries, and the last two drive
 * Validatee, TestCaseManager and PackageValidator directly and check Main's exit codes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using VelvaTec.PackageValidator.Package;
using Xunit;

public class PackageValidatorTests
{
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4//8/AwAI/AL+XJ/PxwAAAABJRU5ErkJggg==");

    /// <summary>Runs the start on the package and returns each test case's result (Pass, Fail, Not Run) and message by reference.</summary>
    private static ILookup<string, string> Validate(string zipFileName)
    {
        var workingDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Main is expected to return 0 even when test cases fail; failures show only in the
        // report.
        Assert.Equal(0, Program.Main(new[] { zipFileName, workingDirectory }));
        var report = XDocument.Load(Path.Combine(workingDirectory, "CDA_ROOT.XML_PkgValResult.xml"));
        // Only items with a Result are kept. The value joins the Status word for the result image
        // with the message, so a failed case whose message starts with 'Fail:' reads 'Fail Fail:
        // ...'. An image name missing from Status throws here.
        return report.Descendants("TestDataItem").Where(item => item.Element("Result") != null)
            .ToLookup(item => (string)item.Element("Reference"), item => Status[(string)item.Element("Result").Element("image").Element("IMG").Attribute("src")] + " " + (string)item.Element("Message"));
    }

    private static readonly System.Collections.Generic.Dictionary<string, string> Status = new System.Collections.Generic.Dictionary<string, string>
    {
        { "Accept.png", "Pass" }, { "No.png", "Fail" }, { "NA.png", "Not Run" }, { "Warning.png", "Warning" }
    };

    /// <summary>The test root with each pair of values replaced: old, new, old, new and so on.</summary>
    private static byte[] RootWith(params string[] replacements)
    {
        var text = Encoding.UTF8.GetString(PackageMaker.Root);
        // Pairs are applied in order to the text already changed, so a later pair can act on what
        // an earlier one inserted; an odd count throws on the last old value.
        for (var i = 0; i < replacements.Length; i += 2) text = text.Replace(replacements[i], replacements[i + 1]);
        return Encoding.UTF8.GetBytes(text);
    }

    private static void AssertResults(ILookup<string, string> results, string expected, params string[] references)
    {
        // Single fails the assertion when a reference is absent or reported twice; the check is a
        // prefix match, so 'Pass' accepts any Pass message.
        foreach (var reference in references) Assert.True(results[reference].Single().StartsWith(expected), reference + ": " + results[reference].Single());
    }

    [Fact]
    public void ValidPackagePassesEveryArea()
    {
        var results = Validate(PackageMaker.Make(PackageMaker.Root, null, ("scan.png", Png)));
        // Count is the number of distinct references, not the number of report items.
        Assert.Equal(76, results.Count);
        AssertResults(results, "Pass", "PKG_CDA_014", "PKG_CDA_015", "PKG_CDA_020", "PKG_CDA_021", "CPCD_P_CP441_2",
            "PKG_CDA_002", "PKG_CDA_006", "XSP_SCP_000", "XSP_SCP_002", "XSP_SDP_000", "XSP_SDP_002", "XSP_SDP_004_1", "XSP_SDP_013",
            "PKG_CDA_027", "PKG_CDA_029", "PKG_CDA_030", "PKG_CDA_031", "XDM_ZIP_105", "DEXS_L_154", "DEXS_T_121",
            "PKG_CDA_001", "PKG_CDA_003", "PKG_CDA_007", "PKG_CDA_012", "PKG_CDA_013");
        AssertResults(results, "Not Run", "PKG_CDA_022", "CDAR_AS_053_06", "PKG_CDA_005");
    }

    [Fact]
    public void RootChangedAfterSigningFailsTheManifestHashAndTheSummary()
    {
        // Only the packaged root changes; the signature still digests Root, so the manifest hash
        // fails while the signature over the payload passes.
        var changedRoot = RootWith("Event Summary", "Event summary");
        var results = Validate(PackageMaker.Make(changedRoot, null, ("scan.png", Png)));
        AssertResults(results, "Pass", "XSP_SDP_002", "PKG_CDA_014");
        AssertResults(results, "Fail", "PKG_CDA_027", "PKG_CDA_007", "PKG_CDA_013");
    }

    [Fact]
    public void SignedPayloadChangedAfterSigningFailsTheSignatureChecks()
    {
        // Moving the signing time by an hour alters the signed payload after signing, while the
        // root's manifest digest still matches.
        var results = Validate(PackageMaker.Make(PackageMaker.Root, signature => signature.Replace("2026-12-24T10:00:00", "2026-12-24T11:00:00"), ("scan.png", Png)));
        AssertResults(results, "Pass", "PKG_CDA_027", "PKG_CDA_030");
        AssertResults(results, "Fail", "XSP_SDP_002", "XSP_SDP_004_1", "XSP_SDP_013", "XSP_SDP_018", "PKG_CDA_024");
    }

    [Fact]
    public void BrokenSignatureContentFailsItsOwnChecks()
    {
        var results = Validate(PackageMaker.Make(PackageMaker.Root,
            signature => signature.Replace("2026-12-24T10:00:00+10:00", "yesterday").Replace("id=\"payload\"", "id=\"1payload\""), ("scan.png", Png)));
        AssertResults(results, "Fail", "PKG_CDA_030", "XSP_SDP_000");
        AssertResults(results, "Pass", "XSP_SCP_002", "PKG_CDA_031");
    }

    [Fact]
    public void UnreferencedAndBadlyNamedFilesFailTheZipChecks()
    {
        var results = Validate(PackageMaker.Make(PackageMaker.Root, null, ("scan.png", Png), ("extra.txt", new byte[] { 1 })));
        AssertResults(results, "Fail", "PKG_CDA_015", "DEXS_L_154", "PKG_CDA_003");
        AssertResults(results, "Pass", "XDM_ZIP_105");

        // The second package swaps the unreferenced file for one with '|' in its name.
        results = Validate(PackageMaker.Make(PackageMaker.Root, null, ("scan.png", Png), ("bad|name.png", Png)));
        AssertResults(results, "Fail", "XDM_ZIP_105", "PKG_CDA_001");
        AssertResults(results, "Not Run", "DEXS_L_154");
    }

    [Fact]
    public void UnsignedPackageIsReportedAsUnsigned()
    {
        // Returning null from the edit leaves CDA_SIGN.XML out of the zip entirely.
        var results = Validate(PackageMaker.Make(PackageMaker.Root, signature => null, ("scan.png", Png)));
        AssertResults(results, "Fail Fail: Signature file 'CDA_SIGN.XML' not found", "PKG_CDA_006");
        AssertResults(results, "Fail Fail: Test could not be run. Xml Signature file is missing.", "XSP_SDP_000");
        AssertResults(results, "Fail Fail: CDA Package has NOT been signed with a NASH PKI certificate", "CPCD_023744", "CPCD_023748");
    }

    [Fact]
    public void RootThatIsNotXmlIsReportedAsMissing()
    {
        var results = Validate(PackageMaker.Make(Encoding.UTF8.GetBytes("this is not xml <<"), null));
        AssertResults(results, "Fail Fail: Test could not be run. CDA document is missing.", "CDAR_AS_050");
    }

    [Fact]
    public void ScriptOrExternalLinkInAnHtmlAttachmentOfARenderedRootFails()
    {
        // The expected messages must match the start of the report text exactly, including the two
        // spaces before the path.
        const string Stylesheet = "<?xml-stylesheet type=\"text/xsl\" href=\"render.xsl\"?><ClinicalDocument";
        var renderedRoot = RootWith("<ClinicalDocument", Stylesheet);
        var results = Validate(PackageMaker.Make(renderedRoot, null, ("scan.png", Png), ("page.html", Encoding.UTF8.GetBytes("<html><script>alert(1)</script></html>"))));
        AssertResults(results, "Fail Fail: Attachment file  IHE_XDM/SUBSET01/page.html contains executable script code.", "CDAR_AS_053_06");

        // The second root also drops the scan.png reference and its zip entry, leaving the HTML
        // page with an external link as the only attachment.
        var linkOnly = RootWith("<ClinicalDocument", Stylesheet, "<reference value=\"scan.png\"/>", "");
        results = Validate(PackageMaker.Make(linkOnly, null, ("page.html", Encoding.UTF8.GetBytes("<html><a href=\"http://example.org/\">x</a></html>"))));
        AssertResults(results, "Fail Fail: Attachment file  IHE_XDM/SUBSET01/page.html contains links to external resources.", "CDAR_AS_053_07");
    }

    [Fact]
    public void UnusualReferencesAreReportedWithoutStoppingTheRun()
    {
        // One reference becomes three: a bare name without extension, an absolute URL, and an
        // empty reference in a new value element; 'Event Summary' is replaced too. Validate still
        // requires exit code 0.
        var root = RootWith("<reference value=\"scan.png\"/>", "<reference value=\"scan\"/><reference value=\"https://example.org/scan.png\"/></value>"
            + "<value mediaType=\"image/png\" xsi:type=\"ED\"><reference/>", "Event Summary", "Diagnostic Imaging Report");
        var results = Validate(PackageMaker.Make(root, null, ("scan", Png)));
        AssertResults(results, "Fail Reference is not found.", "PKG_CDA_019");
        AssertResults(results, "Fail Failed: extension '' did not match MIME Type 'image/png'", "CPCD_024630");
        AssertResults(results, "Fail Fail: 'value' element has more than 1 'reference' element'.", "PKG_024988");
        AssertResults(results, "Pass", "DEXS_L_154");
    }

    [Fact]
    public void ZipAttachmentWithoutACdaPackageReferenceFails()
    {
        // A second value declares the CDA package media type for b.zip only, while a.zip is
        // packaged without such a reference.
        var root = RootWith("<reference value=\"scan.png\"/>", "<reference value=\"scan.png\"/></value>"
            + "<value mediaType=\"application/x.electronichealth.cda.package\" xsi:type=\"ED\"><reference value=\"b.zip\"/>");
        var results = Validate(PackageMaker.Make(root, null, ("scan.png", Png), ("a.zip", Png), ("b.zip", Png)));
        AssertResults(results, "Fail Fail: File IHE_XDM/SUBSET01/a.zip does not have the correct media type", "PKG_CDA_023");
    }

    [Fact]
    public void SignatureReferenceOutsideThePayloadFails()
    {
        // Giving the Signature element the payload's id puts a second element with that id into
        // the file.
        var results = Validate(PackageMaker.Make(PackageMaker.Root, signature => signature.Replace("<Signature ", "<Signature id=\"payload\" "), ("scan.png", Png)));
        AssertResults(results, "Fail Reference element is not found in signature.", "XSP_SDP_001");

        // Under XML Signature rules an empty URI refers to the whole document, not to the payload
        // element.
        results = Validate(PackageMaker.Make(PackageMaker.Root, signature => signature.Replace("URI=\"#payload\"", "URI=\"\""), ("scan.png", Png)));
        AssertResults(results, "Fail Fail", "XSP_SDP_008");
    }

    [Fact]
    public void ResultsKeepTheirOverridesAndEachCaseRunsUnderItsOwnEntry()
    {
        var workingDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var zipFileName = PackageMaker.Make(PackageMaker.Root, null);
        // The context is filled by hand: LocalFileToValidate is the shipped root in the data
        // directory, and the package is read from the zip just made.
        var validatee = new Validatee(new PackageValidatorContext { WorkingDirectory = workingDirectory, LocalFileToValidate = Path.Combine(PackageMaker.DataDirectory, "CDA_ROOT.XML"),
            InputZipFileName = zipFileName, CdaPackage = Nehta.VendorLibrary.CDAPackage.CDAPackage.Read(zipFileName) });
        // The item list is a tab-separated file one level above the data directory; its header row
        // is skipped, and the first four fields become a ValidationItem.
        var items = File.ReadLines(Path.Combine(PackageMaker.DataDirectory, "..", "PackageValidationItems.tsv")).Skip(1).Select(line => line.Split('\t'))
            .Select(fields => new ValidationItem(fields[0], fields[1], fields[2], fields[3])).ToList();
        // Test cases come back in the requested order, each typed by a class named after its
        // reference.
        Assert.Equal(new[] { "PKG_CDA_006", "P2P_T12" },
            new TestCaseManager(validatee, items).GetTestCases(new System.Collections.Generic.List<string> { "PKG_CDA_006", "P2P_T12" }).Select(testCase => testCase.GetType().Name));

        var validator = new PackageValidator(validatee, items, workingDirectory);
        validator.ValidatePackage();
        validator.Result.TestCases.First().OverrideResult = "Pass";
        Assert.Equal(1, validator.Result.CountOverrides());
    }

    [Fact]
    public void StartRefusesAMissingArgumentOrAPackageWithoutRoot()
    {
        // Exit code 2 covers no arguments and a zip path that does not exist; a readable zip
        // without CDA_ROOT.XML gives 1.
        Assert.Equal(2, Program.Main(new string[0]));
        Assert.Equal(2, Program.Main(new[] { "missing.zip" }));
        var zipFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
        using (var zip = ZipFile.Open(zipFileName, ZipArchiveMode.Create)) zip.CreateEntry("readme.txt");
        Assert.Equal(1, Program.Main(new[] { zipFileName }));
    }
}
