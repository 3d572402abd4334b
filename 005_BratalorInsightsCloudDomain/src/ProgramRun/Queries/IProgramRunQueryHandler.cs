/*
 * Declares the program run query side as fifteen HandleAsync overloads, each selected by the type
 * of the query object passed. Results range from single models and paged lists to a raw long count
 * and a byte array for the file query. ProgramRunReportLinkModel is returned by two overloads, one
 * for the report link query and one for the client report link query. Every overload takes an
 * optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public interface IProgramRunQueryHandler
    {
        Task<ProgramRunModel> HandleAsync(ProgramRunGetLastQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunModel> HandleAsync(ProgramRunGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunWithInvitationDetails> HandleAsync(ProgramRunGetWithInvitationDetailsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ProgramRunModel>> HandleAsync(ProgramRunGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns a bare long, whereas IProgramRunReader answers the same ProgramRunGetCountQuery
        /// with a CountResultModel.
        /// </summary>
        Task<long> HandleAsync(ProgramRunGetCountQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ProgramRunWithDetailsModel>> HandleAsync(ProgramRunGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the file as a byte array, the same output type as
        /// IProgramRunExcelWriter.GetFileAsBytes.
        /// </summary>
        Task<byte[]> HandleAsync(ProgramRunGetExcelFileQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunReportLinkModel> HandleAsync(ProgramRunGetReportLinkQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunRemoteScanInviteLinkModel> HandleAsync(ProgramRunGetRemoteScanInviteLinkQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunReportLinkModel> HandleAsync(ProgramRunGetClientReportLinkQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunReportBusinessProfileDistributorInfoDetailsModel> HandleAsync(ProgramRunReportBusinessProfileDistributorInfoDetailsQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunReportAccountModel> HandleAsync(ProgramRunReportAccountQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunProgramRunTokenModel> HandleAsync(ProgramRunGetProgramRunTokenQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns ClientClientTokenModel, a type drawn from the Client models namespace rather
        /// than the ProgramRun one.
        /// </summary>
        Task<ClientClientTokenModel> HandleAsync(ProgramRunGetClientTokenQuery query, CancellationToken cancellationToken = default);

        Task<ProgramRunEmailAvailableModel> HandleAsync(ProgramRunGetEmailAvailableQuery query, CancellationToken cancellationToken = default);
    }
}
