/*
 * Returns the tour content by passing the parameterless query straight to the tour reader. The
 * handler holds only that reader and makes no checks or changes to the result.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Tour.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Tour.Models;

namespace Bratalor.Lucid.Cloud.Domain.Tour.Queries
{
    public class TourQueryHandler : ITourQueryHandler
    {
        private readonly ITourReader tourReader;

        public TourQueryHandler(ITourReader tourReader)
        {
            this.tourReader = tourReader;
        }

        public async Task<TourModel> HandleAsync(TourGetQuery query, CancellationToken cancellationToken = default)
        {
            return await tourReader.HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
