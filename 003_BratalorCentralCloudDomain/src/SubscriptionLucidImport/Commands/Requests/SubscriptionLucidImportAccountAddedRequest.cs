/*
 * Registration request carrying the Lucid account id that was added; the id is marked Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportAccountAddedRequest : IRegistrationRequest
{
    [Required]
    public string LucidAccountId { get; set; } = default!;
}
