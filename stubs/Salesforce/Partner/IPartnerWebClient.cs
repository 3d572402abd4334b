// Stand-in for the Salesforce service (Bratalor.Salesforce.Domain client): partner calls.
using Bratalor.Salesforce.Domain.Partner.Commands;
using Bratalor.Salesforce.Domain.Partner.Commands.Requests;
using Bratalor.Salesforce.Domain.Partner.Models;
using Bratalor.Salesforce.Domain.Partner.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Salesforce.Domain.Partner;

public interface IPartnerWebClient
{
    Task<PartnerModel> HandleAsync(PartnerGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<PartnerSummaryModel>> HandleAsync(PartnerGetAllSummariesQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<PartnerSummaryWithAccountSummaryModel>> HandleAsync(PartnerGetAllWithChargifyCustomerIdQuery query, CancellationToken cancellationToken = default);

    Task HandleAsync(PartnerCommand<PartnerChangeSyncedToChargifyRequest> command, CancellationToken cancellationToken = default);

    Task HandleAsync(PartnerCommand<PartnerChangePaymentRequest> command, CancellationToken cancellationToken = default);
}
