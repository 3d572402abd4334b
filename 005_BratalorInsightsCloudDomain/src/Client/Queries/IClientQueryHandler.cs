/*
 * Declares the full set of client read operations as HandleAsync overloads, each selected by its
 * query type. They cover lookups by id, by remote client and by email, detailed and
 * remote-detailed views, paged listings and event histories, and a count and an Excel export. They
 * also cover program runs, questionnaires, the scans page, scan shortcuts, scan products and a
 * client token. Some overloads share a query type with IClientReader but return a different type,
 * as the count does.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Queries
{
    public interface IClientQueryHandler
    {
        Task<ClientModel> HandleAsync(ClientGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<ClientModel> HandleAsync(ClientGetByRemoteClientQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Linked clients come back as an unpaged sequence of ClientLinkedClientModel.
        /// </summary>
        Task<IEnumerable<ClientLinkedClientModel>> HandleAsync(ClientGetLinkedClientsQuery query, CancellationToken cancellationToken = default);
        Task<ClientWithDetailsModel> HandleAsync(ClientGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<ClientWithRemoteDetailsModel> HandleAsync(ClientGetByIdWithRemoteDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientWithDetailsModel>> HandleAsync(ClientGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventModel>> HandleAsync(ClientGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ClientGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a bare long, whereas IClientReader answers the same ClientGetCountQuery with a
        /// CountResultModel.
        /// </summary>
        Task<long> HandleAsync(ClientGetCountQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns raw file bytes, the same output type that IClientExcelWriter produces from
        /// ClientWithDetailsModel items.
        /// </summary>
        Task<byte[]> HandleAsync(ClientGetExcelFileQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Reports whether an email is available, as a ClientEmailAvailableModel.
        /// </summary>
        Task<ClientEmailAvailableModel> HandleAsync(ClientGetEmailAvailableQuery query, CancellationToken cancellationToken = default);
        Task<ClientModel> HandleAsync(ClientGetByEmailQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ProgramModel>> HandleAsync(ClientGetAvailableProgramsQuery query, CancellationToken cancellationToken = default);
        Task<ClientScansPageModel> HandleAsync(ClientGetScansPageQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Received pending remote runs come grouped under account summaries. The sent ones on the
        /// next line are a flat list of runs with program names.
        /// </summary>
        Task<IEnumerable<AccountSummaryWithProgramRunsModel>> HandleAsync(ClientGetReceivedPendingRemoteProgramRunsQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ProgramRunWithProgramNameModel>> HandleAsync(ClientGetSentPendingRemoteProgramRunsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Started runs, both local and remote, are paged. The summary variant below returns an
        /// unpaged sequence of account summaries with program runs instead.
        /// </summary>
        Task<PagedResult<ProgramRunWithProgramNameModel>> HandleAsync(ClientGetStartedProgramRunsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProgramRunWithProgramNameModel>> HandleAsync(ClientGetStartedRemoteProgramRunsQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<AccountSummaryWithProgramRunsModel>> HandleAsync(ClientGetStartedProgramRunsSummaryQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ClientAvailableQuestionnaireModel>> HandleAsync(ClientGetAvailableQuestionnairesQuery query, CancellationToken cancellationToken = default);
        Task<ClientClientTokenModel> HandleAsync(ClientGetClientTokenQuery query, CancellationToken cancellationToken = default);
        Task<ClientScanShortcutsModel> HandleAsync(ClientGetScanShortcutsQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ClientScanProductsModel>> HandleAsync(ClientGetScanProductsQuery query, CancellationToken cancellationToken = default);
    }
}
