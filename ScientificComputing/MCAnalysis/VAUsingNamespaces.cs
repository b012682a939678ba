// Namespaces that first-commit files name only in using lines; nothing from them is used.
namespace RenraRenHelpers { internal static class NamespaceAnchor { } }
namespace MCAnalysis.dataModels { internal static class NamespaceAnchor { } }
namespace MCAnalysis.VASurfaces
{
    // VASurfaceIntegration.cs: using static MCAnalysis.VASurfaces.VASurface (no member is used).
    internal static class VASurface { }
}
