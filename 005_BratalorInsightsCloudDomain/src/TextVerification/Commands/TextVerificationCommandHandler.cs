/*
 * Generates, checks and texts six-digit phone verification codes without storing them. Every path
 * first normalizes the number to E.164 and writes it back into the request. That way the string
 * hashed by TextVerificationCodeCalculator has the same form whether a code is being generated,
 * sent or verified, and the time-based code can later be recomputed from the number and the
 * configured secret alone. Generation and sending also limit numbers to the US and Canada, and
 * sending fills a template with the code and passes its body to the texter.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextVerification.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextVerification.Models;

namespace Bratalor.Insights.Cloud.Domain.TextVerification.Commands
{
    public class TextVerificationCommandHandler : ITextVerificationCommandHandler
    {
        private readonly IPhoneValidator phoneValidator;
        private readonly ITextTemplateCommandHandler textTemplateCommandHandler;
        private readonly ITexter texter;
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;


        public TextVerificationCommandHandler(IPhoneValidator phoneValidator, ITextTemplateCommandHandler textTemplateCommandHandler, ITexter texter, ICustomerPortalConfiguration customerPortalConfiguration)
        {
            this.phoneValidator = phoneValidator;
            this.textTemplateCommandHandler = textTemplateCommandHandler;
            this.texter = texter;
            this.customerPortalConfiguration = customerPortalConfiguration;
        }

        /// <summary>
        /// Returns the code for the current UTC minute. A verify call made up to 29 minutes later
        /// still recomputes and matches it.
        /// </summary>
        public Task<TextVerificationModel> HandleAsync(TextVerificationCommand<TextVerificationGenerateCodeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            command.Request.Text = phoneValidator.NormalizeAndValidateE164(command.Request.Text);
            phoneValidator.ValidateCountry(command.Request.Text, new[] { "US", "CA" });

            var verificationToken = TextVerificationCodeCalculator.Calculate(command.Request.Text, customerPortalConfiguration.TextVerificationSecret);

            var model = new TextVerificationModel
            {
                Code = verificationToken

            };
            return Task.FromResult(model);

        }


        /// <summary>
        /// Returns normally only when the calculator finds a matching minute in its window.
        /// Otherwise the calculator throws TextVerificationInvalidCodeException, which surfaces
        /// from this call.
        /// </summary>
        public Task HandleAsync(TextVerificationCommand<TextVerificationVerifyCodeRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {

            command.Request.Text = phoneValidator.NormalizeAndValidateE164(command.Request.Text);
            TextVerificationCodeCalculator.ValidateVerificationToken(command.Request, customerPortalConfiguration.TextVerificationSecret);

            return Task.FromResult(0);
        }

        public async Task HandleAsync(TextVerificationCommand<TextVerificationSendRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            command.Request.Text = phoneValidator.NormalizeAndValidateE164(command.Request.Text);
            phoneValidator.ValidateCountry(command.Request.Text, new[] { "US", "CA" });
            var verificationToken = TextVerificationCodeCalculator.Calculate(command.Request.Text, customerPortalConfiguration.TextVerificationSecret);

            // The code is supplied under the placeholder key "code" to the template identified as
            // "textverification", and the populated body is what gets sent.
            var placeholderDictionary = new Dictionary<string, string> { { "code", verificationToken } };
            var populatedTextTemplateModel = await textTemplateCommandHandler.HandleAsync(new TextTemplateCommand<TextTemplateCreatePopulatedTextTemplateRequest>(new TextTemplateIdentifier("textverification"), new TextTemplateCreatePopulatedTextTemplateRequest { PlaceholderDictionary = placeholderDictionary }, null), cancellationToken).ConfigureAwait(false);


            // The message goes to the normalized number, not to the text the caller first
            // supplied.
            await texter.SendAsync(command.Request.Text, populatedTextTemplateModel.Body, cancellationToken).ConfigureAwait(false);

        }
    }
}
