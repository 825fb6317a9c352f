// Stand-in for Unity engine namespaces that the game imports but takes nothing from: in an
// assembly of its own a namespace exists only if it holds a type.
namespace UnityEngine.Networking
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Internal
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Assertions.Comparers
{
    internal static class Placeholder
    {
    }
}
