// Stand-in for Nehta.VendorLibrary.CDAPackage and Nehta.VendorLibrary.Common (no package serves
// them): reads a real CDA package zip into its root document, signature file and the attachments
// that sit beside the root document.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Nehta.VendorLibrary.CDAPackage.PackageChecker;
using Nehta.VendorLibrary.Common;

namespace Nehta.VendorLibrary.Common
{
    public class CDAPackageFile
    {
        public string FileName { get; set; }
        public byte[] FileContent { get; set; }
    }
}

namespace Nehta.VendorLibrary.CDAPackage.PackageChecker
{
    public static class PackageEntries
    {
        public const string RootDocumentName = "CDA_ROOT.XML";
        public const string SignatureName = "CDA_SIGN.XML";

        public static bool Is(string entryName, string fileName)
        {
            return string.Equals(Path.GetFileName(entryName), fileName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace Nehta.VendorLibrary.CDAPackage
{
    public class CDAPackage
    {
        public CDAPackageFile CDADocumentRoot { get; set; }
        public CDAPackageFile CDASignature { get; set; }
        public List<CDAPackageFile> CDADocumentAttachments { get; set; }

        /// <summary>Reads the zip; throws when it holds no CDA_ROOT.XML.</summary>
        public static CDAPackage Read(string zipFileName)
        {
            using (var zip = ZipFile.OpenRead(zipFileName))
            {
                var files = zip.Entries.Where(e => e.Name != "").ToList();
                var root = files.FirstOrDefault(e => PackageEntries.Is(e.FullName, PackageEntries.RootDocumentName));
                if (root == null) throw new InvalidDataException("No " + PackageEntries.RootDocumentName + " in " + zipFileName);
                var folder = Path.GetDirectoryName(root.FullName);
                var sign = files.FirstOrDefault(e => Path.GetDirectoryName(e.FullName) == folder
                    && PackageEntries.Is(e.FullName, PackageEntries.SignatureName));
                return new CDAPackage
                {
                    CDADocumentRoot = ReadFile(root),
                    CDASignature = sign == null ? null : ReadFile(sign),
                    CDADocumentAttachments = files.Where(e => e != root && e != sign
                        && Path.GetDirectoryName(e.FullName) == folder).Select(ReadFile).ToList()
                };
            }
        }

        private static CDAPackageFile ReadFile(ZipArchiveEntry entry)
        {
            using (var stream = entry.Open())
            using (var content = new MemoryStream())
            {
                stream.CopyTo(content);
                return new CDAPackageFile { FileName = entry.Name, FileContent = content.ToArray() };
            }
        }
    }
}
