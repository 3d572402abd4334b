/*
 * Validates a request to send an email with one attachment and hands it to an injected emailer.
 * SendEmailAsync first rejects a null request, then passes each required string to
 * RequiredStringValidator and checks that the recipient list has entries. It normalizes the
 * recipient and reply-to addresses, writing them back onto the request, and then awaits the
 * emailer with every field.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.BratalorLegacy.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.BratalorLegacy.Commands
{
    public class BratalorLegacyCommandHandler
        : IBratalorLegacyCommandHandler
    {
        /// <summary>
        /// Set once in the constructor and used only by SendEmailAsync.
        /// </summary>
        private readonly IBratalorLegacyEmailer bratalorLegacyEmailer;

        public BratalorLegacyCommandHandler(IBratalorLegacyEmailer bratalorLegacyEmailer)
        {
            this.bratalorLegacyEmailer = bratalorLegacyEmailer;
        }

        public async Task SendEmailAsync(BratalorLegacySendEmailRequest request,
            System.Threading.CancellationToken cancellationToken = default)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            RequiredStringValidator.Validate(request.ReplyToEmail, nameof(request.ReplyToEmail));
            RequiredStringValidator.Validate(request.ReplyToName, nameof(request.ReplyToName));
            RequiredStringValidator.Validate(request.Subject, nameof(request.Subject));
            RequiredStringValidator.Validate(request.Body, nameof(request.Body));
            RequiredStringValidator.Validate(request.Base64FileContent, nameof(request.Base64FileContent));
            RequiredStringValidator.Validate(request.FileName, nameof(request.FileName));

            // Both null and a sequence with no elements raise ArgumentException here, before any
            // address is normalized.
            if (request.To == null
                || !request.To.Any())
            {
                throw new ArgumentException($"{nameof(request.To)} must contain at least one entry.");
            }

            request.To = request.To
                .Where(e => !string.IsNullOrEmpty(e))
                .Select(e => EmailValidator.NormalizeAndValidate(e, nameof(request.To)))
                .ToList();
            // The caller's ReplyToEmail is overwritten with the normalized form, so the emailer
            // receives that form.
            request.ReplyToEmail =
                EmailValidator.NormalizeAndValidate(request.ReplyToEmail, nameof(request.ReplyToEmail));

            await bratalorLegacyEmailer.SendAsync(request.To, request.Subject, request.Body, request.IsHtmlBody,
                    request.ReplyToEmail, request.ReplyToName, request.FileName, request.Base64FileContent)
                .ConfigureAwait(false);
        }
    }
}
