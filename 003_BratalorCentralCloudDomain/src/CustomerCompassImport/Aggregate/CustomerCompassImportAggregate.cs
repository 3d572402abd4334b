/*
 * Tracks one run of an import, and its reruns, as a small state machine. A new or rerun import
 * starts Running, may receive a CompassAccountId, and ends either Completed or Error. Each Apply
 * method checks the current Status first and throws InvalidOperationException when the import is
 * not Running. It then updates fields and the ImportMetricsEntity counters. Completing requires
 * CompassAccountId to be set beforehand, so the set-account request must come first.
 */
#nullable enable

using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Aggregate;

public class CustomerCompassImportAggregate : IAggregate
{
    private string id;

    private CustomerCompassImportAggregate()
    {
    }

    [Identifier("CustomerCompassImports")]
    public string Id
    {
        get => id!;
        private set
        {
            // Every assignment, including the one in the public constructor, passes the value
            // through RequiredStringValidator before storing it.
            RequiredStringValidator.Validate(value, nameof(Id));

            id = value;
        }
    }
    
    public DateTime CustomerLastModifiedDate { get; private set; }
    public string? CompassAccountId { get; private set; }
    public ProcessStatusEnum Status { get; private set; }
    public ErrorValueObject? Error { get; private set; }
    public DateTime StartDate { get; private set; }
    public DateTime? EndDate { get; private set; }
    public ImportMetricsEntity? Metrics { get; private set; }

    public CustomerCompassImportAggregate(CustomerCompassImportIdentifier identifier,
        CustomerCompassImportAddForAggregateRequest request)
    {
        Id = identifier.Id;
        CustomerLastModifiedDate = request.CustomerLastModifiedDate;
        CompassAccountId = null;
        Status = ProcessStatusEnum.Running;
        Error = null;
        StartDate = DateTime.UtcNow;
        EndDate = null;
        Metrics = new ImportMetricsEntity();
        // The first run is counted at creation, so no separate start request is needed.
        Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
    }
    
    /// <summary>
    /// A rerun resets the run state whatever the current Status, even while Running. It counts one
    /// more run, plus one forced run when Force is set.
    /// </summary>
    public void Apply(CustomerCompassImportRerunForAggregateRequest request)
    {
        CustomerLastModifiedDate = request.CustomerLastModifiedDate;
        CompassAccountId = null;
        Status = ProcessStatusEnum.Running;
        Error = null;
        StartDate = DateTime.UtcNow;
        EndDate = null;
        Metrics.Apply(new ImportMetricsIncrementRunCountRequest());

        if (request.Force)
        {
            Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
        }
    }
    
    public void Apply(CustomerCompassImportSetCompassAccountIdRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot change CompassAccountId if it is not running.");
        }
        
        RequiredStringValidator.Validate(request.CompassAccountId, nameof(request.CompassAccountId));
        
        // Can be overwritten any number of times while Running; each rerun clears it back to null.
        CompassAccountId = request.CompassAccountId; 
    }

    public void Apply(CustomerCompassImportCompletedRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot mark as completed if it is not running.");
        }

        if (string.IsNullOrEmpty(CompassAccountId))
        {
            throw new InvalidOperationException("Cannot mark as completed if CompassAccountId is not set.");
        }

        // EndDate is stamped with UTC now, while StartDate keeps the time of the latest start or
        // rerun.
        Status = ProcessStatusEnum.Completed;
        EndDate = DateTime.UtcNow;

        Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
    }

    public void Apply(CustomerCompassImportErrorRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot mark error if it is not running.");
        }

        // Status is checked before the null error, so a non-running import throws
        // InvalidOperationException even when the error is null.
        if (request.Error == null)
        {
            throw new ArgumentNullException(nameof(request.Error));
        }
        
        Status = ProcessStatusEnum.Error;
        EndDate = DateTime.UtcNow;
        Error = new ErrorValueObject(request.Error);

        Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
    }
}
