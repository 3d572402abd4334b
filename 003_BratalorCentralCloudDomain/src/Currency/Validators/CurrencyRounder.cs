/*
 * Rounds amounts to two decimals with banker's rounding and ignores the currency argument; 2.345
 * becomes 2.34.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.Currency.Validators;

public static class CurrencyRounder
{
    public static decimal Round(decimal value, string currency)
    {
        return Math.Round(value, 2, MidpointRounding.ToEven);
    }
}
