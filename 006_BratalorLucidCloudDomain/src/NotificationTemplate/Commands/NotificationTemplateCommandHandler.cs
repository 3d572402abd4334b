/*
 * Handles the three notification template commands: adding a template, changing one, and producing
 * a filled-in copy for sending. Add and change normalize the body's line endings and derive the
 * placeholder list from the subject, body and HTML body. They then hand the result to the
 * aggregate, which validates it before the repository inserts or updates it. The populate command
 * instead reads a stored template through the query handler and drops caller values for names the
 * template does not declare. It substitutes the rest into the subject and body, wrapping email
 * bodies in the shared base template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Aggregate;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands
{
    public class NotificationTemplateCommandHandler : INotificationTemplateCommandHandler
    {
        readonly INotificationTemplateRepository notificationTemplateRepository;
        readonly INotificationTemplateQueryHandler notificationTemplateQueryHandler;
        readonly INotificationEmailBaseTemplateReader notificationEmailBaseTemplateReader;

        public NotificationTemplateCommandHandler(INotificationTemplateRepository notificationTemplateRepository, INotificationTemplateQueryHandler notificationTemplateQueryHandler, INotificationEmailBaseTemplateReader notificationEmailBaseTemplateReader)
        {
            this.notificationTemplateRepository = notificationTemplateRepository;
            this.notificationTemplateQueryHandler = notificationTemplateQueryHandler;
            this.notificationEmailBaseTemplateReader = notificationEmailBaseTemplateReader;
        }

        public async Task<NotificationTemplateModel> HandleAsync(NotificationTemplateCommand<NotificationTemplateAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Only Body is normalized, in place on the request, so the aggregate stores the
            // normalized text; Subject and HtmlBody pass through unchanged.
            command.Request.Body = NormalizeLineEndings(command.Request.Body);

            // Callers do not supply placeholders; they are computed from all three texts, and the
            // aggregate constructor then checks each name against the key pattern and the same
            // texts.
            var transformedRequest = new NotificationTemplateAddForAggregateRequest
            {
                Body = command.Request.Body,
                HtmlBody = command.Request.HtmlBody,
                Subject = command.Request.Subject,
                Placeholders = NotificationTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(command.Request.Subject, command.Request.Body, command.Request.HtmlBody),
            };

            // The constructor throws on an invalid id, subject, body or placeholder, so nothing
            // reaches the repository unless validation passes.
            var aggregate = new NotificationTemplateAggregate(command.Identifier, transformedRequest);
            var result = await notificationTemplateRepository.InsertAsync(aggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);

            return result;
        }

        public async Task<NotificationTemplateModel> HandleAsync(NotificationTemplateCommand<NotificationTemplateChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // A change must carry an ETag on its identifier; the check runs before the load, so a
            // missing tag fails without a repository call.
            command.Identifier.ETag.Validate(nameof(command.Identifier.ETag));

            var notificationTemplateAggregateWithMetadata = await notificationTemplateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            command.Request.Body = NormalizeLineEndings(command.Request.Body);

            // Archived is always copied from the request, so a request that leaves it unset sends
            // false and the template ends up unarchived.
            var transformedRequest = new NotificationTemplateChangeForAggregateRequest
            {

                Body = command.Request.Body,
                HtmlBody = command.Request.HtmlBody,
                Subject = command.Request.Subject,
                Placeholders = NotificationTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(command.Request.Subject, command.Request.Body, command.Request.HtmlBody),
                Archived = command.Request.Archived,
            };

            // Apply validates before it changes anything, so a rejected change leaves the loaded
            // aggregate as it was and UpdateAsync is never reached.
            notificationTemplateAggregateWithMetadata.Aggregate.Apply(transformedRequest);
            var result = await notificationTemplateRepository.UpdateAsync(notificationTemplateAggregateWithMetadata, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);

            return result;
        }

        public async Task<NotificationTemplatePopulatedModel> HandleAsync(NotificationTemplateCommand<NotificationTemplateCreatePopulatedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            NotificationTemplateModel notificationTemplate;

            // A supplied Version selects that exact revision; without one the by-id query is used.
            // Language and UseCache are forwarded in both cases.
            if (command.Request.Version.HasValue)
            {
                var query = new NotificationTemplateGetByIdAndVersionQuery
                {
                    Id = command.Identifier.Id,
                    Version = command.Request.Version.Value,
                    Language = command.Request.Language,
                    UseCache = command.Request.UseCache
                };

                notificationTemplate = await notificationTemplateQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var query = new NotificationTemplateGetByIdQuery
                {
                    Id = command.Identifier.Id,
                    Language = command.Request.Language,
                    UseCache = command.Request.UseCache
                };

                notificationTemplate = await notificationTemplateQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            // Replaces the caller's dictionary with only the entries whose keys the template
            // declares, or with null if none remain. Example: {name: Ann, extra: x} against
            // placeholders [name] becomes {name: Ann}.
            command.Request.PlaceholderDictionary = RemovePlaceholderNotInTemplate(command.Request.PlaceholderDictionary, notificationTemplate.Placeholders);

            if (command.Request.Target == NotificationTargetEnum.Email)
            {
                var baseTemplate = await notificationEmailBaseTemplateReader.GetAsync(cancellationToken).ConfigureAwait(false);
                // Email prefers the HTML body and falls back to the plain body when HtmlBody is
                // null or empty.
                var notificationBody = string.IsNullOrEmpty(notificationTemplate.HtmlBody) ? notificationTemplate.Body : notificationTemplate.HtmlBody;

                // Only the email body is wrapped in the base template; the subject is populated
                // with no base. The reported version comes from the loaded template, so it is
                // filled even when the request named none.
                return new NotificationTemplatePopulatedModel
                {
                    Target = NotificationTargetEnum.Email,
                    NotificationTemplateId = command.Identifier.Id,
                    NotificationTemplateVersion = notificationTemplate.AggregateInfo.Version,
                    Body = PopulateText(notificationBody, command.Request.PlaceholderDictionary, notificationTemplate.Placeholders, baseTemplate, command.Request.ClearMissingPlaceHolders),
                    Subject = PopulateText(notificationTemplate.Subject, command.Request.PlaceholderDictionary, notificationTemplate.Placeholders, null, command.Request.ClearMissingPlaceHolders)
                };
            }
            else
            {
                // Every target other than Email lands here and is labelled PlainText; it uses the
                // plain body and no base template.
                return new NotificationTemplatePopulatedModel
                {
                    Target = NotificationTargetEnum.PlainText,
                    NotificationTemplateId = command.Identifier.Id,
                    NotificationTemplateVersion = notificationTemplate.AggregateInfo.Version,
                    Body = PopulateText(notificationTemplate.Body, command.Request.PlaceholderDictionary, notificationTemplate.Placeholders, null, command.Request.ClearMissingPlaceHolders),
                    Subject = PopulateText(notificationTemplate.Subject, command.Request.PlaceholderDictionary, notificationTemplate.Placeholders, null, command.Request.ClearMissingPlaceHolders)
                };
            }
        }

        /// <summary>
        /// Turns each Windows line break into a single newline, then deletes any remaining lone
        /// carriage return rather than converting it. Example: "a\r\nb\rc" becomes "a\nbc". Null
        /// and empty input are returned unchanged.
        /// </summary>
        private static string NormalizeLineEndings(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return text
                .Replace("\r\n", "\n")
                .Replace("\r", "");
        }

        void ValidatePlaceholderDictionary(Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders)
        {
            if (placeholderDictionary == null || !placeholderDictionary.Any())
            {
                return;
            }

            var validPlaceholders = placeholders is null ? new HashSet<string>() : new HashSet<string>(placeholders);
            foreach (var key in placeholderDictionary.Keys)
            {
                if (!validPlaceholders.Contains(key))
                {
                    throw new ObjectNotFoundException($"placeholder '{key}' was not found in the email template placeholders");
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary rather than editing the input. The placeholders go into a
        /// HashSet for constant-time key lookups, and a null placeholder list matches nothing. An
        /// empty input and an empty result both come back as null.
        /// </summary>
        Dictionary<string, string> RemovePlaceholderNotInTemplate(Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders)
        {
            if (placeholderDictionary == null || !placeholderDictionary.Any())
            {
                return null;
            }

            var validPlaceholders = placeholders is null ? new HashSet<string>() : new HashSet<string>(placeholders);
            var result = new Dictionary<string, string>();
            foreach (var item in placeholderDictionary)
            {
                if (validPlaceholders.Contains(item.Key))
                {
                    result.Add(item.Key, item.Value);
                }
            }

            return result.Any() ? result : null;
        }

        /// <summary>
        /// First wraps the text in the base template by replacing {{Content}} with it, then
        /// substitutes placeholders over the whole wrapped string, so tokens in the base template
        /// itself are also replaced. Each declared {{name}} token takes its dictionary value. A
        /// name with no value becomes empty when clearMissingPlaceHolders is true and stays as the
        /// token otherwise. Example: "Hi {{name}}" with placeholders [name], no dictionary and
        /// clearing on gives "Hi ".
        /// </summary>
        string PopulateText(string text, Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders, string baseNotificationTemplate, bool clearMissingPlaceHolders = true)
        {
            text = string.IsNullOrEmpty(baseNotificationTemplate) ? text : baseNotificationTemplate.Replace("{{Content}}", text);

            // With no text or no declared placeholders, the text is returned as is, already
            // wrapped if a base template was given; tokens for undeclared names are never touched.
            if (string.IsNullOrEmpty(text) || placeholders is null || !placeholders.Any())
            {
                return text;
            }

            foreach (var placeholder in placeholders)
            {
                var placeholderToken = "{{" + placeholder + "}}";
                string replaceText;
                if (placeholderDictionary != null && placeholderDictionary.ContainsKey(placeholder))
                {
                    replaceText = placeholderDictionary[placeholder];
                }
                else
                {
                    replaceText = clearMissingPlaceHolders ? string.Empty : placeholderToken;
                }

                text = text.Replace(placeholderToken, replaceText);
            }

            return text;
        }
    }
}
