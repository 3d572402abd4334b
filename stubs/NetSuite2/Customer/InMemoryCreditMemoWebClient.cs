// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): credit memos kept in the NetSuiteStore.
using System.Text.RegularExpressions;
using Bratalor.NetSuite2.Domain.CreditMemo.Commands;
using Bratalor.NetSuite2.Domain.CreditMemo.Commands.Requests;
using Bratalor.NetSuite2.Domain.CreditMemo.Models;
using Bratalor.NetSuite2.Domain.CreditMemo.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.NetSuite2.Domain.Customer;

public class InMemoryCreditMemoWebClient : ICreditMemoWebClient
{
    private readonly NetSuiteStore store;

    public InMemoryCreditMemoWebClient(NetSuiteStore store)
    {
        this.store = store;
    }

    public Task<CreditMemoIdentifier> HandleAsync(CreditMemoCommand<CreditMemoCreateRequest> command, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            var memo = StoreHelpers.Copy<CreditMemoModel>(command.Request.CreditMemo);
            if (memo.Entity?.Id == null || !store.Customers.ContainsKey(memo.Entity.Id))
                throw new ObjectNotFoundException($"NetSuite customer {memo.Entity?.Id} not found");

            memo.Id = store.NewId();
            store.CreditMemos[memo.Id] = memo;
            return Task.FromResult(new CreditMemoIdentifier { Id = memo.Id });
        }
    }

    public Task<CreditMemoModel> HandleAsync(CreditMemoGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        lock (store.Lock)
        {
            if (query?.Id == null || !store.CreditMemos.TryGetValue(query.Id, out var memo))
                throw new ObjectNotFoundException($"NetSuite credit memo {query?.Id} not found");
            return Task.FromResult(StoreHelpers.Copy<CreditMemoModel>(memo));
        }
    }

    public Task<PagedResult<CreditMemoSummaryModel>> HandleAsync(CreditMemoGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        // Reads the "field='value'" terms of the condition; the stand-in knows type, entity, id and custbody_chargify_sub_id.
        var terms = Regex.Matches(query?.SqlWhere ?? "", @"(\w+)\s*=\s*'((?:[^']|'')*)'")
            .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => m.Groups[2].Value.Replace("''", "'"));

        lock (store.Lock)
        {
            // Every term read must hold, so a condition such as entity='7' or id='3' matches only
            // memos that meet both, unlike SuiteQL, where either one is enough. A field named
            // twice, as in id='1' or id='2', makes the ToDictionary call above throw an
            // ArgumentException, where SuiteQL would accept it.
            var memos = store.CreditMemos.Values.Where(m =>
                (!terms.TryGetValue("type", out var type) || type == "CustCred") &&
                (!terms.TryGetValue("entity", out var entity) || m.Entity?.Id == entity) &&
                (!terms.TryGetValue("id", out var id) || m.Id == id) &&
                (!terms.TryGetValue("custbody_chargify_sub_id", out var sub) || m.Custbody_chargify_sub_id == sub));

            var summaries = memos.OrderBy(m => int.Parse(m.Id)).Select(m => new CreditMemoSummaryModel
            {
                Id = m.Id,
                TranDate = m.TranDate,
                Custbody_chargify_sub_id = m.Custbody_chargify_sub_id,
                ForeignPaymentAmountUnUsed = store.GetUnusedAmount(m.Id),
            }).ToList();

            return Task.FromResult(StoreHelpers.Page(summaries, query?.PageParameters));
        }
    }
}
