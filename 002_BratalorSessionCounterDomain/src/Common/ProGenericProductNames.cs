/*
 * Lowercase generic product names kept as public static string fields, including evox, elite,
 * select, balance and compass.
 */
namespace Bratalor.SessionCounter.Domain.Common;

public static class ProGenericProductNames
{
    public static string Evox = "evox";
    public static string Elite = "elite";
    public static string Select = "select";
    public static string Balance = "balance";
    public static string Compass = "compass";
}
