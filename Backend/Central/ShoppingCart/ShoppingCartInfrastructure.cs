/*
 * Stores shopping carts and answers cart queries from Central's document store. The list query
 * tests four status and payment fields itself. It names them as own fields so that CentralPage
 * clears them before the convention filter runs. Results are ordered newest first by creation date
 * and then paged.
 */
using Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Infrastructure;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Queries;
using Backend.Central.SetupOrchestration;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ShoppingCart;

public class ShoppingCartRepository : AggregateRepository<ShoppingCartIdentifier, ShoppingCartAggregate, ShoppingCartModel, IShoppingCartRequest>, IShoppingCartRepository
{
    public ShoppingCartRepository(CentralStore store)
        : base(store)
    {
    }
}

public class ShoppingCartReader : IShoppingCartReader
{
    private readonly CentralStore store;

    public ShoppingCartReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ShoppingCartModel> HandleAsync(ShoppingCartGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ShoppingCartModel>(store, query));

    /// <summary>
    /// The four names at the end must match the fields the lambda tests. Completed = true keeps
    /// only carts whose ProcessInfo status is Completed, while Completed = false also keeps carts
    /// with no ProcessInfo. An empty PaymentTokenError counts as no error.
    /// </summary>
    public Task<PagedResult<ShoppingCartModel>> HandleAsync(ShoppingCartGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<ShoppingCartModel>(store, query,
            m => (query.Completed == null || (m.ProcessInfo?.Status == ProcessStatusEnum.Completed) == query.Completed)
                && (query.ProcessInfoStatus == null || m.ProcessInfo?.Status == query.ProcessInfoStatus)
                && (query.ProcessInfoCustomerId == null || m.ProcessInfo?.CustomerId == query.ProcessInfoCustomerId)
                && (query.HasPaymentTokenError == null || !string.IsNullOrEmpty(m.PaymentTokenError) == query.HasPaymentTokenError),
            ms => ms.OrderByDescending(m => m.AggregateInfo.CreatedDate),
            "Completed", "ProcessInfoStatus", "ProcessInfoCustomerId", "HasPaymentTokenError"));
}
