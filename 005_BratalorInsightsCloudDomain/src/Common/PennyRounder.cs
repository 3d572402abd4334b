/*
 * Rounds amounts to cents. RoundDown floors, turning 1.239 into 1.23 and -1.231 into -1.24;
 * RoundUp turns 1.231 into 1.24; AwayFromZero turns 2.345 into 2.35.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class PennyRounder
{
public static decimal RoundDown(double amount)
{
return Convert.ToDecimal(Math.Floor(amount * 100) / 100);
}

public static decimal RoundDown(decimal amount)
{
return Convert.ToDecimal(Math.Floor(amount * 100) / 100);
}

public static decimal RoundUp(decimal amount)
{
return Convert.ToDecimal(Math.Ceiling(amount * 100) / 100);
}

public static decimal AwayFromZero(decimal amount, int decimals = 2)
{
return Math.Round(amount, decimals, MidpointRounding.AwayFromZero);
}
}
}
