/*
 * Declares access to the physical product categories model: read it directly, read it through the
 * cache query, read it by version, or change it. Every member is a HandleAsync overload picked by
 * argument type, and all of them return the same single categories model, with no paging wrapper.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Queries;

namespace Bratalor.Central.WebClient.Domain.PhysicalProductCategories
{
    /// <summary>
    /// What PhysicalProductCategoriesWebClient answers over HTTP.
    /// </summary>
    public interface IPhysicalProductCategoriesWebClient
    {
        Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetFromCacheQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesGetByVersionQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// A change returns the categories model, so the caller gets the result of the change
        /// without making a second read.
        /// </summary>
        Task<PhysicalProductCategoriesModel> HandleAsync(PhysicalProductCategoriesCommand<PhysicalProductCategoriesChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
