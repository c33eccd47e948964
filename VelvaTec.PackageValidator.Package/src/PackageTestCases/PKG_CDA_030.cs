/*
 * Checks that the eSignature holds exactly one signingTime, an XML Schema dateTime.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class PKG_CDA_030 : SignatureBaseTestCase
    {
        public PKG_CDA_030(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            // Same path shape as PKG_CDA_029 but ending at signingTime, and the lambda also hands
            // the matched node's text to IsDateTime.
            ValidateSingleNode("/{0}:signedPayload/{0}:signedPayloadData/{2}:eSignature/{2}:signingTime", "Fail: eSignature must hold exactly one signingTime that is a dateTime", node => IsDateTime(node.InnerText));
        }

        private static bool IsDateTime(string text)
        {
            try
            {
                // XmlConvert parses by XML Schema lexical rules, not by the current culture, so an
                // ISO form with a T between date and time parses while a slash-separated local
                // form throws FormatException and gives false.
                XmlConvert.ToDateTimeOffset(text);
                return true;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }
    }
}
