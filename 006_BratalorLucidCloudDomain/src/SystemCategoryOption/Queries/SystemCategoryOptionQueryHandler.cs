/*
 * Serves system category option queries from the full list the reader returns, filtering it in
 * memory and then swapping in translated names. Both reads fetch every option and narrow the set.
 * ApplyTranslationsAsync then builds one key per option with EnglishTextIdCalculator. It fetches
 * translations for those keys in one call and overwrites Name where a translation exists.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.EnglishText;
using Bratalor.Lucid.Cloud.Domain.Language.Models;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Queries;

public class SystemCategoryOptionQueryHandler : ISystemCategoryOptionQueryHandler
{
    private readonly ISystemCategoryOptionReader systemCategoryOptionReader;
    private readonly ILanguageQueryHandler languageQueryHandler;
    private readonly ITextTranslationQueryHandler textTranslationQueryHandler;

    public SystemCategoryOptionQueryHandler( ISystemCategoryOptionReader systemCategoryOptionReader, ILanguageQueryHandler languageQueryHandler, ITextTranslationQueryHandler textTranslationQueryHandler )
    {
        this.systemCategoryOptionReader = systemCategoryOptionReader;
        this.languageQueryHandler = languageQueryHandler;
        this.textTranslationQueryHandler = textTranslationQueryHandler;
    }
    
    public async Task<SystemCategoryOptionModel> HandleAsync( SystemCategoryOptionGetByIdQuery query, CancellationToken cancellationToken = default )
    {
        // The Id is validated before any read, so a missing Id fails without touching the reader.
        RequiredStringValidator.Validate( query.Id, nameof(query.Id) );

        IEnumerable<SystemCategoryOptionModel> all = await systemCategoryOptionReader.GetAllAsync( cancellationToken ).ConfigureAwait( false );
        
        // SingleOrDefault throws if two options share this Id, and yields null when none match.
        SystemCategoryOptionModel model = all.SingleOrDefault( o => o.Id == query.Id );

        if ( model == null )
        {
            throw new ObjectNotFoundException( "SystemCategoryOption " + query.Id + " not found" );
        }

        await ApplyTranslationsAsync( model, query.Language, cancellationToken ).ConfigureAwait( false );

        return model;
    }

    public async Task<IEnumerable<SystemCategoryOptionModel>> HandleAsync( SystemCategoryOptionGetAllQuery query, CancellationToken cancellationToken = default )
    {
        IEnumerable<SystemCategoryOptionModel> all = await systemCategoryOptionReader.GetAllAsync( cancellationToken ).ConfigureAwait( false );

        // A null or empty source returns a fresh empty list, skipping filters and translation.
        if ( all == null || !all.Any() )
        {
            return new List<SystemCategoryOptionModel>();
        }

        // Example: Ids [a, c] over options a, b and c keeps a and c.
        if ( query.Ids != null && query.Ids.Any() )
        {
            // ToList fixes the filtered result, so the translation loops and the returned value
            // enumerate the same objects.
            all = all.Where( o => query.Ids.Contains( o.Id ) ).ToList();
        }

        // Null keeps both states; true or false keeps only options with that state.
        if ( query.Archived.HasValue )
        {
            all = all.Where( o => query.Archived.Value == o.Archived ).ToList();
        }

        await ApplyTranslationsAsync( all, query.Language, cancellationToken ).ConfigureAwait( false );
            
        return all;
    }
    
    private async Task ApplyTranslationsAsync( IEnumerable<SystemCategoryOptionModel> systemCategoryOptions, string language, CancellationToken cancellationToken )
    {
        // No work is done for an empty set, a missing language or English, so names stay as
        // stored.
        if ( systemCategoryOptions == null || !systemCategoryOptions.Any() || string.IsNullOrEmpty( language ) || language == "en" )
        {
            return;
        }

        LanguageModel languageToTranslate = await languageQueryHandler.HandleAsync( new LanguageGetByIdQuery
        {
            Id = language
        }, cancellationToken ).ConfigureAwait( false );

        List<string> customTextKeys = new();

        foreach ( SystemCategoryOptionModel systemCategoryOption in systemCategoryOptions )
        {
            string nameId = EnglishTextIdCalculator.GetSystemCategoryOptionNameId( systemCategoryOption );
            customTextKeys.Add( nameId );
        }

        // ToDictionary throws if the translations contain the same Id twice.
        Dictionary<string, string> customTextTranslations = ( await textTranslationQueryHandler.GetTranslationsAsync( customTextKeys, language, cancellationToken ).ConfigureAwait( false ) )
            .ToDictionary( t => t.Id, t => t.Text );

        foreach ( SystemCategoryOptionModel systemCategoryOption in systemCategoryOptions )
        {
            string nameId = EnglishTextIdCalculator.GetSystemCategoryOptionNameId( systemCategoryOption );

            // Example: language fr with keys k1 and k2, where only k1 is translated. The first
            // option's Name becomes the fr text, and the second keeps its stored Name.
            if ( customTextTranslations.ContainsKey( nameId ) )
            {
                systemCategoryOption.Name = customTextTranslations[nameId];
            }
        }
    }
    
    /// <summary>
    /// Follows the list overload for a single option: guard, language lookup, one key, one
    /// translation call.
    /// </summary>
    private async Task ApplyTranslationsAsync( SystemCategoryOptionModel systemCategoryOption, string language, CancellationToken cancellationToken )
    {
        if ( systemCategoryOption == null || string.IsNullOrEmpty( language ) || language == "en" )
        {
            return;
        }

        await languageQueryHandler.HandleAsync( new LanguageGetByIdQuery
        {
            Id = language
        }, cancellationToken ).ConfigureAwait( false );

        List<string> customTextKeys = new();

        string nameKey = EnglishTextIdCalculator.GetSystemCategoryOptionNameId( systemCategoryOption );
        customTextKeys.Add( nameKey );

        Dictionary<string, string> customTextTranslations = ( await textTranslationQueryHandler.GetTranslationsAsync( customTextKeys, language, cancellationToken ).ConfigureAwait( false ) )
            .ToDictionary( t => t.Id, t => t.Text );

        if ( customTextTranslations.ContainsKey( nameKey ) )
        {
            systemCategoryOption.Name = customTextTranslations[nameKey];
        }
    }

}
