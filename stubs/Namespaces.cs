// Stand-in for the namespaces of outside libraries that game files import with `using` but never use.
namespace Strategy
{
	internal static class NamespaceMarker {}
}

namespace Miniscule.Match3
{
	internal static class NamespaceMarker {}
}

namespace UIUtilities
{
	internal static class NamespaceMarker {}
}

namespace GoogleSpreadsheets
{
	internal static class NamespaceMarker {}
}

namespace SimpleJson
{
	internal static class NamespaceMarker {}
}

namespace Holoville.HOTween
{
	internal static class NamespaceMarker {}
}
