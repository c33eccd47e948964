/*
 * StringWriter whose Encoding property reports UTF-8, not the default UTF-16.
 */
using System.IO;
using System.Text;

namespace VelvaTec.PackageValidator.Package
{
    public sealed class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
    }
}
