#region

using System.Windows.Forms;
using VelvaTec.PackageValidator.Properties;
using Nehta.VendorLibrary.Common;

#endregion

namespace VelvaTec.PackageValidator.Package
{
}
