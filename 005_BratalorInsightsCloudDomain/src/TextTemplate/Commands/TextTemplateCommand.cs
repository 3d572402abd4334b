/*
 * Generic command that pairs a text template identifier with a request of type T, which must
 * implement ITextTemplateRequest, and passes an optional userId to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands
{
    public class TextTemplateCommand<T> : AggregateCommand<TextTemplateIdentifier, T> where T : ITextTemplateRequest
    {
        public TextTemplateCommand(TextTemplateIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
