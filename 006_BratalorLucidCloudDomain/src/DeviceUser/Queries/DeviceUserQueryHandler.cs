/*
 * Answers device-user queries through the reader. A get-by-id query has its id validated, then is
 * passed on. A get-all query is passed on for a single page when Paged is set; otherwise it is
 * read page by page until all items are gathered into one result.
 */
namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;

using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DeviceUser.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

public class DeviceUserQueryHandler : IDeviceUserQueryHandler
{
    private readonly IDeviceUserReader deviceUserReader;

    public DeviceUserQueryHandler(IDeviceUserReader deviceUserReader)
    {
        this.deviceUserReader = deviceUserReader;
    }

    public async Task<DeviceUserModel> HandleAsync(DeviceUserGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        return await this.deviceUserReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<DeviceUserModel>> HandleAsync(DeviceUserGetAllQuery query, CancellationToken cancellationToken = default)
    {
        if (query.Paged)
        {
            return await this.deviceUserReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            // The lambda writes each page's parameters into query.PageParameters before reading,
            // so the caller's query object ends up holding the last page's parameters.
            var items = await AggregateReaderIterator.GetAllAsync<DeviceUserModel>(async (PageParametersModel p) =>
            {
                query.PageParameters = p;
                return await this.deviceUserReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }, 1000).ConfigureAwait(false);
            // The unpaged result needs no continuation token because every item is already
            // included.
            return new PagedResult<DeviceUserModel>() { ContinuationToken = null, Items = items };
        }
    }
}
