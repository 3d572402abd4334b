/*
 * Carries the ErrorModel that the command handler builds from a caught exception and applies to
 * the import aggregate.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

public class CustomerCompassImportErrorRequest : IRegistrationRequest
{
    [Required]
    public ErrorModel Error { get; set; } = null!;
}
