// Stand-in for the namespaces of HOTween (Holoville.HOTween) and of a tilemap asset (Tilemap), which the scripts import but use nothing from.
namespace Holoville.HOTween
{
	// Placeholder: a namespace with no type isn't emitted into the assembly.
	internal static class NamespacePlaceholder { }
}

namespace Tilemap
{
	// Placeholder: a namespace with no type isn't emitted into the assembly.
	internal static class NamespacePlaceholder { }
}
