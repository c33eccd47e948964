/*
 * Checks that the signed container holds exactly one signedPayloadData element, with an id.
 */
using System.Xml;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    internal class XSP_SCP_002 : SignatureBaseTestCase
    {
        public XSP_SCP_002(ValidationItem tcr, Validatee validatee) : base(tcr, validatee) { }

        public override void Validate()
        {
            ValidateSingleNode("/{0}:signedPayload/{0}:signedPayloadData", "Fail: signedPayload must hold exactly one signedPayloadData element with an id", node => ((XmlElement)node).GetAttribute("id") != "");
        }
    }
}
