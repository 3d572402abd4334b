/*
 * Read model for a stored contraindication: Id, ETag and AggregateInfo for IAggregateModel, plus
 * the required question id, result and withheld item id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Models
{
    public class ContraindicationModel: IAggregateModel
    {
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string QuestionId { get; set; }

        [Required]
        public string Result { get; set; }

        [Required]
        public string WithheldItemId { get; set; }
    }



}
