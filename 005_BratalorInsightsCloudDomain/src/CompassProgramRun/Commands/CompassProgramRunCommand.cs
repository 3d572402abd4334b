/*
 * Wraps a compass program run request in a command aimed at one run's identifier, handing
 * identifier, request and user id straight to the base constructor.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands
{
    public class CompassProgramRunCommand<T> : AggregateCommand<CompassProgramRunIdentifier, T>
        where T : ICompassProgramRunRequest
    {
        /// <summary>
        /// Callers may omit userId, in which case null is passed on.
        /// </summary>
        public CompassProgramRunCommand(CompassProgramRunIdentifier identifier, T request, string userId = null)
            : base(identifier, request, userId)
        { }
    }
}
