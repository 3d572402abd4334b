/*
 * Identifies one program run by its account id and its run id, and tags each id with the container
 * name of the model it refers to.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetByIdQuery
    {
        [Identifier(AccountModelDataContainer.ContainerName)]
        public string AccountId { get; set; }

        [Identifier(ProgramRunModelDataContainer.ContainerName)]
        public string Id { get; set; }
    }
}
