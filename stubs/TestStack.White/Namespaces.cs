// Namespaces of TestStack.White (the UI automation library, which no registry serves) that the functional tests (BrasaZa.FunctionalTests)
// import but call nothing from: each holds an internal marker so that the imports resolve.
namespace TestStack.White.Configuration
{
    internal static class NamespaceMarker
    {
    }
}

namespace TestStack.White.Factory
{
    internal static class NamespaceMarker
    {
    }
}

namespace TestStack.White.UIItems.TreeItems
{
    internal static class NamespaceMarker
    {
    }
}
