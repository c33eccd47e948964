/*
 * Namespaces that the files import; no type of this part lives in them.
 */
namespace VelvaTec.PackageValidator.Core { }
namespace VelvaTec.PackageValidator.Framework { }
namespace VelvaTec.PackageValidator.Framework.SchemaValidation { }
namespace VelvaTec.PackageValidator.Properties { }
