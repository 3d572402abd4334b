/*
 * Holds the uploaded file stream; the handler rejects files over 6,000,000 bytes before storing
 * it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests
{
    public class AssociateUploadImageRequest : IAssociateRequest
    {
        [Required]
        public FileStreamModel File {get; set;}
    }
}
