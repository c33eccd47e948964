/*
 * Writes test CDA packages: Make zips a root document, a signature file and any extra entries
 * under one folder, and Sign builds that signature file for the shipped root that is read once
 * into Root. The signature always covers Root, while the packaged root is passed separately. A
 * caller can therefore package a changed root, or edit the signed text afterwards, to get packages
 * whose digests or signatures no longer match.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

/// <summary>Builds a CDA package zip whose signature file signs the given root document.</summary>
internal static class PackageMaker
{
    internal const string Folder = "IHE_XDM/SUBSET01/";
    internal static readonly string DataDirectory = Path.Combine(Path.GetDirectoryName(typeof(PackageMaker).Assembly.Location), "data");
    internal static readonly byte[] Root = File.ReadAllBytes(Path.Combine(DataDirectory, "CDA_ROOT.XML"));

    /// <summary>
    /// Entries are (name under Folder, content). The root packaged may differ from the one signed,
    /// and editSignature may change the signature file after signing, or leave it out by giving null.
    /// </summary>
    internal static string Make(byte[] packagedRoot, Func<string, string> editSignature, params (string Name, byte[] Content)[] entries)
    {
        // A fresh GUID name keeps packages from different tests apart; the archive is disposed
        // before the name is returned, so the file is complete on disk.
        var zipFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
        using (var zip = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
        {
            Add(zip, "CDA_ROOT.XML", packagedRoot);
            // A null editSignature means the text is used as signed; an edit that returns null
            // leaves CDA_SIGN.XML out of the zip.
            var signature = (editSignature ?? (text => text))(Sign(Root));
            if (signature != null) Add(zip, "CDA_SIGN.XML", Encoding.UTF8.GetBytes(signature));
            foreach (var (name, content) in entries) Add(zip, name, content);
        }
        return zipFileName;
    }

    private static void Add(ZipArchive zip, string name, byte[] content)
    {
        using (var stream = zip.CreateEntry(Folder + name).Open()) stream.Write(content, 0, content.Length);
    }

    private static string Sign(byte[] root)
    {
        // Whitespace is preserved so that the text returned is the same text that was signed.
        var document = new XmlDocument { PreserveWhitespace = true };
        document.LoadXml("<sp:signedPayload xmlns:sp=\"http://ns.electronichealth.net.au/xsp/xsd/SignedPayload/2010\"><sp:signatures/>"
            + "<sp:signedPayloadData id=\"payload\"><es:eSignature xmlns:es=\"http://ns.electronichealth.net.au/cdaPackage/xsd/eSignature/2012\">"
            + "<ds:Manifest xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"><ds:Reference URI=\"CDA_ROOT.XML\">"
            + "<ds:DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\"/><ds:DigestValue>"
            + Convert.ToBase64String(SHA1.Create().ComputeHash(root)) + "</ds:DigestValue></ds:Reference></ds:Manifest>"
            + "<es:signingTime>2026-12-24T10:00:00+10:00</es:signingTime><es:approver>"
            + "<es:personId>http://ns.electronichealth.net.au/id/hi/hpii/1.0/8003611234567890</es:personId></es:approver>"
            + "</es:eSignature></sp:signedPayloadData></sp:signedPayload>");
        var certificate = new X509Certificate2(Path.Combine(DataDirectory, "signer.pfx"), "test", X509KeyStorageFlags.Exportable);
        var signedXml = new SignedXml(document) { SigningKey = certificate.PrivateKey };
        signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
        signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
        // The reference points at signedPayloadData through its id attribute, so the signature
        // covers only the payload, not the signatures element it is later placed in.
        var reference = new Reference("#payload") { DigestMethod = SignedXml.XmlDsigSHA1Url };
        reference.AddTransform(new XmlDsigExcC14NTransform());
        signedXml.AddReference(reference);
        signedXml.KeyInfo = new KeyInfo();
        // The certificate travels in KeyInfo, so a verifier can check the signature from the file
        // alone.
        signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate));
        signedXml.ComputeSignature();
        // The Signature element goes into the first child, sp:signatures, only after
        // ComputeSignature; placing it there leaves the digested payload untouched.
        document.DocumentElement.FirstChild.AppendChild(document.ImportNode(signedXml.GetXml(), true));
        return document.OuterXml;
    }
}
