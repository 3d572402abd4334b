// These namespaces are named in using directives of Central's files but give them no type; a namespace
// exists only with a type in it, so each holds an internal marker.
namespace Bratalor.Central.Cloud.Domain.Common.Extensions { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure.Models { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.Common.Strings { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.CustomerContact.Commands { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.CustomerContact.Commands.Requests { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries.Results { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.StatusEnums { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.Invoice.Commands { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries.Parameters { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries.Results { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.LitmosUser.Queries { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.LucidLicense { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.PaymentPlan.Validation.Models { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.ProductRequest { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.Resource { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Exceptions { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands.Requests { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Exceptions { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Commands.Requests.ShippingMethod { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Exceptions { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.Software.Models { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.SystemAccessRequest { internal static class NamespaceMarker { } }
namespace Bratalor.Central.Cloud.Domain.WebDataViewerLibrary.Models { internal static class NamespaceMarker { } }
namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Exceptions { internal static class NamespaceMarker { } }
namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Exceptions { internal static class NamespaceMarker { } }
namespace Bratalor.SessionCounter.Domain.ScanCountRun.Exceptions { internal static class NamespaceMarker { } }
