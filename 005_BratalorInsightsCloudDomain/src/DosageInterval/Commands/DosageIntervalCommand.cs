/*
 * Binds a dosage interval identifier to a request type limited to IDosageIntervalRequest, and
 * passes the identifier, request and user id to AggregateCommand.
 */
namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Commands
{
    using Requests;
    using ZettaVision.CloudCore.Domain;

    public class DosageIntervalCommand<T> : AggregateCommand<DosageIntervalIdentifier, T>
        where T : IDosageIntervalRequest
    {
        public DosageIntervalCommand(
            DosageIntervalIdentifier identifier,
            T request,
            string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
