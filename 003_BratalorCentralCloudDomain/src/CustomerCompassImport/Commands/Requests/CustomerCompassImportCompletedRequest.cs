/*
 * Empty request applied to the import aggregate once processing has succeeded.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportCompletedRequest : IRegistrationRequest
{
}
