// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): a namespace that callers import but take
// no type from; it holds one internal marker so that it exists in the assembly.
namespace Bratalor.Compass.WebClient.Domain.Client.Commands
{
    internal static class NamespaceMarker { }
}
