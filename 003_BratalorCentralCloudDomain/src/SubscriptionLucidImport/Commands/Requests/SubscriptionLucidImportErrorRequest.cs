/*
 * Registration request carrying the required error details; the aggregate throws
 * ArgumentNullException if Error is null and otherwise copies it into a value object.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportErrorRequest : IRegistrationRequest
{
    [Required]
    public ErrorModel Error { get; set; } = default!;
}
