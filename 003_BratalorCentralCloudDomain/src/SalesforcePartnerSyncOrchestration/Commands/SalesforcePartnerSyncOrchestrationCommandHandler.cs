/*
 * Links Salesforce partners to Chargify customers in time-boxed batches, and passes orchestration
 * create, rewind and terminate commands straight to the repository. A process command creates an
 * empty result, then ProcessAsync pages through partners not yet synced to Chargify, starting
 * after the input's partner id, and calls ProcessPartnerAsync for each one. ProcessPartnerAsync
 * confirms the partner's Chargify customer exists, writes the partner id onto that customer, then
 * flags the partner as synced. The result counts updated and skipped partners and records the last
 * partner handled. Its HasMore flag tells whether the batch stopped at the time limit or reached
 * the last page.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Salesforce.Domain.Partner;
using Bratalor.Salesforce.Domain.Partner.Commands;
using Bratalor.Salesforce.Domain.Partner.Commands.Requests;
using Bratalor.Salesforce.Domain.Partner.Models;
using Bratalor.Salesforce.Domain.Partner.Queries;
using Bratalor.Lucid.WebClient.Domain.Client;

public class SalesforcePartnerSyncOrchestrationCommandHandler : ISalesforcePartnerSyncOrchestrationCommandHandler
{
    private readonly ISalesforcePartnerSyncOrchestrationRepository salesforcePartnerSyncOrchestrationRepository;
    private readonly ISalesforcePartnerSyncOrchestrationQueryHandler salesforcePartnerSyncOrchestrationQueryHandler;
    /// <summary>
    /// Writes the Salesforce partner id onto the Chargify customer.
    /// </summary>
    private readonly ICustomerCommandHandler customerCommandHandler;
    /// <summary>
    /// Used only to confirm that the Chargify customer exists before it is changed.
    /// </summary>
    private readonly ICustomerQueryHandler customerQueryHandler;
    /// <summary>
    /// Used both to list unsynced partners and to set a partner's synced flag.
    /// </summary>
    private readonly IPartnerWebClient partnerWebClient;
    private readonly IEmailer emailer;

    public SalesforcePartnerSyncOrchestrationCommandHandler(ISalesforcePartnerSyncOrchestrationRepository salesforcePartnerSyncOrchestrationRepository,
                                                            ISalesforcePartnerSyncOrchestrationQueryHandler salesforcePartnerSyncOrchestrationQueryHandler,
                                                            ICustomerCommandHandler customerCommandHandler,
                                                            ICustomerQueryHandler customerQueryHandler,
                                                            IPartnerWebClient partnerWebClient,
                                                            IEmailer emailer,
                                                            IClientWebClient lucidClientWebClient)
    {
        this.salesforcePartnerSyncOrchestrationRepository = salesforcePartnerSyncOrchestrationRepository;
        this.salesforcePartnerSyncOrchestrationQueryHandler = salesforcePartnerSyncOrchestrationQueryHandler;
        this.customerCommandHandler = customerCommandHandler;
        this.customerQueryHandler = customerQueryHandler;
        this.partnerWebClient = partnerWebClient;
        this.emailer = emailer;
    }

    /// <summary>
    /// Create, rewind and terminate go straight to the repository, which returns the orchestration
    /// model; no partner work runs in these overloads.
    /// </summary>
    public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationCreateRequest<OrchestrationCreateWithoutInputRequest>> command, CancellationToken cancellationToken = default)
    {
        return await salesforcePartnerSyncOrchestrationRepository.CreateAsync(command.Request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
    {
        return await salesforcePartnerSyncOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
    {
        return await salesforcePartnerSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Runs one batch and returns its counts. Any exception from the partner calls, other than a
    /// missing customer, propagates to the caller, and no result is returned.
    /// </summary>
    public async Task<SalesforcePartnerSyncOrchestrationProcessResultModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<SalesforcePartnerSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
    {
        var processResult = new SalesforcePartnerSyncOrchestrationProcessResultModel();

        var input = command.Request.Input;

        await ProcessAsync(
            input,
            processResult,
            cancellationToken).ConfigureAwait(false);

        return processResult;
    }

    /// <summary>
    /// Pages through partners with SyncedToChargify false and returns when the pages run out or the
    /// time limit is passed. The check runs before each partner, so the partner that finds the
    /// limit passed is not processed. Example: if 10 minutes 5 seconds have elapsed when partner
    /// 1,501 of the first page is reached, the method returns with HasMore true, Updated plus
    /// Skipped equal to 1,500, and LastProcessPartnerId holding the id of partner 1,500.
    /// </summary>
    private async Task ProcessAsync(
        SalesforcePartnerSyncOrchestrationInputModel input,
        SalesforcePartnerSyncOrchestrationProcessResultModel processResult,
        CancellationToken cancellationToken = default)
    {
        // Stopwatch and cut off to avoid azure function timeout
        var stopwatch = Stopwatch.StartNew();
        // 10 minutes staying well clear of the 30 minutes from Function
        var maxMinutes = 10;
        // The cutoff is 10 minutes as a TimeSpan, compared with the stopwatch before each partner.
        var cutoff = TimeSpan.FromMinutes(maxMinutes);

        // A null token requests the first page; each later page uses the token that the previous
        // page returned.
        string continuationToken = null;
        do
        {
            // Each call asks for up to 2000 partners still marked unsynced, after the input's
            // AfterPartnerId.
            var result = await partnerWebClient.HandleAsync(new PartnerGetAllWithChargifyCustomerIdQuery
            {
                SyncedToChargify = false,
                AfterId = input.AfterPartnerId,
                PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 2000
                }
            }, cancellationToken).ConfigureAwait(false);

            // An empty or null page does not end the loop; only a null continuation token stops
            // it.
            if (result.Items != null && result.Items.Any())
            {
                foreach (var partner in result.Items)
                {
                    if (stopwatch.Elapsed > cutoff)
                    {
                        // The limit is ignored until a non-empty partner id has been recorded, so
                        // a batch that starts past the cutoff still handles at least one partner
                        // instead of returning with nothing done.
                        if (!string.IsNullOrEmpty(processResult.LastProcessPartnerId))
                        {
                            processResult.HasMore = true;
                            return;
                        }
                    }
                    var updated = await ProcessPartnerAsync(partner, cancellationToken).ConfigureAwait(false);

                    // Recorded whether the partner was updated or skipped, so skipped partners
                    // also move the last-processed id forward.
                    processResult.LastProcessPartnerId = partner.Id;
                    if (updated)
                    {
                        processResult.Updated++;
                    }
                    else
                    {
                        processResult.Skipped++;
                    }
                }
            }

            // Reaching the last page clears HasMore, which the constructor set to true; when no
            // partners are listed at all, this is the only place it changes.
            if (result.ContinuationToken == null){
                processResult.HasMore = false;
                break;
            }
            continuationToken = result.ContinuationToken;
        } while (continuationToken != null);
    }

    /// <summary>
    /// Returns true only when both the customer and the partner were written; false means the
    /// partner was skipped with nothing written. Skipped partners keep SyncedToChargify false, so
    /// later listings can return them again.
    /// </summary>
    private async Task<bool> ProcessPartnerAsync(PartnerSummaryWithAccountSummaryModel partner, CancellationToken cancellationToken = default)
    {
        // Skip this partner if it has no account summary
        // Or no has no chargify customerId
        if (partner?.AccountSummary?.ChargifyCustomerId == null)
        {
            return false;
        }

        // A partner without an id cannot be written onto the customer or flagged, so it is
        // skipped.
        if (string.IsNullOrEmpty(partner?.Id))
        {
            return false;
        }

        // Check if the customer exists already (it may not because the batch was stopped midway without updating the hasSyncedToChargify flag)
        try
        {
            // The lookup result is not used; the call only proves the customer exists, turning a
            // missing customer into a skip instead of a failed update.
            var customer = await customerQueryHandler.HandleAsync(new CustomerGetByIdQuery{ Id = partner.AccountSummary.ChargifyCustomerId }, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        catch(ObjectNotFoundException)
        {
            // Only ObjectNotFoundException becomes a skip; any other failure propagates and ends
            // the batch.
            return false;
        }

        // 3. Update the customer in chargify with the reference id
        await customerCommandHandler.HandleAsync(
            new CustomerCommand<CustomerChangeSalesforcePartnerIdRequest>(
                new CustomerIdentifier(partner.AccountSummary.ChargifyCustomerId),
                new CustomerChangeSalesforcePartnerIdRequest
                {
                    SalesforcePartnerId = partner.Id
                }), cancellationToken).ConfigureAwait(false);

        // 4. Update the flag in the Salesforce partner record indicating it has been synced to Chargify
        await partnerWebClient.HandleAsync(
            new PartnerCommand<PartnerChangeSyncedToChargifyRequest>(
                new PartnerIdentifier { Id = partner.Id },
                new PartnerChangeSyncedToChargifyRequest
                {
                    SyncedToChargify = true
                }), cancellationToken).ConfigureAwait(false);

        // Reached only after both writes. The customer is written first, so a failure before the
        // flag update leaves the partner in the unsynced listing for a later run; setting the flag
        // first would drop it from that listing.
        return true;
    }
}
