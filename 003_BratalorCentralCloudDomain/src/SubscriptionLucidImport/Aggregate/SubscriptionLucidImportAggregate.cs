/*
 * Holds the state of one subscription Lucid import run, changed only through its public
 * constructor and Apply overloads. Creating or rerunning it puts it in Running with a fresh start
 * time and raises the run count. While Running, a Lucid account id can be set, after which the run
 * can be marked Completed, or it can be marked Error at any point. Both end states stamp EndDate
 * and raise a matching metric, and only a rerun makes the import Running again. Id and CustomerId
 * go through RequiredStringValidator on every set.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Aggregate;

public class SubscriptionLucidImportAggregate : IAggregate
{
    string customerId;
    string id;

    /// <summary>
    /// Private and empty, so outside code can only create an aggregate through the public
    /// constructor that starts a run.
    /// </summary>
    SubscriptionLucidImportAggregate()
    {
    }

    [Identifier("SubscriptionLucidImports")]
    public string Id
    {
        get { return id; }
        private set
        {
            RequiredStringValidator.Validate(value, nameof(Id));
            id = value;
        }
    }

    public DateTime SubscriptionLastModifiedDate { get; private set; }

    public string CustomerId
    {
        get => customerId;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(CustomerId));
            customerId = value;
        }
    }

    public ProcessStatusEnum Status { get; private set; }
    public ErrorValueObject Error { get; private set; }
    public DateTime StartDate { get; private set; }
    public DateTime? EndDate { get; private set; }
    public string LucidAccountId { get; private set; }
    public ImportMetricsEntity Metrics { get; private set; }

    public SubscriptionLucidImportAggregate(
        SubscriptionLucidImportIdentifier identifier,
        SubscriptionLucidImportAddForAggregateRequest request)
    {
        // Id and CustomerId go through their validating setters first, so an invalid value throws
        // before any other state is set; metrics start fresh with the run count raised once.
        Id = identifier.Id;
        CustomerId = request.CustomerId;
        SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
        Status = ProcessStatusEnum.Running;
        Error = null;
        StartDate = DateTime.UtcNow;
        EndDate = null;
        LucidAccountId = null;
        Metrics = new ImportMetricsEntity();
        Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
    }

    /// <summary>
    /// Restarts the run in place whatever the current status, clearing the account id, error and
    /// end date, so completing again needs a new account id. Metrics are kept, so counts add up
    /// across runs; Force also raises the force-run count.
    /// </summary>
    public void Apply(SubscriptionLucidImportRerunForAggregateRequest request)
    {
        CustomerId = request.CustomerId;
        SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
        LucidAccountId = null;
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

    public void Apply(SubscriptionLucidImportSetLucidAccountIdRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot change lucid account id if it is not running.");
        }

        RequiredStringValidator.Validate(request.LucidAccountId, nameof(request.LucidAccountId));

        LucidAccountId = request.LucidAccountId;
    }

    public void Apply(SubscriptionLucidImportCompletedRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot mark as completed if it is not running.");
        }

        // Both starting paths reset LucidAccountId to null, so SetLucidAccountId must be applied
        // after the latest start or rerun before completion succeeds.
        if (string.IsNullOrEmpty(LucidAccountId))
        {
            throw new InvalidOperationException("Cannot mark as completed if LucidAccountId is not set.");
        }

        Status = ProcessStatusEnum.Completed;
        EndDate = DateTime.UtcNow;
        Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
    }

    public void Apply(SubscriptionLucidImportErrorRequest request)
    {
        if (Status != ProcessStatusEnum.Running)
        {
            throw new InvalidOperationException("Cannot mark error if it is not running.");
        }

        if (request.Error == null)
        {
            throw new ArgumentNullException(nameof(Error));
        }

        Status = ProcessStatusEnum.Error;
        EndDate = DateTime.UtcNow;
        Error = new ErrorValueObject(request.Error);
        Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
    }
}
