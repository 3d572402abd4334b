/*
 * Reads appointments from the Insights store and persists them through the generic aggregate
 * repository. The get-all handler lets InsightsReading.Find apply the query's convention filters.
 * On top of those it applies a predicate for the fields the convention cannot express, and then a
 * sort chosen from the query.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Appointment.Aggregate;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Appointment.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;
using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Appointment;

public class AppointmentReader : IAppointmentReader
{
    private readonly InsightsStore store;

    public AppointmentReader(InsightsStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// QueryFilter.GetById looks the appointment up in the store by the query's id.
    /// </summary>
    public Task<AppointmentModel> HandleAsync(AppointmentGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AppointmentModel>(store, query));

    /// <summary>
    /// The convention's filters, then those it cannot read: the owner's appointments (no associate) under the
    /// associate id "owner", the id to leave out, the has-date and payment flags, and the sort.
    /// </summary>
    public Task<PagedResult<AppointmentModel>> HandleAsync(AppointmentGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // The list is copied before the property is cleared. This keeps the associate filter
        // inside the predicate below, where a missing associate can count as "owner", rather than
        // in the convention's filtering.
        var associateIds = query.AssociateIds?.ToList();
        // Clearing AssociateIds keeps the convention from also filtering on the raw AssociateId,
        // which would drop the owner's appointments whose associate is null.
        query.AssociateIds = null;
        try
        {
            // For example, AssociateIds ["owner","a1"] keeps appointments whose AssociateId is
            // null or "a1". A has-date flag of true keeps those with that date set, and false
            // keeps those without it. NoPaymentRequestDateOrBefore keeps appointments that have no
            // payment request date or one no later than the limit. Free true keeps only a price of
            // 0. When PaymentMethod is set, appointments without a payment never match.
            return Task.FromResult(InsightsReading.Find<AppointmentModel>(store, query, all => Sorted(all.Where(a =>
                (associateIds == null || associateIds.Contains(a.AssociateId ?? "owner"))
                && (query.IdNotEqualTo == null || a.Id != query.IdNotEqualTo)
                && (query.HasConfirmationRequestDate == null || (a.ConfirmationRequestDate != null) == query.HasConfirmationRequestDate)
                && (query.HasConfirmationDate == null || (a.ConfirmationDate != null) == query.HasConfirmationDate)
                && (query.HasPaymentRequestDate == null || (a.PaymentRequestDate != null) == query.HasPaymentRequestDate)
                && (query.NoPaymentRequestDateOrBefore == null || a.PaymentRequestDate == null || a.PaymentRequestDate <= query.NoPaymentRequestDateOrBefore)
                && (query.HasPayment == null || (a.Payment != null) == query.HasPayment)
                && (query.Free == null || (a.Price == 0) == query.Free)
                && (query.PaymentMethod == null || a.Payment?.Method == query.PaymentMethod)), query.Sort)));
        }
        finally
        {
            // The original list is put back even if Find throws, so the caller's query object is
            // unchanged.
            query.AssociateIds = associateIds;
        }
    }

    /// <summary>
    /// Any sort value not listed, including the start-date-ascending case, orders by StartDate
    /// ascending.
    /// </summary>
    private static IEnumerable<AppointmentModel> Sorted(IEnumerable<AppointmentModel> appointments, AppointmentSortEnum sort) => sort switch
    {
        AppointmentSortEnum.StartDateDescending => appointments.OrderByDescending(a => a.StartDate),
        AppointmentSortEnum.EndDateDescending => appointments.OrderByDescending(a => a.EndDate),
        AppointmentSortEnum.EndDateAscending => appointments.OrderBy(a => a.EndDate),
        _ => appointments.OrderBy(a => a.StartDate),
    };
}

public class AppointmentRepository : AggregateRepository<AppointmentIdentifier, AppointmentAggregate, AppointmentModel>, IAppointmentRepository
{
    public AppointmentRepository(InsightsStore store)
        : base(store)
    {
    }
}
