/*
 * Input that sets the complete list of withheld item ids for one question and result.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests
{
    public class ContraindicationChangeContraindicationItemsRequest: IContraindicationRequest
    {
        [Required]
        public string QuestionId { get; set; }

        [Required]
        public string Result { get; set; }

        /// <summary>
        /// Null or empty means that every existing contraindication for that question and result is
        /// removed.
        /// </summary>
        public IEnumerable<string> WithheldItemIds { get; set; }
    }
}
