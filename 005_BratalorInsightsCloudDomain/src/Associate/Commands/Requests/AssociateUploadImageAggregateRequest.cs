/*
 * Hands the stored image, not the raw upload, to the aggregate and to the repository update.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests
{
    public class AssociateUploadImageAggregateRequest : IAssociateRequest
    {
        [Required]
        public MasterAndHtmlImageModel Image {get; set;}
    }
}
