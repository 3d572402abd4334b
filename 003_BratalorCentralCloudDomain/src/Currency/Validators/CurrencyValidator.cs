/*
 * Checks currency codes against the cached currency list from ICurrencyQueryHandler. Normalize
 * upper-cases a given code, or substitutes the single default currency for null or empty input.
 * Validate requires a non-empty code that matches exactly one Id. NormalizeAndValidateAsync runs
 * both in that order, so an empty value passes when a default exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Currency.Models;
using Bratalor.Central.Cloud.Domain.Currency.Queries;

namespace Bratalor.Central.Cloud.Domain.Currency.Validators;

public class CurrencyValidator
{
    private readonly ICurrencyQueryHandler currencyQueryHandler;

    public CurrencyValidator(ICurrencyQueryHandler currencyQueryHandler)
    {
        this.currencyQueryHandler = currencyQueryHandler;
    }

    public async Task<string> NormalizeAndValidateAsync(string value, string paramName = "Currency")
    {
        var currencies = await currencyQueryHandler.HandleAsync(new CurrencyGetAllFromCacheQuery()
            ).ConfigureAwait(false);

        var result = Normalize(currencies, value);
        
        Validate(currencies, result, paramName);

        return result;
    }

    public async Task<string> NormalizeAsync(string value)
    {
        var currencies = await currencyQueryHandler.HandleAsync(new CurrencyGetAllFromCacheQuery()
        ).ConfigureAwait(false);

        return Normalize(currencies, value);
    }

    public async Task<string> ValidateAsync(string value, string paramName = "Currency")
    {
        var currencies = await currencyQueryHandler.HandleAsync(new CurrencyGetAllFromCacheQuery()
        ).ConfigureAwait(false);
        
        Validate(currencies, value, paramName);

        return value;
    }

    private string? Normalize(IEnumerable<CurrencyModel> currencies, string? value)
    {
        if (string.IsNullOrEmpty(value))
        {
            // SingleOrDefault throws if more than one currency is marked Default, and finding none
            // throws ObjectNotFoundException.
            var defaultValue = currencies.SingleOrDefault(c => c.Default);

            if (defaultValue == null)
            {
                throw new ObjectNotFoundException("Default Currency not found");
            }

            return defaultValue.Id;
        }
        
        // For example, "usd" becomes "USD". The comparison in Validate is case-sensitive, so
        // ValidateAsync alone rejects "usd" unless the list holds that exact string.
        return value.ToUpperInvariant();
    }

    private void Validate(IEnumerable<CurrencyModel> currencies, string value, string paramName)
    {
        RequiredStringValidator.Validate(value, paramName);

        // A duplicate Id in the list makes SingleOrDefault throw InvalidOperationException rather
        // than pass.
        var currency = currencies.SingleOrDefault(c => c.Id == value);

        if (currency is null)
        {
            throw new ObjectNotFoundException($"Currency {value} not found");
        }
    }
}
