/*
 * Carries no data; the link to remove is chosen entirely by the command's identifier.
 */
using ZettaVision.CloudCore.Domain.Requests;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.ArticleProduct.Commands.Requests
{
	public class ArticleProductRemoveRequest : IArticleProductRequest, IAggregateRequest
	{
	}
}
