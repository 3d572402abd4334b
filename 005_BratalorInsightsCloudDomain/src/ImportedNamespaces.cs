// Namespaces that files import but take no type from; each holds one internal marker so that it exists.

namespace Bratalor.Insights.Cloud.Domain.Administrator
{
    /// <summary>
    /// Being internal and empty, the class adds nothing that other assemblies can see; it only
    /// makes this namespace declared in this assembly.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Appointment.Aggregate.Entities
{
    /// <summary>
    /// The same class name repeats in every block without a clash, because each copy is declared in
    /// a different namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Charge.Models
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Client
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Common.Commands.Requests
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Common.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Event.Models
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Files.Models
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Person.Aggregate.Entities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.Language.Commands
{
    internal static class NamespaceMarker
    {
    }
}

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries.Requests
{
    /// <summary>
    /// If one of these blocks is removed and no other type in the build declares that namespace,
    /// every using directive naming it stops compiling.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
