/*
 * Empty request: a removal needs only the identifier that the command carries.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleQuestionResult.Commands.Requests
{
    public class ArticleQuestionResultRemoveRequest : IArticleQuestionResultRequest
    {

    }
}
