/*
 * Command that carries a dosage type identifier, one dosage type request and the acting user's id,
 * and hands all three to the shared aggregate command base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Commands
{
    public class DosageTypeCommand<T> : AggregateCommand<DosageTypeIdentifier, T> where T : IDosageTypeRequest
    {
        public DosageTypeCommand(DosageTypeIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
