/*
 * Holds the fixed values a package checker compares documents against: namespace URIs for the
 * clinical document, its extensions, the signed payload, XML digital signature and eSignature,
 * along with accepted date and date-time layouts and three media-type tables. Every member is
 * static, so no instance or call order is needed, and each table is built once when the type is
 * first used. Each media-type table maps a MIME type to its file extensions, and a flattened list
 * of the restricted extensions is derived from the restricted table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace VelvaTec.PackageValidator.Package
{
    public class PackageCheckerConstants
    {
        private const string _hl7Ns = "urn:hl7-org:v3";

        /// <summary>
        /// Bare URI form; HL7NS below wraps the same URI in braces.
        /// </summary>
        public static string Hl7Ns
        {
            get { return _hl7Ns; }
        }
        /// <summary>
        /// The braced form lets a local name be appended to make an expanded LINQ to XML name, e.g.
        /// HL7NS + "ClinicalDocument" gives "{urn:hl7-org:v3}ClinicalDocument", which converts
        /// implicitly to XName.
        /// </summary>
        public static string HL7NS => "{urn:hl7-org:v3}";

        private const string _xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// Built from _xsi so it stays in step with that constant, in the same braced form as
        /// HL7NS.
        /// </summary>
        public static string XSINS => "{" + _xsi + "}";

        private const string _extNs = "http://ns.electronichealth.net.au/Ci/Cda/Extensions/3.0";

        public static string ExtNs
        {
            get { return _extNs; }
        }

        private const string _splNs = "http://ns.electronichealth.net.au/xsp/xsd/SignedPayload/2010";
        public static string SplNs
        {
            get { return _splNs; }
        }

        private const string _dsigNs = "http://www.w3.org/2000/09/xmldsig#";

        public static string DSigNs
        {
            get { return _dsigNs; }
        }

        private const string _esigNs = "http://ns.electronichealth.net.au/cdaPackage/xsd/eSignature/2012";

        public static string ESigNs
        {
            get { return _esigNs; }
        }

        /// <summary>
        /// Ordered from most to least precise: eight digits give day precision, six give month,
        /// four give year.
        /// </summary>
        private static readonly string[] _dateStyles = { "yyyyMMdd", "yyyyMM", "yyyy" };

        /// <summary>
        /// Returns the same array each time, so an element changed by any caller is seen by every
        /// caller.
        /// </summary>
        public static string[] DateStyles
        {
            get { return _dateStyles; }
        }

        /// <summary>
        /// Lengths are 12 characters (minutes), 14 (seconds), then 16 to 18 with one to three
        /// fraction digits after the dot; no time zone offset form is listed.
        /// </summary>
        private static readonly string[] _datetimeStyles =
        {"yyyyMMddHHmm", "yyyyMMddHHmmss", "yyyyMMddHHmmss.f", "yyyyMMddHHmmss.ff", "yyyyMMddHHmmss.fff"};
        public static string[] DateTimeStyles
        {
            get { return _datetimeStyles; }
        }

        /// <summary>
        /// Keys use the default case-sensitive comparer, so a lookup needs the media type in the
        /// exact lower case shown.
        /// </summary>
        private static readonly Dictionary<string, List<string>>
            _pcehrRestrictedMediaTypes = new Dictionary<string, List<string>>()
        {
            {"application/pdf",new List<string>{".pdf"}},
            {"application/msword",new List<string>{".doc",".docx"}},
            {"application/msexcel",new List<string>{".xls",".xlsx"}},
            {"application/mspowerpoint",new List<string>{".ppt",".pps",".pptx"}},
        };

        public static Dictionary<string, List<string>>
            PcehrRestrictedMediaTypes
        {
            get { return _pcehrRestrictedMediaTypes; }
        }

        /// <summary>
        /// Must stay below _pcehrRestrictedMediaTypes, because static field initializers run in
        /// text order and the dictionary would still be null if this ran first. It flattens all
        /// eight extensions; Distinct removes none, since none repeat.
        /// </summary>
        public static readonly List<string>
            PcehrRestrictedMediaTypeFileExtensions = _pcehrRestrictedMediaTypes.Keys.Select(x => _pcehrRestrictedMediaTypes[x]).SelectMany(x => x).Distinct().ToList();

        private static readonly Dictionary<string, List<string>> _unRestrictedMediaTypes = new Dictionary<string, List<string>>()
        {
            {"text/plain",new List<string>{".txt"}},
            {"image/jpeg",new List<string>{".jpeg",".jpg"}},
            {"image/png",new List<string>{".png"}},
            {"image/gif",new List<string>{".gif"}},
            {"image/tiff",new List<string>{".tif",".tiff"}},
            {"image/bmp",new List<string>{".bmp"}}
        };

        public static Dictionary<string, List<string>>
            UnRestrictedMediaTypes
        {
            get { return _unRestrictedMediaTypes; }
        }

        private static readonly Dictionary<string, List<string>>
            _executableMediaTypes = new Dictionary<string, List<string>>()
            {
                {"application/octet-stream",new List<string>{".exe",".app"}},
                {"application/x-perl",new List<string>{".pl"}},
                {"application/x-bat",new List<string>{".bat"}},
                {"application/x-apple-executable",new List<string>{string.Empty}},
                {"application/x-unix-executable",new List<string>{string.Empty}},
            };

        public static Dictionary<string, List<string>>
            ExecutableMediaTypes
        {
            get { return _executableMediaTypes; }
        }
    }
}
