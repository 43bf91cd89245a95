// Stand-in for SDK namespaces that the game names only in `using` lines (Prime31, PlayMaker, MiniJSON).
// A namespace shows in a compiled library only with a type in it, so each holds one internal marker class.
namespace P31 { internal static class NamespaceMarker { } }
namespace P31RestKit { internal static class NamespaceMarker { } }
namespace P31.Wave { internal static class NamespaceMarker { } }
namespace HutongGames.PlayMaker { internal static class NamespaceMarker { } }
namespace MiniJSON { internal static class NamespaceMarker { } }
