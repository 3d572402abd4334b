/*
 * Answers email template queries by reading templates through the reader and then swapping in
 * translated subject and body text when a non-English language is requested. Single-template and
 * paged results follow the same rule. Translations are looked up by ids derived from each template
 * and are applied only when they contain exactly the template's stored placeholders, so a
 * translation that drops or adds a placeholder leaves the English text in place. The get-all
 * handler joins reader pages until the requested item count is reached. The Excel export gathers
 * all templates through that handler and passes the rows to the writer.
 */
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using System;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries
{
  public class EmailTemplateQueryHandler : IEmailTemplateQueryHandler
  {
    private readonly IEmailTemplateExcelWriter emailTemplateExcelWriter;
    private readonly IEmailTemplateReader emailTemplateReader;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
    private readonly ILanguageQueryHandler languageQueryHandler;

    public EmailTemplateQueryHandler(IEmailTemplateReader emailTemplateReader,
      IEmailTemplateExcelWriter emailTemplateExcelWriter,
      ITextTranslationQueryHandler textTranslationQueryHandler,
      ILanguageQueryHandler languageQueryHandler)
    {
        this.emailTemplateExcelWriter = emailTemplateExcelWriter;
        this.emailTemplateReader = emailTemplateReader;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
        this.languageQueryHandler = languageQueryHandler;
    }

    /// <summary>
    /// Reads the requested version and then translates it; a null from the reader is returned
    /// unchanged.
    /// </summary>
    public async Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default)
    {
      var emailTemplate = await emailTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
      return await ApplyTranslationsAsync(emailTemplate, query.Language, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Same flow as the versioned lookup, but without a version.
    /// </summary>
    public async Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default)
    {
      var emailTemplate = await emailTemplateReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
      return await ApplyTranslationsAsync(emailTemplate, query.Language, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// May call the reader several times, because filtering or short pages can leave fewer items
    /// than requested.
    /// </summary>
    public async Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var models = new List<EmailTemplateModel>();
        var continuationToken = query.PageParameters?.ContinuationToken;
        do
        {
            // Each reader call asks only for the items still missing: with MaxItemCount 10 and 4
            // already collected, it requests 6.
            int? maxItemCount = null;
            if (query.PageParameters?.MaxItemCount != null)
            {
                maxItemCount = query.PageParameters.MaxItemCount.Value - models.Count;
            }

            // A new query is built without Language, so the reader returns untranslated text, and
            // translation runs once on the combined items afterwards.
            var page = await emailTemplateReader.HandleAsync(new EmailTemplateGetAllQuery
            {
                PageParameters = new PageParametersModel
                {
                    MaxItemCount = maxItemCount,
                    ContinuationToken = continuationToken
                },
                Archived = query.Archived,
                BlobModifiedOnOrAfter = query.BlobModifiedOnOrAfter
            },cancellationToken)
              .ConfigureAwait(false);

            if (page.Items != null && page.Items.Any())
            {
                // Archived is checked again here, so only items whose flag equals the requested
                // value are kept; with no value, every item passes.
                models.AddRange(page.Items.Where(i => (query.Archived.HasValue ? i.Archived == query.Archived.Value : true)));
            }

            // The result carries the last reader token, which is null once every page has been
            // read.
            continuationToken = page.ContinuationToken;
        }
        while (continuationToken != null && (query.PageParameters?.MaxItemCount == null || models.Count < query.PageParameters.MaxItemCount.Value));

        var result = new PagedResult<EmailTemplateModel>
        {
            ContinuationToken = continuationToken,
            Items = models
        };

        return await ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Templates are read without a Language, so the exported rows hold untranslated text.
    /// </summary>
    public async Task<byte[]> HandleAsync(EmailTemplateExportExcelFileQuery query, CancellationToken cancellationToken = default)
    {
      var allEmailTemplates = await GetAllEmailTemplatesAsync(query.Archived, cancellationToken).ConfigureAwait(false);
      var excelRowModels = allEmailTemplates
          ?.Select(v => new EmailTemplateExcelRowModel
          {
            Id = v.Id,
            Body = v.Body,
            Subject = v.Subject,
            Archived = v.Archived
          });

      return emailTemplateExcelWriter.GetFileAsBytes(excelRowModels);
    }

    /// <summary>
    /// Builds the complete list by calling the get-all handler with each returned continuation
    /// token until no token comes back.
    /// </summary>
    private async Task<IEnumerable<EmailTemplateModel>> GetAllEmailTemplatesAsync(bool? archived, CancellationToken cancellationToken = default)
    {
        var allEmailTemplateModels = new List<EmailTemplateModel>();
        string continuationToken = null;
        do
        {
            var pagedEmailTemplateModels = await HandleAsync(new EmailTemplateGetAllQuery
            {
                PageParameters = new PageParametersModel { ContinuationToken = continuationToken },
                Archived = archived
            },cancellationToken)
                .ConfigureAwait(false);

            if (pagedEmailTemplateModels.Items != null && pagedEmailTemplateModels.Items.Any())
            {
                allEmailTemplateModels.AddRange(pagedEmailTemplateModels.Items);
            }

            continuationToken = pagedEmailTemplateModels.ContinuationToken;
        } while (continuationToken != null);

        return allEmailTemplateModels;
    }

    /// <summary>
    /// Changes the passed model in place and returns it.
    /// </summary>
    private async Task<EmailTemplateModel> ApplyTranslationsAsync(EmailTemplateModel emailTemplate, string language, CancellationToken cancellationToken = default)
    {
      // A null template, no language or "en" returns the template without any translation lookup.
      if (emailTemplate == null || string.IsNullOrEmpty(language) || language == "en")
      {
        return emailTemplate;
      }

      var languageModel = await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);
      
      // These keys come from the template itself and serve as the translation ids, so both texts
      // are fetched in one request.
      string subjectKey = EnglishTextIdCalculator.GetEmailTemplateSubjectId(emailTemplate);
      string bodyKey = EnglishTextIdCalculator.GetEmailTemplateBodyId(emailTemplate);
      
      List<string> translationIds = new List<string>
      {
        subjectKey , bodyKey
      };
      var textTranslations = await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false);
      // ToDictionary throws ArgumentException if the translation service returns two entries with
      // the same Id.
      var textTranslationsDict = textTranslations.ToDictionary(t => t.Id, t => t.Text);
      
      // A null placeholder list is treated as an empty set so that it can still be compared.
      var placeholdersHashSet = emailTemplate.Placeholders == null ? new HashSet<string>() : new HashSet<string>(emailTemplate.Placeholders);
      string newSubject = emailTemplate.Subject;
      string newBody = emailTemplate.Body;

      // A missing translation keeps the English text for that part only.
      if (textTranslationsDict.ContainsKey(subjectKey))
      {
        newSubject = textTranslationsDict[subjectKey];
      }
      if (textTranslationsDict.ContainsKey(bodyKey))
      {
        newBody = textTranslationsDict[bodyKey];
      }

      // Stored {"name"} with translated body "Hallo {{name}}" gives {"name"}, an equal set, so the
      // translation is applied; a body of "Hallo" gives an empty set, so the subject and body both
      // keep the English text.
      var newPlaceholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(newSubject, newBody);
      var newPlaceholdersHashSet = newPlaceholders == null ? new HashSet<string>() : new HashSet<string>(newPlaceholders);
      if (placeholdersHashSet.SetEquals(newPlaceholdersHashSet))
      {
        emailTemplate.Subject = newSubject;
        emailTemplate.Body = newBody;
      }

      return emailTemplate;
    }
    /// <summary>
    /// Translates every item in the page using one translation request, with the same placeholder
    /// rule as the single-template version.
    /// </summary>
    private async Task<PagedResult<EmailTemplateModel>> ApplyTranslationsAsync(PagedResult<EmailTemplateModel> result, string language, CancellationToken cancellationToken = default)
    {
      // An empty or null page, no language or "en" returns the result untouched.
      if ((result.Items == null) || !result.Items.Any()|| string.IsNullOrEmpty(language) || language == "en")
      {
        return result;
      }

      var languageModel = await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);
      List<string> translationIds = new List<string>();
      // Adds two ids per item, so a page of 3 templates requests 6 translations.
      result.Items.ToList().ForEach(r => 
        {
          translationIds.Add(EnglishTextIdCalculator.GetEmailTemplateBodyId(r));
          translationIds.Add(EnglishTextIdCalculator.GetEmailTemplateSubjectId(r));
        });
      var textTranslations = await GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false);
      var textTranslationsDict = textTranslations.ToDictionary(t => t.Id, t => t.Text);

      // Items are changed in place, and each item is checked on its own, so one failing
      // placeholder check does not affect the others.
      foreach (var item in result.Items)
      {
        string newSubject = item.Subject;
        string newBody = item.Body;
        HashSet<string> placeholdersHashSet = item.Placeholders == null ? new HashSet<string>() : new HashSet<string>(item.Placeholders);

        var bodyKey = EnglishTextIdCalculator.GetEmailTemplateBodyId(item);
        var subjectKey = EnglishTextIdCalculator.GetEmailTemplateSubjectId(item);

        if (textTranslationsDict.ContainsKey(bodyKey))
        {
          newBody = textTranslationsDict[bodyKey];
        }
        if (textTranslationsDict.ContainsKey(subjectKey))
        {
          newSubject = textTranslationsDict[subjectKey];
        }

        var newPlaceholders = EmailTemplatePlaceHolderCalculator.GetPlaceholdersFromSubjectAndBody(newSubject, newBody);
        var newPlaceholdersHashSet = newPlaceholders == null ? new HashSet<string>() : new HashSet<string>(newPlaceholders);
        if (placeholdersHashSet.SetEquals(newPlaceholdersHashSet))
        {
          item.Subject = newSubject;
          item.Body = newBody;
        }
      }

      return result;
    }

    /// <summary>
    /// Requests all matching translations at once by setting Paged to false, and returns only the
    /// Items of the result.
    /// </summary>
    private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default)
    {
      var results = await textTranslationQueryHandler
          .HandleAsync(new TextTranslationGetAllQuery
          {
            Language = language,
            Ids = translationIds,
            Paged = false
          }, cancellationToken)
          .ConfigureAwait(false);
      var textTranslations = results.Items;
      return textTranslations;
    }
  }
}
