/*
 * Pairs a TextVerificationIdentifier with a request of any ITextVerificationRequest type for the
 * shared aggregate command base.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands
{
    public class TextVerificationCommand<T> : AggregateCommand<TextVerificationIdentifier, T>
        where T : ITextVerificationRequest
    {

        /// <summary>
        /// Unlike the translation command, the user id has no default and must be passed.
        /// </summary>
        public TextVerificationCommand(TextVerificationIdentifier identifier,
            T request, string userId) : base(identifier, request, userId)
        {

        }

    }

}
