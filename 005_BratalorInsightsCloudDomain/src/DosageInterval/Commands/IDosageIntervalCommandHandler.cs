/*
 * Declares the write side for dosage intervals: create and change requests, each wrapped in
 * DosageIntervalCommand<T> and each returning the resulting DosageIntervalModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Commands
{
    // ReSharper disable once UnusedTypeParameter
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDosageIntervalCommandHandler
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DosageIntervalModel> HandleAsync(DosageIntervalCommand<DosageIntervalCreateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Change has the same return type as create, so both paths hand back the full model.
        /// </summary>
        Task<DosageIntervalModel> HandleAsync(DosageIntervalCommand<DosageIntervalChangeRequest> command, CancellationToken cancellationToken = default);
    }
}
