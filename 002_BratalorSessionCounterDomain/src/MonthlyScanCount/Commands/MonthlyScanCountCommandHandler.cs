/*
 * Creates or updates a program's monthly scan count record from one create request. It reads the
 * record by id and inserts a new aggregate when none is found. Otherwise it loads, applies and
 * updates the stored aggregate, and the repository returns the resulting model. An already-exists
 * error restarts the whole read-then-write cycle after a pause, up to five attempts.
 */
using System;
using System.Threading.Tasks;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Queries;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;

public class MonthlyScanCountCommandHandler : IMonthlyScanCountCommandHandler
{
    private readonly IMonthlyScanCountRepository monthlyScanCountRepository;
    private readonly IMonthlyScanCountReader monthlyScanCountReader;

    public MonthlyScanCountCommandHandler(
        IMonthlyScanCountRepository monthlyScanCountRepository,
        IMonthlyScanCountReader monthlyScanCountReader)
    {
        this.monthlyScanCountRepository = monthlyScanCountRepository;
        this.monthlyScanCountReader = monthlyScanCountReader;
    }

    public async Task<MonthlyScanCountModel> HandleAsync(MonthlyScanCountCommand<MonthlyScanCountCreateRequest> command)
    {
        // Counts already-exists failures across passes of the loop.
        int insertTries = 0;

        while (true)
        {
            try
            {
                MonthlyScanCountModel result = null;

                try
                {
                    result = await this.monthlyScanCountReader.HandleAsync(new MonthlyScanCountGetByIdQuery
                    {
                        Id = command.Identifier.Id,
                        ProgramId = command.Identifier.ProgramId
                    }).ConfigureAwait(false);
                }
                catch (ObjectNotFoundException)
                {
                    // A not-found exception from the reader is treated like a null result and
                    // sends control to the insert path.
                    result = null;
                }

                if (result == null)
                {
                    var aggregate =
                        new MonthlyScanCountAggregate(command.Identifier, command.Request);
                    var model = await this.monthlyScanCountRepository.InsertAsync(aggregate, command.CreatedByUserId)
                        .ConfigureAwait(false);

                    return model;
                }
                else
                {
                    // Loads the aggregate from the repository instead of reusing the read model,
                    // so Apply and UpdateAsync work on the repository's own instance.
                    var aggregate = await this.monthlyScanCountRepository.LoadAsync(new MonthlyScanCountIdentifier
                    {
                        Id = command.Identifier.Id,
                        ProgramId = command.Identifier.ProgramId
                    }).ConfigureAwait(false);

                    aggregate.Aggregate.Apply(command.Request);

                    var model = await this.monthlyScanCountRepository
                        .UpdateAsync(aggregate, command.CreatedByUserId).ConfigureAwait(false);

                    return model;
                }
            }

            catch (ObjectAlreadyExistsException)
            {
                // Catches the exception from either branch; the next pass reads again, so a record
                // that appeared in the meantime takes the update path. The first four failures
                // each wait half a second, and the fifth is rethrown, about two seconds of waiting
                // in all. Any other exception leaves at once.
                insertTries++;
                if (insertTries >= 5) throw;

                await Task.Delay(TimeSpan.FromSeconds(.5)).ConfigureAwait(false);
            }
        }
    }
}
