// Namespaces that game files import and take nothing from.
namespace Mimelix.Common._Project.Unity.Common { }
namespace TileTypes { }
namespace stringIdentifiers { }
