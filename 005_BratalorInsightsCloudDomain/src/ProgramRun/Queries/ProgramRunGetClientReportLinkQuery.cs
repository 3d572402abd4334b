/*
 * Names one program run by account id and run id for a client report link request, and tags both
 * ids with their models' container names.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetClientReportLinkQuery
    {
        [Identifier(AccountModelDataContainer.ContainerName)]
        public string AccountId { get; set; }

        [Identifier(ProgramRunModelDataContainer.ContainerName)]
        public string Id { get; set; }
    }
}
