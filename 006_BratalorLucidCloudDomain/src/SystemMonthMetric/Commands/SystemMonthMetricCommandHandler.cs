/*
 * Turns month-metric commands into repository calls. Adding checks the request and the Id, builds
 * a new aggregate and inserts it. Removing deletes by identifier. Changing loads the stored
 * aggregate, applies the request to it and writes the load result back. Remove and change both set
 * the identifier's ETag to null first, which changes the command object the caller passed in.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Infrastructure;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands
{
    public class SystemMonthMetricCommandHandler : ISystemMonthMetricCommandHandler
    {
        private readonly ISystemMonthMetricRepository systemMonthMetricRepository;

        public SystemMonthMetricCommandHandler(ISystemMonthMetricRepository systemMonthMetricRepository)
        {
            this.systemMonthMetricRepository = systemMonthMetricRepository;
        }

        public async Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricCommand<SystemMonthMetricAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            // The Id must be exactly what MonthIdCalculator.Calculate returns for the request's
            // Year and Month. This keeps Id, Year and Month of a stored record in agreement, so
            // one month cannot be added under another month's Id.
            if (command.Identifier.Id != MonthIdCalculator.Calculate(command.Request.Year, command.Request.Month))
                throw new InvalidOperationException("Id must match the Year and Month");
            var aggregate = new SystemMonthMetricAggregate(command.Identifier, command.Request);
            return await systemMonthMetricRepository.InsertAsync(
                aggregate,
                command.CreatedByUserId,
                cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task HandleAsync(SystemMonthMetricCommand<SystemMonthMetricRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            // With the ETag set to null, any value the caller supplied plays no part in the delete
            // call.
            command.Identifier.ETag = null;
            await systemMonthMetricRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }

        public async Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricCommand<SystemMonthMetricChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));
            command.Identifier.ETag = null;
            // The load must come first: Apply works on the loaded aggregate, and UpdateAsync
            // receives the whole load result rather than just the aggregate.
            var loadResult = await systemMonthMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            loadResult.Aggregate.Apply(command.Request);
            return await systemMonthMetricRepository.UpdateAsync(
                loadResult,
                command.CreatedByUserId,
                cancellationToken: cancellationToken).ConfigureAwait(false);
        }
    }
}
