/*
 * Checks that the element named by the first Reference URI in the signature does not sit inside
 * the signatures section. It takes the first Reference/@URI and collects each element with an id
 * attribute whose "#"-prefixed id equals that URI. It then walks the first match's ancestors up to
 * the document, and meeting an element named "signatures" fails the case. A missing URI or no
 * matching id also fails, and any exception is reported as a failure with its message.
 */
using System;
using System.Linq;
using System.Security.Cryptography.Xml;
using System.Xml;
using VelvaTec.PackageValidator.Core;
using VelvaTec.PackageValidator.Framework;

namespace VelvaTec.PackageValidator.Package.PackageTestCases
{
    class XSP_SDP_001: SignatureBaseTestCase
    {
        public XSP_SDP_001(ValidationItem tcr, Validatee validatee)
            : base(tcr, validatee)
        {
        }


        public override void Validate()
        {
            if (!PreValidate()) return;
            try
            {
                // Starts as Pass; each branch below can only downgrade it to Fail.
                TestCaseStatus = PackageTestCaseStatus.Pass;

                var referenceNodePath = string.Format("/{0}:signedPayload/{0}:signatures/{1}:Signature/{1}:SignedInfo/{1}:Reference/@URI", SplPfx, DsigPfx);
                var referenceUriNode = XmlSignDoc.SelectSingleNode(referenceNodePath, NamespaceManager);
                
                if (referenceUriNode != null && referenceUriNode.Value != null)
                {
                    var idNodes = XmlSignDoc.SelectNodes("//*[@id]", NamespaceManager);
                    var referenceIdNodeList = idNodes == null ? null : idNodes.Cast<XmlNode>()
                        .Where(node => string.Concat("#", node.Attributes["id"].Value) == referenceUriNode.Value).ToList();

                    if (referenceIdNodeList != null && referenceIdNodeList.Count > 0)
                    {
                        var referenceElement = referenceIdNodeList[0];
                       
                        while (referenceElement.ParentNode != null)
                        {
                            // LocalName leaves out any prefix, so sp:signatures stops the walk too.
                            if (string.CompareOrdinal(referenceElement.ParentNode.LocalName, "signatures") == 0)
                            {
                                TestCaseStatus = PackageTestCaseStatus.Fail;
                                Output = "Reference element is not found in signature.";
                                return;
                            }

                            // The climb ends at the document node, whose ParentNode is null.
                            referenceElement = referenceElement.ParentNode;
                        }
                    }
                    else
                    {
                        TestCaseStatus = PackageTestCaseStatus.Fail;
                        Output = "Id is not found";
                    }
                }
                else
                {
                    TestCaseStatus = PackageTestCaseStatus.Fail;
                    Output = "Reference element is not found in signature.";
                }
            }
            catch (Exception ex)
            {
                TestCaseStatus = PackageTestCaseStatus.Fail;
                Output = "Exception: " + ex.Message;
            }
        }

    }
}
