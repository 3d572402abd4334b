using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests;

/// <summary>
///     Request to add a new model of SubscriptionServiceCreditNetSuiteImport
/// </summary>
public partial class SubscriptionServiceCreditNetSuiteImportAddRequest
{
    /// <summary>
    ///     The enum status of the process or job that is occurring
    /// </summary>
    [Required]
    public SubscriptionServiceCreditNetSuiteImportStatusEnum Status { get; init; }

    /// <summary>
    ///     The userId for the request
    /// </summary>
    [MaxLength(64)]
    public string? UserId { get; init; }
    
}
