/*
 * Declares the write side for distributor product description section options. Every request
 * arrives wrapped in DistributorProductDescriptionSectionOptionCommand<T>. Create and change each
 * return the resulting model, while the order change returns only a Task.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands
{
    // ReSharper disable once UnusedTypeParameter
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorProductDescriptionSectionOptionCommandHandler
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionCommand<DistributorProductDescriptionSectionOptionCreateRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionCommand<DistributorProductDescriptionSectionOptionChangeRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Reordering returns no model, so the new order can only be seen by reading the options
        /// again through a query.
        /// </summary>
        Task HandleAsync(DistributorProductDescriptionSectionOptionCommand<DistributorProductDescriptionSectionOptionChangeOrderRequest> command, CancellationToken cancellationToken = default);
    }
}
