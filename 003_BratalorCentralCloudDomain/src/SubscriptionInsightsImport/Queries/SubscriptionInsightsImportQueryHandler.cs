/*
 * Answers get-by-id and paged get-all queries by delegating each to the reader, then passing every
 * returned model through the property calculator before handing the result back.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Queries;

public class SubscriptionInsightsImportQueryHandler : ISubscriptionInsightsImportQueryHandler
{
	private readonly ISubscriptionInsightsImportReader reader;
	
	public SubscriptionInsightsImportQueryHandler(ISubscriptionInsightsImportReader reader)
	{
		this.reader = reader;
	}

	public async Task<Models.SubscriptionInsightsImportModel> HandleAsync(SubscriptionInsightsImportGetByIdQuery query, CancellationToken cancellationToken = default)
	{
		var ret = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		// The calculator's return value is not used, so the same model the reader produced is
		// returned.
		CalculatedProperties.SubscriptionInsightsImportPropertyCalculator.AddProperties(ret);
		return ret;
	}

	public async Task<ZettaVision.CloudCore.Domain.PagedResult<Models.SubscriptionInsightsImportModel>> HandleAsync(SubscriptionInsightsImportGetAllQuery query, CancellationToken cancellationToken = default)
	{
		var ret = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
		// A null or empty Items list skips calculation, and the page is returned exactly as the
		// reader built it.
		if (ret.Items != null && ret.Items.Any())
		{
			foreach (var m in ret.Items)
			{
				CalculatedProperties.SubscriptionInsightsImportPropertyCalculator.AddProperties(m);
			}
		}
		return ret;
	}
}
