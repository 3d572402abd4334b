/*
 * Declares image storage for a virtual item through two InsertAsync overloads. One takes a file
 * stream model and the other takes a legacy distributor product graphic model. Both return a
 * MasterAndHtmlImageModel.
 */
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;

public interface IVirtualItemImageRepository
{
    Task<MasterAndHtmlImageModel> InsertAsync(
        VirtualItemIdentifier identifier,
        FileStreamModel fileStream,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The parameter is named Image with a capital letter, so named arguments must use that exact
    /// spelling.
    /// </summary>
    Task<MasterAndHtmlImageModel> InsertAsync(
        VirtualItemIdentifier identifier,
        LegacyDistributorProductGraphicModel Image,
        CancellationToken cancellationToken = default);
}
