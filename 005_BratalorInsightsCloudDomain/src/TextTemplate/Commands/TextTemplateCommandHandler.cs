/*
 * Runs text template commands. Add and change normalize line endings in the body, derive the
 * placeholder list from it, and pass both to the aggregate, which validates them before the
 * repository inserts or updates. Change and archive first require an ETag and then load the stored
 * aggregate. Populate fetches the template, by version when one is given, drops supplied values
 * for names the template lacks, and substitutes each {{name}}. Send reuses populate and passes the
 * resulting body to the texter, returning it together with the recipient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Aggregate;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Queries;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Commands
{
    public class TextTemplateCommandHandler : ITextTemplateCommandHandler
    {
		private readonly ITextTemplateRepository textTemplateRepository;
        private readonly ITextTemplateQueryHandler textTemplateQueryHandler;
        private readonly ITexter texter;

        public TextTemplateCommandHandler(
            ITextTemplateRepository textTemplateRepository,
            ITextTemplateQueryHandler textTemplateQueryHandler,
            ITexter texter)
        {
            this.textTemplateRepository = textTemplateRepository;
            this.textTemplateQueryHandler = textTemplateQueryHandler;
            this.texter = texter;
        }

        public async Task<TextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // Normalizing before extracting placeholders means the stored body uses only \n and
            // the aggregate checks placeholders against the same text that is saved; the request's
            // Body is overwritten in place.
            command.Request.Body = NormalizeLineEndings(command.Request.Body);
            var addRequest = new TextTemplateAddForAggregateRequest
            {
                Body = command.Request.Body,
                Placeholders = TextTemplatePlaceHolderCalculator.GetPlaceholdersFromBody(command.Request.Body)
            };
            // The constructor throws on an invalid key or on a placeholder missing from the body,
            // and in that case nothing is inserted.
            var aggregate = new TextTemplateAggregate(command.Identifier, addRequest);

            return await textTemplateRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<TextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // RequiredStringValidator throws when the ETag is missing, before any load takes
            // place.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await textTemplateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            command.Request.Body = NormalizeLineEndings(command.Request.Body);
            // Placeholders are recomputed from the new body each time, so removing {{x}} from the
            // text also drops x from the stored list.
            var changeRequest = new TextTemplateChangeForAggregateRequest
            {
                Body = command.Request.Body,
                Placeholders = TextTemplatePlaceHolderCalculator.GetPlaceholdersFromBody(command.Request.Body),
                Archived = command.Request.Archived
            };
            // Apply validates again; if it throws, UpdateAsync is not called.
            aggregateWithMetadata.Aggregate.Apply(changeRequest);

            return await textTemplateRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<PopulatedTextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateCreatePopulatedTextTemplateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            TextTemplateModel textTemplate;
            // With a version, that exact version is read; otherwise the by-id query is used, and
            // Language is passed in both cases.
            if (command.Request.Version.HasValue)
            {
                textTemplate = await textTemplateQueryHandler.HandleAsync(new TextTemplateGetByIdAndVersionQuery
                {
                    Id = command.Identifier.Id,
                    Version = command.Request.Version.Value,
                    Language = command.Request.Language
                }, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                textTemplate = await textTemplateQueryHandler.HandleAsync(new TextTemplateGetByIdQuery
                {
                    Id = command.Identifier.Id,
                    Language = command.Request.Language
                }, cancellationToken).ConfigureAwait(false);
            }

            // The filtered dictionary replaces the request's own dictionary. For example, values
            // {name: "X", extra: "1"} checked against placeholders [name] keep only name; the
            // result is null when nothing was supplied or no key matches.
            command.Request.PlaceholderDictionary = RemovePlaceholderNotInTemplate(command.Request.PlaceholderDictionary, textTemplate.Placeholders);

            // The reported version comes from the loaded template's AggregateInfo, so it names the
            // version actually used even when the request gave none.
            return new PopulatedTextTemplateModel
            {
                TextTemplateId = command.Identifier.Id,
                TextTemplateVersion = textTemplate.AggregateInfo.Version,
                Body = PopulateTextWithPlaceholderData(textTemplate.Body, command.Request.PlaceholderDictionary, textTemplate.Placeholders, command.Request.ClearMissingPlaceHolders)
            };
        }

        public async Task<TextTemplateSendResponseModel> HandleAsync(TextTemplateCommand<TextTemplateSendRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // Send builds a new populate request, so ClearMissingPlaceHolders keeps its default of
            // true and any unmatched placeholders are blanked.
            var populatedTextTemplate = await HandleAsync(new TextTemplateCommand<TextTemplateCreatePopulatedTextTemplateRequest>(
                command.Identifier,
                new TextTemplateCreatePopulatedTextTemplateRequest
                {
                    PlaceholderDictionary = command.Request.PlaceholderDictionary,
                    Version = command.Request.Version,
                    Language = command.Request.Language
                },
                command.CreatedByUserId), cancellationToken).ConfigureAwait(false);
            // The text is sent only after population succeeds; if SendAsync throws, no response
            // model is returned.
            await texter.SendAsync(command.Request.To, populatedTextTemplate.Body, cancellationToken).ConfigureAwait(false);

            return new TextTemplateSendResponseModel
            {
                PopulatedTextTemplate = populatedTextTemplate,
                To = command.Request.To
            };
        }

        public async Task<TextTemplateModel> HandleAsync(TextTemplateCommand<TextTemplateChangeArchivedRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // Archive changes also require an ETag before the load.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var aggregateWithMetadata = await textTemplateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Only the archived flag changes, and no placeholder check runs.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            return await textTemplateRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Turns CRLF into LF and then deletes any remaining lone CR; for example "a\r\nb\rc"
        /// becomes "a\nbc". Null and empty strings are returned unchanged.
        /// </summary>
        private static string NormalizeLineEndings(string text)
        {
            return string.IsNullOrEmpty(text) ? text : text.Replace("\r\n", "\n").Replace("\r", "");
        }

        /// <summary>
        /// Keeps only entries whose key is in the template's placeholder list, comparing with the
        /// default case-sensitive string comparer. It returns null for null or empty input, or when
        /// no entries remain. A null placeholder list gives an empty set, so every entry is
        /// dropped. Dictionary keys are unique, so Add cannot meet a duplicate.
        /// </summary>
        private Dictionary<string, string> RemovePlaceholderNotInTemplate(Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders)
        {
            if (placeholderDictionary == null || !placeholderDictionary.Any())
            {
                return null;
            }

            var placeholdersHashSet = placeholders == null
                ? new HashSet<string>()
                : new HashSet<string>(placeholders);

            var filteredPlaceholderDictionary = new Dictionary<string, string>();
            foreach (var pair in placeholderDictionary)
            {
                if (placeholdersHashSet.Contains(pair.Key))
                {
                    filteredPlaceholderDictionary.Add(pair.Key, pair.Value);
                }
            }

            return filteredPlaceholderDictionary.Any() ? filteredPlaceholderDictionary : null;
         }

        /// <summary>
        /// Replaces {{name}} for each listed placeholder and leaves braces that are not in the list
        /// alone. A missing value becomes empty when clearMissingPlaceHolders is true; otherwise
        /// the key stays as written. For example, "Hi {{name}}, {{code}}" with values {name: "X"}
        /// and placeholders [name, code] gives "Hi X, ", or "Hi X, {{code}}" when clearing is off.
        /// </summary>
        private string PopulateTextWithPlaceholderData(string text, Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders, bool clearMissingPlaceHolders = true)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            if (placeholders == null || !placeholders.Any())
            {
                return text;
            }

            foreach (var placeHolder in placeholders)
            {
                var key = "{{" + placeHolder + "}}";
                string value;
                if (placeholderDictionary != null && placeholderDictionary.ContainsKey(placeHolder))
                {
                    // A null value in the dictionary removes the key's occurrences, because
                    // string.Replace treats a null replacement as empty.
                    value = placeholderDictionary[placeHolder];
                }
                else
                {
                    value = clearMissingPlaceHolders ? string.Empty : key;
                }

                // Replacements run in list order on the growing result, so a value that itself
                // contains {{other}} can be replaced by a later placeholder.
                text = text.Replace(key, value);
            }

            return text;
        }
    }
}
