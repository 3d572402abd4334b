/*
 * Returns the description section options as one unpaged list. Everything the reader holds is
 * loaded, narrowed to the requested ids if any are given, and then each option's name goes through
 * the shared translation step.
 */
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

/// <summary>
/// Reads the fixed list of description section options, as the system category options are read.
/// </summary>
public class DistributorProductDescriptionSectionOptionQueryHandler : IDistributorProductDescriptionSectionOptionQueryHandler
{
    private readonly IDistributorProductDescriptionSectionOptionReader reader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;

    public DistributorProductDescriptionSectionOptionQueryHandler(IDistributorProductDescriptionSectionOptionReader reader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler)
    {
        this.reader = reader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
    }

    public async Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // A null reader result becomes an empty list, so the filter and the translation below
        // never see null.
        var all = (await reader.GetAllAsync(cancellationToken).ConfigureAwait(false))?.ToList() ?? new List<DistributorProductDescriptionSectionOptionModel>();

        // A null or empty id list means no filter. Ids that match no option are dropped without
        // error, so asking for ["a","x"] when only "a" exists returns one option.
        if (query.Ids != null && query.Ids.Any())
        {
            all = all.Where(o => query.Ids.Contains(o.Id)).ToList();
        }

        // Only Name gets a text id and setter; Id and Archived are returned as read.
        await TranslationApplier.ApplyAsync(languageQueryHandler, textTranslationQueryHandler, all, query.Language, cancellationToken,
            o => new (string, Action<string>)[] { (EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId(o), t => o.Name = t) }).ConfigureAwait(false);

        return all;
    }
}
