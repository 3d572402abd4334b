/*
 * Decides which customers' imports in four target systems need a rerun and runs those reruns. The
 * create handler starts an orchestration whose window ends now. Unless a full run is asked for,
 * the window starts from the last successful run. The process handler works through one slice of
 * that window. It first retries customers listed as unfinished, then reads one page of customers
 * in ascending order of last update, and passes each to ProcessAsync. ProcessAsync compares each
 * import's recorded customer date with the customer's own date, reruns the stale imports and adds
 * to the shared result counters and unfinished list. Rewind and terminate pass straight to the
 * repository.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Queries;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using DateFieldEnum = Bratalor.Chargify.Domain.Common.Models.DateFieldEnum;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;

/// <summary>
/// Carries customer changes to the systems a customer was imported into (Lucid, Pro, Compass, NetSuite): each
/// customer changed in the window whose import saw an older version of it has that import rerun. An import still
/// locked by a run in progress is left for the next pass (UnfinishedIds); a customer with nothing to rerun is
/// skipped.
/// </summary>
public class CustomerImportOrchestrationCommandHandler : ICustomerImportOrchestrationCommandHandler
{
    /// <summary>
    /// Each target system has a query handler, used to read its import and lock state, and a
    /// command handler, used to send the rerun.
    /// </summary>
    private readonly ICustomerImportOrchestrationRepository customerImportOrchestrationRepository;
    private readonly ICustomerImportOrchestrationQueryHandler customerImportOrchestrationQueryHandler;
    private readonly ICustomerQueryHandler customerQueryHandler;
    private readonly ICustomerLucidImportQueryHandler lucidImportQueryHandler;
    private readonly ICustomerLucidImportCommandHandler lucidImportCommandHandler;
    private readonly ICustomerProImportQueryHandler proImportQueryHandler;
    private readonly ICustomerProImportCommandHandler proImportCommandHandler;
    private readonly ICustomerCompassImportQueryHandler compassImportQueryHandler;
    private readonly ICustomerCompassImportCommandHandler compassImportCommandHandler;
    private readonly ICustomerNetSuiteImportQueryHandler netSuiteImportQueryHandler;
    private readonly ICustomerNetSuiteImportCommandHandler netSuiteImportCommandHandler;

    public CustomerImportOrchestrationCommandHandler(ICustomerImportOrchestrationRepository customerImportOrchestrationRepository,
        ICustomerImportOrchestrationQueryHandler customerImportOrchestrationQueryHandler, ICustomerQueryHandler customerQueryHandler,
        ICustomerLucidImportQueryHandler lucidImportQueryHandler, ICustomerLucidImportCommandHandler lucidImportCommandHandler,
        ICustomerProImportQueryHandler proImportQueryHandler, ICustomerProImportCommandHandler proImportCommandHandler,
        ICustomerCompassImportQueryHandler compassImportQueryHandler, ICustomerCompassImportCommandHandler compassImportCommandHandler,
        ICustomerNetSuiteImportQueryHandler netSuiteImportQueryHandler, ICustomerNetSuiteImportCommandHandler netSuiteImportCommandHandler)
    {
        this.customerImportOrchestrationRepository = customerImportOrchestrationRepository;
        this.customerImportOrchestrationQueryHandler = customerImportOrchestrationQueryHandler;
        this.customerQueryHandler = customerQueryHandler;
        this.lucidImportQueryHandler = lucidImportQueryHandler;
        this.lucidImportCommandHandler = lucidImportCommandHandler;
        this.proImportQueryHandler = proImportQueryHandler;
        this.proImportCommandHandler = proImportCommandHandler;
        this.compassImportQueryHandler = compassImportQueryHandler;
        this.compassImportCommandHandler = compassImportCommandHandler;
        this.netSuiteImportQueryHandler = netSuiteImportQueryHandler;
        this.netSuiteImportCommandHandler = netSuiteImportCommandHandler;
    }

    /// <summary>
    /// A full run checks every customer; an incremental run starts where the last successful run had checked all.
    /// </summary>
    public async Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationCreateRequest<CustomerImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
    {
        var input = new CustomerImportOrchestrationInputModel { CheckBefore = DateTime.UtcNow };
        // Comparing with true treats a null request, a null input and a Full that is null or false
        // all as an incremental run.
        if (command.Request?.Input?.Full != true)
        {
            try
            {
                var lastSuccessful = await customerImportOrchestrationQueryHandler.HandleAsync(new CustomerImportOrchestrationGetLastSuccessfulQuery(), cancellationToken).ConfigureAwait(false);
                // Progress is used first, and the last run's own start is the fallback. If both
                // are null, CheckOnOrAfter stays null and the run covers every customer.
                input.CheckOnOrAfter = lastSuccessful.Progress?.CheckedAllOnOrBefore ?? lastSuccessful.Input?.CheckOnOrAfter;
            }
            catch (ObjectNotFoundException)
            {
                // No earlier run: check every customer.
            }
        }

        // The window end was fixed when the input was built, so changes made after this moment
        // belong to a later run.
        return await customerImportOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// One page of changed customers (ascending by last change), after the imports left unfinished by the last pass.
    /// An unset window end is now; an unset start is the first customer.
    /// </summary>
    public async Task<CustomerImportOrchestrationProcessResultModel> HandleAsync(CustomerImportOrchestrationCommand<CustomerImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
    {
        var request = command.Request ?? throw new ArgumentNullException(nameof(command.Request));
        // The default DateTime counts as unset. An unset end is read once here, so the query and
        // CheckedAllOnOrBefore use the same instant.
        var checkOnOrBefore = request.CheckOnOrBefore == default ? DateTime.UtcNow : request.CheckOnOrBefore;
        // The previous value carries forward, so a page with no items keeps the last date rather
        // than clearing it.
        var result = new CustomerImportOrchestrationProcessResultModel { LatestProcessedLastModifiedDate = request.LatestProcessedLastModifiedDate };
        // Collects the ids of customers that have a locked import in this call, including
        // unfinished ids that are still locked.
        var unfinished = new List<string>();

        // Nothing is caught around the load by id, so an exception from loading one of these
        // customers ends the whole call.
        foreach (var customerId in request.UnfinishedIds ?? Enumerable.Empty<string>())
        {
            var customer = await customerQueryHandler.HandleAsync(new CustomerGetByIdQuery { Id = customerId }, cancellationToken).ConfigureAwait(false);
            // Retried customers add to the counters but leave LatestProcessedLastModifiedDate
            // unchanged; only page items set it.
            await ProcessAsync(customer, result, unfinished, cancellationToken).ConfigureAwait(false);
        }

        // The query filters and sorts on the same field in ascending order, so pages move forward
        // through the window. An unset start is sent as null, which leaves the lower bound open.
        var page = await customerQueryHandler.HandleAsync(new CustomerGetAllQuery
        {
            OrderBy = DateFieldEnum.UpdatedAt,
            DateField = DateFieldEnum.UpdatedAt,
            SortDirection = SortDirectionEnum.Asc,
            DateOnOrAfter = request.CheckOnOrAfter == default ? null : request.CheckOnOrAfter,
            DateOnOrBefore = checkOnOrBefore,
            PageParameters = new PageParametersModel { ContinuationToken = request.ContinuationToken },
        }, cancellationToken).ConfigureAwait(false);

        foreach (var customer in page.Items ?? Enumerable.Empty<CustomerModel>())
        {
            await ProcessAsync(customer, result, unfinished, cancellationToken).ConfigureAwait(false);
            // The value is set after the customer is processed, so it ends as the last item's
            // date, which is the page's latest. An item with no AggregateInfo sets it to null.
            result.LatestProcessedLastModifiedDate = customer.AggregateInfo?.LastModifiedDate;
        }

        result.ContinuationToken = page.ContinuationToken;
        // Whether more pages remain depends only on the page returning a continuation token.
        result.HasMore = page.ContinuationToken != null;
        // When nothing is left unfinished, the result holds null rather than an empty list.
        result.UnfinishedIds = unfinished.Any() ? unfinished : null;
        // The condition reads as (HasMore || any unfinished). For a window from T0 to T1: if a
        // page remains or a customer is locked, the result reports T0, because nothing past the
        // start is proven done. On the last page with nothing locked, it reports T1.
        result.CheckedAllOnOrBefore = result.HasMore || unfinished.Any() ? request.CheckOnOrAfter : checkOnOrBefore;
        return result;
    }

    public async Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
    {
        // Request is not null-checked here, unlike in the process handler.
        return await customerImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
    {
        return await customerImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Reruns each import of the customer that is older than the customer's last change.</summary>
    private async Task ProcessAsync(CustomerModel customer, CustomerImportOrchestrationProcessResultModel result, List<string> unfinished, CancellationToken cancellationToken)
    {
        // A customer with no AggregateInfo gets MinValue. Then seen >= modified holds for every
        // import, so none of them is rerun.
        var modified = customer.AggregateInfo?.LastModifiedDate ?? DateTime.MinValue;
        var id = customer.Id;
        // Reruns are queued rather than run at once, so all four checks read their state before
        // any import is changed.
        var reruns = new List<Func<Task<ProcessStatusEnum>>>();
        var locked = false;

        // This local function captures modified, reruns and locked. The four calls below differ
        // only in the lambdas they pass for loading, projecting state, rerunning with an eTag and
        // reading the status.
        async Task Check<TModel>(Func<Task<TModel>> load, Func<TModel, (DateTime Seen, bool Locked, string ETag)> state, Func<string, Task<TModel>> rerun, Func<TModel, ProcessStatusEnum> status)
        {
            TModel import;
            try
            {
                import = await load().ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                // A customer with no import in this system needs nothing there.
                return;
            }

            var (seen, isLocked, eTag) = state(import);
            // An import that saw T5 when the customer changed at T5 is current. One that saw T4 is
            // stale.
            if (seen >= modified) return;
            // A locked import is not rerun now, but it marks the customer as unfinished. Other
            // stale, unlocked imports of the same customer are still queued.
            if (isLocked) locked = true;
            else reruns.Add(async () => status(await rerun(eTag).ConfigureAwait(false)));
        }

        // The eTag from the loaded import goes into the rerun identifier together with the
        // customer id. The same pattern repeats for Pro, Compass and NetSuite.
        await Check(() => lucidImportQueryHandler.HandleAsync(new CustomerLucidImport.Queries.CustomerLucidImportGetByIdQuery { Id = id }, cancellationToken), m => (m.CustomerLastModifiedDate, m.Locked, m.ETag),
            eTag => lucidImportCommandHandler.HandleAsync(new CustomerLucidImportCommand<CustomerLucidImportRerunRequest>(new CustomerLucidImport.Commands.CustomerLucidImportIdentifier(id, eTag), new CustomerLucidImportRerunRequest()), cancellationToken), m => m.Status).ConfigureAwait(false);
        await Check(() => proImportQueryHandler.HandleAsync(new CustomerProImport.Queries.CustomerProImportGetByIdQuery { Id = id }, cancellationToken), m => (m.CustomerLastModifiedDate, m.Locked, m.ETag),
            eTag => proImportCommandHandler.HandleAsync(new CustomerProImportCommand<CustomerProImportRerunRequest>(new CustomerProImport.Commands.CustomerProImportIdentifier(id, eTag), new CustomerProImportRerunRequest()), cancellationToken), m => m.Status).ConfigureAwait(false);
        await Check(() => compassImportQueryHandler.HandleAsync(new CustomerCompassImport.Queries.CustomerCompassImportGetByIdQuery { Id = id }, cancellationToken), m => (m.CustomerLastModifiedDate, m.Locked, m.ETag),
            eTag => compassImportCommandHandler.HandleAsync(new CustomerCompassImportCommand<CustomerCompassImportRerunRequest>(new CustomerCompassImport.Commands.CustomerCompassImportIdentifier(id, eTag), new CustomerCompassImportRerunRequest()), cancellationToken), m => m.Status).ConfigureAwait(false);
        await Check(() => netSuiteImportQueryHandler.HandleAsync(new CustomerNetSuiteImport.Queries.CustomerNetSuiteImportGetByIdQuery { Id = id }, cancellationToken), m => (m.CustomerLastModifiedDate, m.Locked, m.ETag),
            eTag => netSuiteImportCommandHandler.HandleAsync(new CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunRequest>(new CustomerNetSuiteImport.Commands.CustomerNetSuiteImportIdentifier(id, eTag), new CustomerNetSuiteImportRerunRequest()), cancellationToken), m => m.Status).ConfigureAwait(false);

        if (locked)
        {
            // The id is added even when other reruns of this customer go ahead, so the next pass
            // reloads it and checks the locked import again.
            unfinished.Add(id);
        }

        if (!reruns.Any())
        {
            // A customer that is locked and has no reruns adds to no counter. It is only listed as
            // unfinished.
            if (!locked) result.SkippedCount++;
            return;
        }

        var failed = false;
        // Reruns run one after another, and a failed one does not stop the rest.
        foreach (var rerun in reruns)
        {
            try
            {
                // A status of Error marks the customer as failed. So do the three exception types
                // caught below. Any other exception leaves ProcessAsync and ends the whole call.
                failed |= await rerun().ConfigureAwait(false) == ProcessStatusEnum.Error;
            }
            catch (Exception e) when (e is InvalidOperationException or ObjectNotFoundException or OptimisticConcurrencyException)
            {
                failed = true;
            }
        }

        // One count is added per customer, not per import. A customer with two reruns, one of them
        // an Error, adds 1 to ErrorCount and nothing to CompletedCount.
        if (failed) result.ErrorCount++;
        else result.CompletedCount++;
    }
}
