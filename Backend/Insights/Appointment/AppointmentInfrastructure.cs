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

    public Task<AppointmentModel> HandleAsync(AppointmentGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<AppointmentModel>(store, query));

    public Task<PagedResult<AppointmentModel>> HandleAsync(AppointmentGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<AppointmentModel>(store, query));
}

public class AppointmentRepository : AggregateRepository<AppointmentIdentifier, AppointmentAggregate, AppointmentModel>, IAppointmentRepository
{
    public AppointmentRepository(InsightsStore store)
        : base(store)
    {
    }
}
