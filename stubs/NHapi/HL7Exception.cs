// Stand-in for NHapi.Base.HL7Exception (NuGet serves no NHapi): only the message constructor the code calls.
using System;

namespace NHapi.Base
{
    public class HL7Exception : Exception
    {
        public HL7Exception(string message) : base(message)
        {
        }
    }
}
