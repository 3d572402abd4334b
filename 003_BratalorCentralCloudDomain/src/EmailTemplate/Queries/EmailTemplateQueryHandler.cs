/*
 * Serves email template reads through a reader. The by-id and by-id-and-version queries go
 * straight through to it. The get-all query calls the reader page after page and merges the items
 * until the pages run out or the caller's maximum item count is reached. The private helper
 * fetches every template for an archived filter by calling that get-all handler with no item
 * limit.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Infrastructure;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;

public class EmailTemplateQueryHandler : IEmailTemplateQueryHandler
{
	private readonly IEmailTemplateReader emailTemplateReader;

	public EmailTemplateQueryHandler
	(
		IEmailTemplateReader emailTemplateReader
	)
	{
		this.emailTemplateReader = emailTemplateReader;
	}

	public async Task<EmailTemplateModel?> HandleAsync
	(
		EmailTemplateGetByIdAndVersionQuery query,
		CancellationToken cancellationToken = default
	)
	{
		EmailTemplateModel? emailTemplate = await emailTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

		return emailTemplate;
	}

	public async Task<EmailTemplateModel?> HandleAsync
	(
		EmailTemplateGetByIdQuery query,
		CancellationToken cancellationToken = default
	)
	{
		EmailTemplateModel? emailTemplate = await emailTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

		return emailTemplate;
	}

	public async Task<PagedResult<EmailTemplateModel>> HandleAsync
	(
		EmailTemplateGetAllQuery query,
		CancellationToken cancellationToken = default
	)
	{
		List<EmailTemplateModel> aggregateList = new List<EmailTemplateModel>();

		// Resumes from the caller's token; a null token starts from the first page.
		string? continuationToken = query.PageParameters?.ContinuationToken;

		do
		{
			int? maxItemCount = null;

			if (query.PageParameters?.MaxItemCount != null)
			{
				// Each request asks only for what is still missing: with MaxItemCount 50 and 30
				// items already held, the next call asks for 20.
				maxItemCount = query.PageParameters.MaxItemCount.Value - aggregateList.Count;
			}

			PagedResult<EmailTemplateModel> result = await emailTemplateReader.HandleAsync(
					new EmailTemplateGetAllQuery
					{
						PageParameters = new PageParametersModel
						{
							ContinuationToken = continuationToken,
							MaxItemCount = maxItemCount
						},
						Archived = query.Archived,
						BlobModifiedOnOrAfter = query.BlobModifiedOnOrAfter
					},
					cancellationToken
				).ConfigureAwait(false);

			if (result.Items != null && result.Items.Any())
			{
				// The Archived filter is applied again to what the reader returns, so a page can
				// yield fewer items than asked for, and the loop then fetches more.
				aggregateList.AddRange(result.Items.Where(i =>
				{
					if (query.Archived.HasValue)
					{
						return i.Archived == query.Archived.Value;
					}

					return true;
				}));
			}

			// The token from the last page read is returned, so a caller that reached its maximum
			// can resume from there.
			continuationToken = result.ContinuationToken;

		} while ((continuationToken != null) && ((query.PageParameters == null) || (query.PageParameters.MaxItemCount == null) || (aggregateList.Count < query.PageParameters.MaxItemCount.Value)));

		return new PagedResult<EmailTemplateModel>
		{
			ContinuationToken = continuationToken,
			Items = aggregateList
		};
	}

	private async Task<IEnumerable<EmailTemplateModel>?> GetAllEmailTemplatesAsync
	(
		bool? archived,
		CancellationToken cancellationToken = default
	)
	{
		List<EmailTemplateModel> allResults = new List<EmailTemplateModel>();

		string? continuationToken = null;

		do
		{
			// With no MaxItemCount set, the get-all handler already follows every page, so this
			// first call returns all items with a null token and the loop ends after one pass.
			PagedResult<EmailTemplateModel> result = await HandleAsync(
					new EmailTemplateGetAllQuery
					{
						PageParameters = new PageParametersModel
						{
							ContinuationToken = continuationToken
						},
						Archived = archived
					},
					cancellationToken
				).ConfigureAwait(false);

			if (result.Items != null && result.Items.Any())
			{
				allResults.AddRange(result.Items);
			}

			continuationToken = result.ContinuationToken;

		} while (continuationToken != null);

		return allResults;
	}
}
