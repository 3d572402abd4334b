/*
 * Carries out the email template commands: add, change, archive, Excel import, filling a template
 * with values, and sending it. Add and change normalize the body's line endings and derive
 * placeholder keys from the subject and body. EmailTemplateAggregate then validates the content
 * before the repository inserts or updates it. Filling reads the template through the query
 * handler, drops values for keys the template lacks, wraps the body in the base template and
 * substitutes the {{key}} markers. Sending reuses filling and hands the result to the emailer;
 * import validates every row before it writes any.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Aggregate;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands
{
    public class EmailTemplateCommandHandler : IEmailTemplateCommandHandler
    {
        private readonly IEmailTemplateRepository emailTemplateRepository;
        private readonly IEmailer emailer;
        private readonly IEmailTemplateExcelReader emailTemplateExcelReader;
        private readonly IEmailTemplateQueryHandler emailTemplateQueryHandler;
        private readonly IBaseEmailTemplateReader baseEmailTemplateReader;

        public EmailTemplateCommandHandler(IEmailTemplateRepository emailTemplateRepository, IEmailer emailer, IEmailTemplateExcelReader emailTemplateExcelReader,
            IEmailTemplateQueryHandler emailTemplateQueryHandler, IBaseEmailTemplateReader baseEmailTemplateReader)
        {
            this.emailTemplateRepository = emailTemplateRepository;
            this.emailer = emailer;
            this.emailTemplateExcelReader = emailTemplateExcelReader;
            this.emailTemplateQueryHandler = emailTemplateQueryHandler;
            this.baseEmailTemplateReader = baseEmailTemplateReader;
        }

        /// <summary>
        /// Placeholders are derived from the normalized body, so a body that uses {{name}} puts
        /// "name" in the list. The aggregate constructor throws before any insert if the id or the
        /// content fails validation.
        /// </summary>
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // The normalized body is written back onto the incoming request before it is copied,
            // so the caller's request object changes too.
            command.Request.Body = NormalizeLineEndings(command.Request.Body);
            var emailTemplateAddForAggregateRequest = new EmailTemplateAddForAggregateRequest
            {
                Body = command.Request.Body,
                Subject = command.Request.Subject,
                Placeholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(command.Request.Subject, command.Request.Body)
            };

            var emailTemplateAggregate = new EmailTemplateAggregate(command.Identifier, emailTemplateAddForAggregateRequest);
            return await emailTemplateRepository.InsertAsync(emailTemplateAggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Rejects a missing or blank ETag before loading; the whole identifier, ETag included, is
        /// passed to LoadAsync.
        /// </summary>
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregate = await emailTemplateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            command.Request.Body = NormalizeLineEndings(command.Request.Body);
            var emailTemplateChangeForAggregateRequest = new EmailTemplateChangeForAggregateRequest
            {
                Body = command.Request.Body,
                Subject = command.Request.Subject,
                Placeholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(command.Request.Subject, command.Request.Body),
                Archived = command.Request.Archived
            };

            // Apply validates the new content and throws before touching the loaded aggregate, so
            // a bad request leaves nothing to update.
            aggregate.Aggregate.Apply(emailTemplateChangeForAggregateRequest);

            return await emailTemplateRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the versioned query only when Version has a value and the id-only query otherwise;
        /// Language is passed to either query.
        /// </summary>
        public async Task<PopulatedEmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            EmailTemplateModel emailTemplate;
            if (command.Request.Version.HasValue)
            {
                emailTemplate = await emailTemplateQueryHandler.HandleAsync(new EmailTemplateGetByIdAndVersionQuery { Id = command.Identifier.Id, Version = command.Request.Version.Value, Language = command.Request.Language }, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                emailTemplate = await emailTemplateQueryHandler.HandleAsync(new EmailTemplateGetByIdQuery { Id = command.Identifier.Id, Language = command.Request.Language }, cancellationToken).ConfigureAwait(false);
            }

            // Replaces the request's dictionary with a filtered copy that holds only keys the
            // template declares. The copy is null when nothing remains, and PopulateEmailText
            // treats null as no values.
            command.Request.PlaceholderDictionary = RemovePlaceholderNotInTemplate(command.Request.PlaceholderDictionary, emailTemplate.Placeholders);

            // The base template is read on every call and applied only to the body; the subject is
            // passed null, so it is not wrapped.
            var baseEmailTemplate = await baseEmailTemplateReader.GetAsStringAsync(cancellationToken).ConfigureAwait(false);

            // EmailTemplateVersion comes from the loaded template, so when Version was omitted it
            // reports the version the id-only query returned.
            return new PopulatedEmailTemplateModel
            {
                EmailTemplateId = command.Identifier.Id,
                EmailTemplateVersion = emailTemplate.AggregateInfo.Version,
                Body = PopulateEmailText(emailTemplate.Body, command.Request.PlaceholderDictionary, emailTemplate.Placeholders, baseEmailTemplate, command.Request.ClearMissingPlaceHolders),
                Subject = PopulateEmailText(emailTemplate.Subject, command.Request.PlaceholderDictionary, emailTemplate.Placeholders, null, command.Request.ClearMissingPlaceHolders)
            };
        }

        /// <summary>
        /// Sends the filled subject and body to the addresses in To and returns them together with
        /// the recipients.
        /// </summary>
        public async Task<EmailTemplateSendResponseModel> HandleAsync(EmailTemplateCommand<EmailTemplateSendRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            // The fill request copies the dictionary, version and language.
            // ClearMissingPlaceHolders is not set, so the fill request keeps its constructor
            // default of true.
            var populatedEmailTemplate = await HandleAsync(new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(command.Identifier, new EmailTemplateCreatePopulatedEmailTemplateRequest
            {
                PlaceholderDictionary = command.Request.PlaceholderDictionary,
                Version = command.Request.Version,
                Language = command.Request.Language
            }, command.CreatedByUserId), cancellationToken).ConfigureAwait(false);

            // DebugText carries the template id along with the message.
            await emailer.SendAsync(new EmailSendRequestModel
            {
                To = command.Request.To,
                Body = populatedEmailTemplate.Body,
                Subject = populatedEmailTemplate.Subject,
                DebugText = command.Identifier.Id
            }, cancellationToken).ConfigureAwait(false);

            return new EmailTemplateSendResponseModel
            {
                PopulatedEmailTemplate = populatedEmailTemplate,
                To = command.Request.To
            };
        }

        /// <summary>
        /// Returns an empty list when the reader yields null or no rows. Otherwise the result holds
        /// one model per row, in row order, whether that row was inserted, updated or left as
        /// stored.
        /// </summary>
        public async Task<IEnumerable<EmailTemplateModel>> HandleAsync(EmailTemplateCommand<EmailTemplateImportExcelFileRequest> command, CancellationToken cancellationToken = default)
        {
            var result = new List<EmailTemplateModel>();
            var emailTemplateExcelRowModels = emailTemplateExcelReader.GetExcelModel(command.Request.File);
            if (emailTemplateExcelRowModels == null || !emailTemplateExcelRowModels.Any())
            {
                return result;
            }

            // The row checks run in this order and the first failure throws, so a file with both
            // an empty Id and an empty Body reports the Id.
            if (emailTemplateExcelRowModels.Select(r => r.Id).Any(string.IsNullOrEmpty))
            {
                throw new InvalidOperationException("Excel file has at least one empty Id.");
            }

            if (emailTemplateExcelRowModels.Select(r => r.Subject).Any(string.IsNullOrEmpty))
            {
                throw new InvalidOperationException("Excel file has at least one empty Subject.");
            }

            // Ids are compared exactly: with rows "a", "b", "a", Distinct gives 2 against 3 rows
            // and the import stops.
            if (emailTemplateExcelRowModels.Select(r => r.Id).Distinct().Count() != emailTemplateExcelRowModels.Count())
            {
                throw new InvalidOperationException("Excel file has duplicate Ids.");
            }

            if (emailTemplateExcelRowModels.Any(r => string.IsNullOrEmpty(r.Body)))
            {
                throw new InvalidOperationException("Excel file has at least one empty Body.");
            }

            // Bodies are normalized before validation and before the comparison with stored
            // templates, so differences in line endings alone do not count as a change.
            foreach (var rowModel in emailTemplateExcelRowModels)
            {
                rowModel.Body = NormalizeLineEndings(rowModel.Body);
            }

            // We need to validate the whole excel file before saving anything.
            foreach (var rowModel in emailTemplateExcelRowModels)
            {
                var emailTemplateAddForAggregateRequest = new EmailTemplateAddForAggregateRequest
                {
                    Body = rowModel.Body,
                    Subject = rowModel.Subject,
                    Placeholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(rowModel.Subject, rowModel.Body)
                };

                // The constructed aggregate is discarded; only its constructor's exceptions
                // matter, and they stop the import before the first write.
                new EmailTemplateAggregate(new EmailTemplateIdentifier(rowModel.Id), emailTemplateAddForAggregateRequest);
            }

            // Fetches every stored template page by page and keys them by id; ToDictionary throws
            // if two stored templates share an id.
            var emailTemplates = await GetAllEmailTemplatesAsync(cancellationToken).ConfigureAwait(false);
            var emailTemplatesNameDictionary = emailTemplates.ToDictionary(v => v.Id);

            foreach (var rowModel in emailTemplateExcelRowModels)
            {
                if (emailTemplatesNameDictionary.ContainsKey(rowModel.Id))
                {
                    var currentEmailTemplate = emailTemplatesNameDictionary[rowModel.Id];
                    if (command.Request.OverrideEmailTemplates)
                    {
                        // A stored template whose subject and body both equal the normalized row
                        // is returned as it is, without an update.
                        if (currentEmailTemplate.Subject == rowModel.Subject && currentEmailTemplate.Body == rowModel.Body)
                        {
                            result.Add(currentEmailTemplate);
                            continue;
                        }

                        var aggregate = await emailTemplateRepository.LoadAsync(new EmailTemplateIdentifier(currentEmailTemplate.Id), cancellationToken).ConfigureAwait(false);

                        // Archived is copied from the stored template, so an import never archives
                        // or restores a template.
                        var emailTemplateChangeForAggregateRequest = new EmailTemplateChangeForAggregateRequest
                        {
                            Subject = rowModel.Subject,
                            Body = rowModel.Body,
                            Placeholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(rowModel.Subject, rowModel.Body),
                            Archived = currentEmailTemplate.Archived
                        };

                        aggregate.Aggregate.Apply(emailTemplateChangeForAggregateRequest);

                        var addedEmailTemplate = await emailTemplateRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
                        result.Add(addedEmailTemplate);
                        continue;
                    }

                    // Without OverrideEmailTemplates a stored template is kept and returned as
                    // stored, even when the row differs.
                    result.Add(currentEmailTemplate);
                    continue;
                }

                // Rows whose id is not stored yet are inserted whether or not override is set.
                var emailTemplateAddForAggregateRequest = new EmailTemplateAddForAggregateRequest
                {
                    Body = rowModel.Body,
                    Subject = rowModel.Subject,
                    Placeholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(rowModel.Subject, rowModel.Body)
                };
                var emailTemplateAggregate = new EmailTemplateAggregate(new EmailTemplateIdentifier(rowModel.Id), emailTemplateAddForAggregateRequest);
                var model = await emailTemplateRepository.InsertAsync(emailTemplateAggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Requires an ETag as the change handler does, but applies only the archived flag and runs
        /// no content validation.
        /// </summary>
        public async Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeArchivedRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException("Request");
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var aggregate = await emailTemplateRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregate.Aggregate.Apply(command.Request);

            return await emailTemplateRepository.UpdateAsync(aggregate, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Turns "a\r\nb\rc" into "a\nbc": CRLF pairs become LF first, then any remaining lone CR
        /// is removed rather than converted. Null or empty input is returned unchanged.
        /// </summary>
        private static string NormalizeLineEndings(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Replace("\r\n", "\n").Replace("\r", "");
            }

            return text;
        }

        private void ValidatePlaceholderDictionary(Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders)
        {
            if (placeholderDictionary == null || !placeholderDictionary.Any())
            {
                return;
            }

            var placeholdersHash = placeholders != null ? new HashSet<string>(placeholders) : new HashSet<string>();

            foreach (var key in placeholderDictionary.Keys)
            {
                if (!placeholdersHash.Contains(key))
                {
                    throw new ObjectNotFoundException($"placeholder '{key}' was not found in the email template placeholders");
                }
            }
        }

        /// <summary>
        /// Keeps only entries whose key is one of the template's placeholders. With placeholders
        /// ["name"] and values {name: "Ana", x: "1"}, the result is {name: "Ana"}. Returns null for
        /// null or empty input, or when no key matches.
        /// </summary>
        private Dictionary<string, string> RemovePlaceholderNotInTemplate(Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders)
        {
            if (placeholderDictionary == null || !placeholderDictionary.Any())
            {
                return null;
            }

            // A null placeholder list becomes an empty set, so every entry is dropped and the
            // method returns null.
            var placeholdersHash = placeholders != null ? new HashSet<string>(placeholders) : new HashSet<string>();

            var resultPlaceholderDictionary = new Dictionary<string, string>();
            foreach (var item in placeholderDictionary)
            {
                if (placeholdersHash.Contains(item.Key))
                {
                    resultPlaceholderDictionary.Add(item.Key, item.Value);
                }
            }

            if (!resultPlaceholderDictionary.Any())
            {
                return null;
            }

            return resultPlaceholderDictionary;
        }

        /// <summary>
        /// A non-empty baseEmailTemplate first receives the text at its {{Content}} marker, so
        /// placeholders inside the base template are substituted too. Each declared placeholder is
        /// then replaced everywhere it occurs. "Hi {{name}}" with {name: "Ana"} gives "Hi Ana".
        /// With no value it gives "Hi " when clearing and stays unchanged otherwise. Markers for
        /// keys that are not declared are never touched.
        /// </summary>
        private string PopulateEmailText(string text, Dictionary<string, string> placeholderDictionary, IEnumerable<string> placeholders, string baseEmailTemplate, bool clearMissingPlaceHolders = true)
        {
            // Added support for {{Content}} for behaviors that uses the whole body as a placeholder.
            text = string.IsNullOrEmpty(baseEmailTemplate) ? text : baseEmailTemplate.Replace("{{Content}}", text);

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // Without declared placeholders nothing is substituted, even when values were
            // supplied.
            if (placeholders == null || !placeholders.Any())
            {
                return text;
            }

            foreach (var placeholder in placeholders)
            {
                var placeholderInText = $"{{{{{placeholder}}}}}";
                string replaceWith;
                if (placeholderDictionary != null && placeholderDictionary.ContainsKey(placeholder))
                {
                    replaceWith = placeholderDictionary[placeholder];
                }
                else
                {
                    replaceWith = clearMissingPlaceHolders ? string.Empty : placeholderInText;
                }

                text = text.Replace(placeholderInText, replaceWith);
            }

            return text;
        }

        /// <summary>
        /// Starts with a null continuation token and passes each page's token to the next request,
        /// stopping when a page returns a null token. Pages with null or empty Items add nothing
        /// but do not end the loop.
        /// </summary>
        private async Task<IEnumerable<EmailTemplateModel>> GetAllEmailTemplatesAsync(CancellationToken cancellationToken = default)
        {
            var list = new List<EmailTemplateModel>();
            string token = null;
            while (true)
            {
                var emailTemplateQueryResult = await emailTemplateQueryHandler.HandleAsync(new EmailTemplateGetAllQuery { PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel { ContinuationToken = token } }, cancellationToken).ConfigureAwait(false);
                if (emailTemplateQueryResult.Items != null && emailTemplateQueryResult.Items.Any())
                {
                    list.AddRange(emailTemplateQueryResult.Items);
                }

                if (emailTemplateQueryResult.ContinuationToken == null)
                {
                    break;
                }

                token = emailTemplateQueryResult.ContinuationToken;
            }

            return list;
        }
    }
}
