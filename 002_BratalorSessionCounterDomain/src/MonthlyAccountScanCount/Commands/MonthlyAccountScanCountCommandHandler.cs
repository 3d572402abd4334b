/*
 * Creates a monthly account scan count by building the aggregate from the command's identifier and
 * request and inserting it through the repository with the creating user's id. If the insert
 * raises ObjectAlreadyExistsException, it waits half a second and tries again, for at most five
 * attempts. The inserted model the repository returns is passed back to the caller.
 */
using System;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Infrastructure;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands;

public class MonthlyAccountScanCountCommandHandler : IMonthlyAccountScanCountCommandHandler
{
    private readonly IMonthlyAccountScanCountRepository monthlyAccountScanCountRepository;
    private readonly IMonthlyAccountScanCountReader monthlyAccountScanCountReader;

    public MonthlyAccountScanCountCommandHandler(IMonthlyAccountScanCountRepository monthlyAccountScanCountRepository,
        IMonthlyAccountScanCountReader monthlyAccountScanCountReader)
    {
        this.monthlyAccountScanCountRepository = monthlyAccountScanCountRepository;
        this.monthlyAccountScanCountReader = monthlyAccountScanCountReader;
    }

    public async Task<Models.MonthlyAccountScanCountModel> HandleAsync(
        MonthlyAccountScanCountCommand<MonthlyAccountScanCountCreateRequest> command)
    {
        // Only MonthId is checked here; ProgramId and Id are checked by the aggregate's setters
        // when it is built below.
        RequiredStringValidator.Validate(command.Identifier.MonthId, nameof(command.Identifier.MonthId));
        
        var insertTries = 0;
        while (true)
        {
            try
            {
                // Each attempt builds a fresh aggregate from the same identifier and request, so a
                // retry repeats the same insert with the same keys.
                var aggregate = new MonthlyAccountScanCountAggregate(command.Identifier,
                    command.Request);
                var model = await monthlyAccountScanCountRepository.InsertAsync(aggregate, command.CreatedByUserId)
                    .ConfigureAwait(false);
                return model;
            }
            catch (ObjectAlreadyExistsException)
            {
                // ReSharper disable once RedundantAssignment
                insertTries++;
                // The counter reaches 5 on the fifth failure, which is rethrown unchanged; the
                // first four failures each wait 0.5 seconds, 2 seconds in all, before looping.
                if (insertTries >= 5)
                {
                    throw;
                }

                await Task.Delay(TimeSpan.FromSeconds(0.5)).ConfigureAwait(false);
            }
        }
    }
}
