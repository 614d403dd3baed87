// Stand-in for the SunnyUI library: the project imports its namespace and calls nothing in it,
// and no package registry serves it, so only the namespace is declared here.
namespace SunnyUI
{
    internal static class NamespaceMarker
    {
    }
}
