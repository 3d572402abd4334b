/*
 * Request that names a target system and an uploaded file. TargetSystemId is [Required], while the
 * File stream model may be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

public class CustomerUploadClientsRequest : ICustomerRequest, IAggregateRequest
{
    [Required]
    public string TargetSystemId { get; set; }
    public FileStreamModel File { get; set; }
}
