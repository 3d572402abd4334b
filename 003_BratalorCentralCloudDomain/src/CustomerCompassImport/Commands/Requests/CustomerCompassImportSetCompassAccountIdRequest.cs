/*
 * Carries the Compass account id that processing stores on the import once the account exists.
 */
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportSetCompassAccountIdRequest : IRegistrationRequest
{
    [Required]
    public string CompassAccountId { get; set; } = null!;
}
