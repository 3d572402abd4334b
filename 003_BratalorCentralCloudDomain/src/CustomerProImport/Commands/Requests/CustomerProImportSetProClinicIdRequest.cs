/*
 * Stores the Pro clinic id on the import after the clinic has been created or updated; the id is
 * required.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

public class CustomerProImportSetProClinicIdRequest : IRegistrationRequest, IAggregateRequest
{
    [Required]
    public string ProClinicId { get; set; } = null!;
}
