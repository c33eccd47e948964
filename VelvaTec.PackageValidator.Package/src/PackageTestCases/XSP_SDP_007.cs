/*
 * Checks that every Reference URI in the signature is a same-document fragment: each must start
 * with "#" and have something after it.
 */
using System;
using System.Linq;
using System.Xml;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_007: SignatureBaseTestCase
    {
        public XSP_SDP_007(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;

            TestCaseStatus = PackageTestCaseStatus.Pass;

            var referencesNotStartingWithHashPath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference[not(starts-with(@URI,'#'))]",
                SplPfx,
                DsigPfx);

            // A Reference with no URI attribute also matches not(starts-with(...)), because
            // starts-with on an empty node-set compares an empty string.
            var references = XmlSignDoc.SelectNodes(referencesNotStartingWithHashPath, NamespaceManager);

            // There is no return here, so the later checks still run; every failure writes the
            // same Output.
            if (references != null && references.Count > 0)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }

            var referencesNodePath = string.Format(
                "/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference/@URI",
                SplPfx,
                DsigPfx);

            var referencesUriAttributeList = XmlSignDoc.SelectNodes(referencesNodePath, NamespaceManager);

            if (referencesUriAttributeList == null || referencesUriAttributeList.Count == 0)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }
            else if (referencesUriAttributeList.Cast<XmlNode>().Any(referenceNode => referenceNode.Value == null || !(referenceNode.Value.Trim().Length > 1)))
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Fail";
            }

        }

    }
}
