// Stand-in for the Address service (Bratalor.Address.Domain): namespaces that callers import but take no type from;
// each holds one internal marker so that it exists in the assembly.
namespace Bratalor.Address.Domain.Common
{
    internal static class NamespaceMarker { }
}

namespace Bratalor.Address.Domain.Distributors.Commands
{
    internal static class NamespaceMarker { }
}

namespace Bratalor.Address.Domain.Distributors.Models
{
    internal static class NamespaceMarker { }
}

namespace Bratalor.Address.Domain.Models.Common
{
    internal static class NamespaceMarker { }
}

namespace Bratalor.Address.Domain.Queries
{
    internal static class NamespaceMarker { }
}

namespace Bratalor.Address.Domain.Subdivision.Commands
{
    internal static class NamespaceMarker { }
}

namespace Bratalor.Address.Domain.Subdivision.Commands.Requests
{
    internal static class NamespaceMarker { }
}
