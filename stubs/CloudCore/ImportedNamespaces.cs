// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
// These namespaces are named in the parts' using directives but give them no type; a namespace exists only
// with a type in it, so each holds an internal marker.
namespace ZettaVision.CloudCore.Domain.Aggregate.Entities { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Aggregates.Models { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Commands { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Queries { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.RuleValidation { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Repository.Infrastructure { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Validators { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Converters { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Models.Paging { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Orchestration.Commands.Contracts { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Orchestration.Exceptions { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.User.Providers { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.User.Exceptions { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.User.Commands.Shared { internal static class NamespaceMarker { } }
namespace ZettaVision.CloudCore.Domain.Storage.Commands.Requests.Shared { internal static class NamespaceMarker { } }
