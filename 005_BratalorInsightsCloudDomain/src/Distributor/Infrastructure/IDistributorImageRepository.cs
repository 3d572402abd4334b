/*
 * Stores an uploaded image for a distributor rank. The insert takes the distributor identifier,
 * the rank id and the file stream, and returns a MasterAndHtmlImageModel for the stored result.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure
{
    public interface IDistributorImageRepository
    {
        Task<MasterAndHtmlImageModel> InsertAsync(DistributorIdentifier identifier, string rankId, FileStreamModel fileStream, CancellationToken cancellationToken = default);
    }
}
