// Stand-in for the Pro service (Bratalor.Pro.WebClient.Domain client): namespaces that callers import but take no type from;
// each holds one internal marker so that it exists in the assembly.
namespace Bratalor.Pro.WebClient.Domain.Owner.Queries
{
    internal static class NamespaceMarker { }
}

namespace Bratalor.Pro.WebClient.Domain.Product.Commands
{
    internal static class NamespaceMarker { }
}
