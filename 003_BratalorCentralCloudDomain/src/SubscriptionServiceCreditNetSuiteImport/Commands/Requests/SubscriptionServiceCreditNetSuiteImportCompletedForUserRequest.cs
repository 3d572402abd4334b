using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;

/// <summary>
///     Request to handle completed user request
/// </summary>
public partial class SubscriptionServiceCreditNetSuiteImportCompletedForUserRequest
{
    /// <summary>
    ///     The userId of the user with a completed job
    /// </summary>
    [Required]
    [MaxLength(64)]
    public string CompletedUserId { get; init; }
}
