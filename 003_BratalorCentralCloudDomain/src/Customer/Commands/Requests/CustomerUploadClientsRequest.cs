using System.ComponentModel.DataAnnotations;
using SyroRix.CloudCore.Domain.Models;
using SyroRix.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

/// <summary>
/// TargetSystemId is required; File is not marked required.
/// </summary>
public class CustomerUploadClientsRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public string TargetSystemId { get; set; }
    public FileStreamModel File { get; set; }
}
