/*
 * Holds a balance product's validated state: id, a name of at most 100 characters, a professional
 * flag, optional aliases, and archived and promotion-only flags. Both the add-request constructor
 * and Apply assign through private setters that validate each value. Both then call
 * ValidateNameAndAliases, so the name never matches an alias after full normalization. Apply hands
 * alias maintenance to AliasManager, passing the new and old names before Name is overwritten.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Aggregate;

public class ChargifyBalanceProductAggregate : IAggregate
{
    private string id;
    private string name;
    private IEnumerable<string> aliases;

    private ChargifyBalanceProductAggregate()
    {
        OnlyShowWithPromotion = false;
    }

    [Identifier("ChargifyBalanceProducts")]
    public string Id
    {
        get => id;

        private set
        {
            RequiredStringValidator.Validate(value, nameof(Id));
            id = value;
        }
    }

    public string Name
    {
        get => name;

        private set
        {
            RequiredStringValidator.Validate(value, nameof(Name));
            if(value.Length > 100)
                throw new ArgumentException($"Invalid name '{value}'. Name cannot be longer that 100 characters.");
            name = value;
        }
    }

    public bool Professional { get; private set; }

    public IEnumerable<string> Aliases
    {
        get => aliases;

        private set
        {
            // Null or empty input collapses to null, so an empty alias list is never stored.
            if(value == null || !value.Any())
            {
                aliases = null;
                return;
            }
            
            if(value.Any(a => string.IsNullOrEmpty(a)))
                throw new ArgumentException("Aliases cannot contain items that are blank.");
            
            if(value.Any(a => a.Length > 100))
                throw new ArgumentException("Aliases cannot contain items longer that 100 characters.");

            // Duplicates are found after full normalization and compared against the raw input
            // count, so two aliases that differ only in what the normalizer removes are rejected.
            var valueAliases = value.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full));
            var valueAliasesCount = value.Count();
            if(valueAliases.Distinct().Count() != valueAliasesCount)
                throw new ArgumentException("Aliases cannot contain duplicates.");

            // Stored in ascending order of the original, unnormalized strings.
            aliases = value.OrderBy(a => a);
        }
    }

    public bool Archived { get; private set; }

    public bool OnlyShowWithPromotion { get; private set; }

    public ChargifyBalanceProductAggregate(ChargifyBalanceProductIdentifier identifier,
        ChargifyBalanceProductAddRequest request)
    {
        Id = identifier.Id;

        Archived = false;
        Name = request.Name;
        Professional = request.Professional;
            
        // New products start with no aliases, so the validation below returns at once here.
        Aliases = null;
            
        OnlyShowWithPromotion = request.OnlyShowWithPromotion;
            
        ValidateNameAndAliases();
    }

    private void ValidateNameAndAliases()
    {
        if(Aliases == null || !Aliases.Any())
            return;

        if(Aliases.Any(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full) == StringNormalizer.Normalize(Name, StringNormalizerLevelEnum.Full)))
            throw new InvalidOperationException($"Name cannot be in the aliases.");
    }
        
    public void Apply(ChargifyBalanceProductChangeRequest request)
    {
        // A blank new name is rejected here, before AliasManager can alter the aliases.
        RequiredStringValidator.Validate(request.Name, nameof(Name));

        // This must run while Name still holds the old value, since both the new and current names
        // are passed in.
        Aliases = AliasManager.UpdateAliases(Aliases, request.Name, Name);

        Name = request.Name;
        Professional = request.Professional;
        Archived = request.Archived;
        OnlyShowWithPromotion = request.OnlyShowWithPromotion;
            
        ValidateNameAndAliases();
    }
}
