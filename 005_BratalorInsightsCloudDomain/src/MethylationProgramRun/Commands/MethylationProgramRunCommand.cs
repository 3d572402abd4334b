/*
 * Binds a methylation program run request type to the aggregate command base, so each command
 * carries the run's identifier and request.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands
{
    public class MethylationProgramRunCommand<T> :
        AggregateCommand<MethylationProgramRunIdentifier, T>
        where T : IMethylationProgramRunRequest
    {
        /// <summary>
        /// The user id defaults to null and is passed on to the base together with the identifier
        /// and request.
        /// </summary>
        public MethylationProgramRunCommand(MethylationProgramRunIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
