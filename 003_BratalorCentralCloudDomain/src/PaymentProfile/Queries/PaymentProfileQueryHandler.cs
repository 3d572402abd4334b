/*
 * Reads payment profiles from Chargify and maps them into domain models. A paged query fetches one
 * page at a time. An unpaged query needs a customer and is served by looping over pages until no
 * continuation token is left. The details query reuses the list query, then loads the customer's
 * subscriptions and flags each profile whose id appears as the credit card of an active
 * subscription. Ids are strings in the domain and are parsed to long for Chargify calls, so
 * non-numeric ids throw FormatException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Chargify.Domain.PaymentProfile;
using Bratalor.Chargify.Domain.PaymentProfile.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using System.Collections.Generic;
using System.Linq;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Queries;

public class PaymentProfileQueryHandler : IPaymentProfileQueryHandler
{
    private readonly IPaymentProfileWebClient paymentProfileWebClient;
    private readonly PaymentProfileMapper paymentProfileMapper;
    private readonly ISubscriptionQueryHandler subscriptionQueryHandler;

    public PaymentProfileQueryHandler(
        IPaymentProfileWebClient paymentProfileWebClient,
        PaymentProfileMapper paymentProfileMapper,
        ISubscriptionQueryHandler subscriptionQueryHandler)
    {
        this.paymentProfileWebClient = paymentProfileWebClient;
        this.paymentProfileMapper = paymentProfileMapper;
        this.subscriptionQueryHandler = subscriptionQueryHandler;
    }

    /// <summary>
    /// Validates that the id is present, fetches that single profile from Chargify and maps it.
    /// </summary>
    public async Task<PaymentProfileModel> HandleAsync(PaymentProfileGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(PaymentProfileModel.Id));

        var chargifyPaymentProfile = await paymentProfileWebClient.HandleAsync(
            new Bratalor.Chargify.Domain.PaymentProfile.Queries.PaymentProfileGetByIdQuery { Id = long.Parse(query.Id) },
            cancellationToken).ConfigureAwait(false);

        var paymentProfile = await paymentProfileMapper.MapAsync(chargifyPaymentProfile).ConfigureAwait(false);

        return paymentProfile;
    }

    /// <summary>
    /// Returns one page with its continuation token when Paged is true, or every profile of the
    /// customer with a null token when it is false.
    /// </summary>
    public async Task<PagedResult<PaymentProfileModel>> HandleAsync(PaymentProfileGetAllQuery query, CancellationToken cancellationToken = default)
    {
        if (query.Paged)
        {
            var baseResult = await paymentProfileWebClient.HandleAsync(
                new Bratalor.Chargify.Domain.PaymentProfile.Queries.PaymentProfileGetAllQuery
                {
                    PageParameters = query.PageParameters,
                    CustomerId = string.IsNullOrEmpty(query.CustomerId) ? null : long.Parse(query.CustomerId)
                },
                cancellationToken).ConfigureAwait(false);

            var mappedItems = await paymentProfileMapper.MapAllAsync(baseResult.Items).ConfigureAwait(false);

            return new PagedResult<PaymentProfileModel>
            {
                Items = mappedItems,
                ContinuationToken = baseResult.ContinuationToken
            };
        }
        else
        {
            // Only a customer's profiles can be collected in full, so an unpaged query without a
            // customer is rejected.
            if (string.IsNullOrEmpty(query.CustomerId))
            {
                throw new InvalidOperationException("Cannot set Paged to false if CustomerId is not set");
            }

            var items = await GetAllAsync(query).ConfigureAwait(false);

            return new PagedResult<PaymentProfileModel>
            {
                Items = items,
                ContinuationToken = null
            };
        }
    }

    /// <summary>
    /// Builds on the list query for one customer, and keeps its paging, by adding an in-use flag to
    /// each profile.
    /// </summary>
    public async Task<PagedResult<PaymentProfileWithDetailsModel>> HandleAsync(PaymentProfileGetAllWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        if (query?.Query == null)
        {
            throw new ArgumentNullException(nameof(query.Query));
        }

        RequiredStringValidator.Validate(query.Query.CustomerId, nameof(query.Query.CustomerId));

        var baseResult = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

        // With no profiles there is nothing to flag, so the subscription lookup is skipped; the
        // continuation token is still passed through.
        if (baseResult.Items == null || !baseResult.Items.Any())
        {
            return new PagedResult<PaymentProfileWithDetailsModel>
            {
                Items = new List<PaymentProfileWithDetailsModel>(),
                ContinuationToken = baseResult.ContinuationToken
            };
        }

        var cubscriptionQuery = new SubscriptionGetAllQuery
        {
            CustomerId = query.Query.CustomerId,
            Paged = false
        };

        var subscriptions = await subscriptionQueryHandler.HandleAsync(cubscriptionQuery, cancellationToken).ConfigureAwait(false);

        // Collects the card ids of active subscriptions. For example, an active subscription with
        // card "12" and a canceled one with card "15" give ["12"], so profile 12 is flagged and 15
        // is not.
        var paymentProfileIdsWithActiveSubscription = subscriptions.Items?
            .Where(s => s.Status == "active" && !string.IsNullOrEmpty(s.Payment?.CreditCard?.Id))
            .Select(s => s.Payment.CreditCard.Id)
            .Distinct()
            .ToList()
            ?? new List<string>();

        var result = baseResult.Items.Select(p => new PaymentProfileWithDetailsModel
        {
            PaymentProfile = p,
            UsedInActiveSubscription = paymentProfileIdsWithActiveSubscription.Contains(p.Id)
        }).ToList();

        return new PagedResult<PaymentProfileWithDetailsModel>
        {
            Items = result,
            ContinuationToken = baseResult.ContinuationToken
        };
    }

    /// <summary>
    /// Fetches page after page through the paged branch and concatenates the items; the query
    /// passed in is changed, as Paged becomes true and its page parameters are replaced.
    /// </summary>
    private async Task<IEnumerable<PaymentProfileModel>> GetAllAsync(PaymentProfileGetAllQuery query)
    {
        var items = new List<PaymentProfileModel>();

        query.Paged = true;
        // Fresh page parameters start the loop at the first page.
        query.PageParameters = new PageParametersModel();

        while (true)
        {
            var baseResult = await HandleAsync(query).ConfigureAwait(false);

            if ((baseResult.Items != null) && (baseResult.Items.Any()))
            {
                items.AddRange(baseResult.Items);
            }

            // A null token ends the loop. With tokens "a", "b" then null, three pages are fetched
            // and all their items are returned.
            if (baseResult.ContinuationToken == null)
            {
                break;
            }

            // The next call resumes from the token the last page returned.
            query.PageParameters.ContinuationToken = baseResult.ContinuationToken;
        }

        return items;
    }
}
