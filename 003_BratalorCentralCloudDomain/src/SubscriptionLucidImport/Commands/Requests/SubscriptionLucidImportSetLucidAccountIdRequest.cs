/*
 * Registration request carrying the Lucid account id; the aggregate accepts it only while Running
 * and validates the id string.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportSetLucidAccountIdRequest : IRegistrationRequest
{
    [Required]
    public string LucidAccountId { get; set; } = default!;
}
