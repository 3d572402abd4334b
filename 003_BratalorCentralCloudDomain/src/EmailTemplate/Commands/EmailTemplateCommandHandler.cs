/*
 * Carries out the email template commands: add, change, archive, render with values, and send. Add
 * and change normalise the body's line endings and derive the placeholder list from subject and
 * body through EmailTemplatePlaceHolderCalculator. They hand the result to the aggregate, which
 * rejects invalid data before the repository stores it. Change and archive first require an ETag
 * and load the stored aggregate. Rendering fetches a stored template through the query handler,
 * drops supplied values whose key is not one of its placeholders, wraps the body in the base
 * template and replaces the {{name}} tokens. Sending renders through the same path and passes the
 * result to IEmailer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Aggregate;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Infrastructure;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Commands
{
    public class EmailTemplateCommandHandler : IEmailTemplateCommandHandler
    {
        private readonly IEmailTemplateRepository emailTemplateRepository;
        private readonly IEmailer emailer;
        private readonly IEmailTemplateQueryHandler emailTemplateQueryHandler;
        private readonly IBaseEmailTemplateReader baseEmailTemplateReader;

        public EmailTemplateCommandHandler(IEmailTemplateRepository emailTemplateRepository, IEmailer emailer, IEmailTemplateQueryHandler emailTemplateQueryHandler, IBaseEmailTemplateReader baseEmailTemplateReader)
        {
            this.emailTemplateRepository = emailTemplateRepository;
            this.emailer = emailer;
            this.emailTemplateQueryHandler = emailTemplateQueryHandler;
            this.baseEmailTemplateReader = baseEmailTemplateReader;
        }

        /// <summary>
        /// The body is normalised before the placeholder scan, so the scan and the stored text see
        /// the same line endings. The subject is used as sent.
        /// </summary>
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Request.Body = NormalizeLineEndings(command.Request.Body);

            // Placeholders come only from what the calculator finds in the subject and body, not
            // from the caller. The aggregate constructor then checks each name it is given.
            var aggregateRequest = new EmailTemplateAddForAggregateRequest
            {
                Body = command.Request.Body,
                Subject = command.Request.Subject,
                Placeholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(command.Request.Subject, command.Request.Body)
            };

            // Validation happens inside this constructor, so an invalid template throws here and
            // InsertAsync is never called.
            var aggregate = new EmailTemplateAggregate(command.Identifier, aggregateRequest);
            return await emailTemplateRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Replaces the subject, body and archived flag of an existing template. The identifier
        /// must carry an ETag, and that is checked before the load.
        /// </summary>
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            var load = await emailTemplateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            command.Request.Body = NormalizeLineEndings(command.Request.Body);

            var aggregateRequest = new EmailTemplateChangeForAggregateRequest
            {
                Body = command.Request.Body,
                Subject = command.Request.Subject,
                Placeholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(command.Request.Subject, command.Request.Body),
                Archived = command.Request.Archived,
            };

            // Apply validates before it changes the loaded aggregate in place. If Apply throws,
            // UpdateAsync is not reached.
            load.Aggregate.Apply(aggregateRequest);
            return await emailTemplateRepository.UpdateAsync(load, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Renders a template without sending it. When Version is set, that exact version is
        /// fetched; otherwise the template is fetched by id alone.
        /// </summary>
        public async Task<PopulatedEmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            EmailTemplateModel emailTemplate;
            if (command.Request.Version.HasValue)
            {
                emailTemplate = await emailTemplateQueryHandler.HandleAsync(new EmailTemplateGetByIdAndVersionQuery { Id = command.Identifier.Id, Version = command.Request.Version.Value }, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                emailTemplate = await emailTemplateQueryHandler.HandleAsync(new EmailTemplateGetByIdQuery { Id = command.Identifier.Id }, cancellationToken).ConfigureAwait(false);
            }

            // Replaces the request's dictionary with a filtered copy that holds only this
            // template's placeholders, or null when none match.
            command.Request.PlaceholderDictionary = RemovePlaceholderNotInTemplate(command.Request.PlaceholderDictionary, emailTemplate.Placeholders);
            string baseEmailTemplate = await baseEmailTemplateReader.GetAsStringAsync(cancellationToken).ConfigureAwait(false);

            // The body gets HTML-encoded values and is wrapped in the base template. The subject
            // gets the raw values and no base template, because null is passed. The reported
            // version is the one stored on the fetched template.
            return new PopulatedEmailTemplateModel
            {
                EmailTemplateId = command.Identifier.Id,
                EmailTemplateVersion = emailTemplate.AggregateInfo.Version,
                Body = PopulateEmailText(emailTemplate.Body, HtmlEncodePlaceholderValues(command.Request.PlaceholderDictionary), emailTemplate.Placeholders, baseEmailTemplate, command.Request.ClearMissingPlaceHolders),
                Subject = PopulateEmailText(emailTemplate.Subject, command.Request.PlaceholderDictionary, emailTemplate.Placeholders, null, command.Request.ClearMissingPlaceHolders)
            };
        }

        /// <summary>
        /// Sending reuses the render handler. ClearMissingPlaceHolders is not passed, so its
        /// constructor default of true applies and tokens without a value vanish from the sent
        /// email.
        /// </summary>
        public async Task<EmailTemplateSendResponseModel> HandleAsync(EmailTemplateCommand<EmailTemplateSendRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var populatedEmailTemplate = await this.HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(command.Identifier, new EmailTemplateCreatePopulatedEmailTemplateRequest { PlaceholderDictionary = command.Request.PlaceholderDictionary, Version = command.Request.Version }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

            // The template id is passed as DebugText and the attachment is forwarded as given. The
            // response echoes the recipients back.
            await emailer.SendAsync(new EmailSendRequestModel
            {
                To = command.Request.To,
                Body = populatedEmailTemplate.Body,
                Subject = populatedEmailTemplate.Subject,
                DebugText = command.Identifier.Id,
                Attachment = command.Request.Attachment,
            }, cancellationToken).ConfigureAwait(false);

            return new EmailTemplateSendResponseModel
            {
                PopulatedEmailTemplate = populatedEmailTemplate,
                To = command.Request.To,
            };
        }

        /// <summary>
        /// Uses the same ETag check and load-then-update cycle as a full change, but applies only
        /// the Archived flag.
        /// </summary>
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeArchivedRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
            var load = await emailTemplateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            load.Aggregate.Apply(command.Request);
            return await emailTemplateRepository.UpdateAsync(load, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Turns CRLF into LF and drops any lone CR, so "a\r\nb\rc" becomes "a\nbc". Null or empty
        /// text is returned unchanged.
        /// </summary>
        private static string NormalizeLineEndings(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return text.Replace("\r\n", "\n").Replace("\r", "");

        }
        /// <summary>
        /// Throws ObjectNotFoundException for the first dictionary key that is not one of the
        /// template's placeholders. A null or empty dictionary passes, and a null placeholder list
        /// makes any key fail.
        /// </summary>
        private void ValidatePlaceholderDictionary(Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders)
        {
            if (placeholderDictionary == null || !placeholderDictionary.Any())
            {
                return;
            }

            var placeholdersHash = placeholders == null ? new HashSet<string>() : new HashSet<string>(placeholders);
            
            foreach (var key in placeholderDictionary.Keys)
            {
                if (!placeholdersHash.Contains(key))
                {
                    throw new ObjectNotFoundException($"placeholder '{key}' was not found in the email template placeholders");
                }
            }
        }

        /// <summary>
        /// Drops unknown keys instead of rejecting them. For example, placeholders ["name"] with
        /// the dictionary {name: "Ann", city: "Oslo"} gives {name: "Ann"}.
        /// </summary>
        private Dictionary<string, string> RemovePlaceholderNotInTemplate(Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders)
        {
            if (placeholderDictionary == null || !placeholderDictionary.Any())
            {
                return null;
            }

            // The HashSet uses default string equality, which is case-sensitive, so the key "Name"
            // does not match the placeholder "name".
            var placeholdersHash = placeholders == null ? new HashSet<string>() : new HashSet<string>(placeholders);

            var toReturn = new Dictionary<string, string>();

            foreach (var placeHolder in placeholderDictionary)
            {
                if (placeholdersHash.Contains(placeHolder.Key))
                {
                    toReturn.Add(placeHolder.Key, placeHolder.Value);
                }
            }

            // Returns null rather than an empty dictionary when nothing matched. PopulateEmailText
            // and HtmlEncodePlaceholderValues both accept null.
            if (!toReturn.Any())
            {
                return null;
            }

            return toReturn;
        }

        /// <summary>
        /// Encodes only the values, not the keys, so "&lt;b&gt;" is inserted into the body as
        /// "&amp;lt;b&amp;gt;". A null dictionary stays null.
        /// </summary>
        private static Dictionary<string, string> HtmlEncodePlaceholderValues(Dictionary<string, string> placeholderDictionary)
        {
            if (placeholderDictionary == null)
            {
                return null;
            }

            return placeholderDictionary.ToDictionary(p => p.Key, p => WebUtility.HtmlEncode(p.Value));
        }

        /// <summary>
        /// When a base template is given, the text is first placed at its "{{Content}}" token, and
        /// then each listed placeholder token is replaced. Only names in placeholders are touched,
        /// so any other {{...}} token in the text or the base template stays.
        /// </summary>
        private string PopulateEmailText(string text, Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders, string baseEmailTemplate, bool clearMissingPlaceHolders = true)
        {
            text = string.IsNullOrEmpty(baseEmailTemplate) ? text : baseEmailTemplate.Replace("{{Content}}", text);

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // With no placeholder list, the text (already wrapped) is returned as it is, whatever
            // the dictionary holds.
            if (placeholders == null || !placeholders.Any())
            {
                return text;
            }

            foreach (var placeholder in placeholders)
            {
                string placeHolderString = $"{{{{{placeholder}}}}}";
                string placeHolderValue;

                if(placeholderDictionary != null && placeholderDictionary.ContainsKey(placeholder))
                {
                    placeHolderValue = placeholderDictionary[placeholder];
                }
                else
                {
                    // For a missing value with clearMissingPlaceHolders true, "Hi {{name}}"
                    // becomes "Hi ". With false, the token is put back, so the text stays
                    // unchanged.
                    placeHolderValue = clearMissingPlaceHolders ? String.Empty : placeHolderString;
                }
                // Replaces every occurrence, including any inside the base template, because the
                // wrapping happened first.
                text = text.Replace(placeHolderString, placeHolderValue);
            }

            return text;
        }

        /// <summary>
        /// Collects all templates by asking for page after page, passing on each page's
        /// continuation token, until a page returns a null token. Null or empty pages add nothing
        /// but do not end the loop.
        /// </summary>
        private async Task<IEnumerable<EmailTemplateModel>> GetAllEmailTemplatesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var allEmailTemplates = new List<EmailTemplateModel>();
            string continuationToken = null;

            while (true)
            {
                var page = await emailTemplateQueryHandler.HandleAsync(new EmailTemplateGetAllQuery { PageParameters = new PageParametersModel { ContinuationToken = continuationToken } }, cancellationToken).ConfigureAwait(false);
                if (page.Items != null && page.Items.Any())
                {
                    allEmailTemplates.AddRange(page.Items);
                }

                if (page.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = page.ContinuationToken;
            }

            return allEmailTemplates;
        }
    }
}
