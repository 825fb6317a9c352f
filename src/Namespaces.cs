// Namespaces that files import and take nothing from.
namespace Xtension { namespace Reflection { } namespace Localization { } }
namespace UTSystem.Json { }
namespace UTXmlParser.Wrappers { }
