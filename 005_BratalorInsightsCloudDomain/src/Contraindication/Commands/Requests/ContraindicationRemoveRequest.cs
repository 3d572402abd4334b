/*
 * Carries no data; the record to delete is named entirely by the command's identifier.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands.Requests
{
    public class ContraindicationRemoveRequest: IContraindicationRequest
    {
        public ContraindicationRemoveRequest()
        {
        }
    }
}
