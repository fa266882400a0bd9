// Stand-in for the DevExpress component library, written from the project's callers:
// namespaces the project's files name in using directives only.
namespace DevExpress.XtraTabbedMdi
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraNavBar
{
    internal static class NamespaceMarker { }
}
