/*
 * Handles add, change and remove commands for month account metrics by validating input and
 * calling the repository. Add builds a new aggregate and inserts it. Change loads the aggregate,
 * applies the request and updates it. Remove deletes by identifier.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Aggregate;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;

public class MonthAccountMetricCommandHandler : IMonthAccountMetricCommandHandler
{
    private readonly IMonthAccountMetricRepository monthAccountMetricRepository;

    public MonthAccountMetricCommandHandler(IMonthAccountMetricRepository monthAccountMetricRepository)
    {
        this.monthAccountMetricRepository = monthAccountMetricRepository;
    }

    /// <summary>
    /// Checks run in this order: the request is not null, both identifier strings are valid, and
    /// MonthId equals the value MonthIdCalculator derives from the request's Year and Month. Any
    /// failure throws before anything is stored.
    /// </summary>
    public async Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricCommand<MonthAccountMetricAddRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        RequiredStringValidator.Validate(command.Identifier.MonthId, "MonthId");
        RequiredStringValidator.Validate(command.Identifier.Id, "Id");

        if (command.Identifier.MonthId != MonthIdCalculator.Calculate(command.Request.Year, command.Request.Month))
        {
            throw new InvalidOperationException("MonthId must match the Year and Month");
        }

        MonthAccountMetricAggregate monthAccountMetricAggregate = new(command.Identifier, command.Request);
        var model = await monthAccountMetricRepository.InsertAsync(monthAccountMetricAggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        return model;
    }

    public async Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricCommand<MonthAccountMetricChangeRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        // Clears any ETag the caller supplied, so the repository receives an identifier without
        // one.
        command.Identifier.ETag = null;

        // LoadAsync, Apply and UpdateAsync share the same loadResult, so the update writes the
        // aggregate that was loaded and changed.
        var loadResult = await monthAccountMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        loadResult.Aggregate.Apply(command.Request);
        var model = await monthAccountMetricRepository.UpdateAsync(loadResult, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        return model;
    }

    /// <summary>
    /// The request is only null-checked; deletion uses the identifier alone, with its ETag also
    /// cleared.
    /// </summary>
    public async Task HandleAsync(MonthAccountMetricCommand<MonthAccountMetricRemoveRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException("Request");
        }

        command.Identifier.ETag = null;

        await monthAccountMetricRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
    }
}
