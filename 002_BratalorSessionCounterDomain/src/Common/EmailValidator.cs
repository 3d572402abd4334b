/*
 * Normalizes email strings to lower case and checks their format by trying to build a
 * System.Net.Mail.MailAddress, treating a FormatException as bad input. Validate reports a bad
 * value by throwing ArgumentException, while IsValid returns false. NormalizeAndValidate
 * lowercases first, so the value it checks is the same value it returns.
 */
using System;
using System.Net.Mail;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.Common;

public static class EmailValidator
{
    public static string Normalize(string value)
    {
        // Null and empty both come back as null, so Validate receives null rather than an empty
        // string.
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        return value.ToLowerInvariant();
    }

    public static string NormalizeAndValidate(string value, string paramName)
    {
        var normalized = Normalize(value);
        Validate(normalized, paramName);
        return normalized;
    }

    public static void Validate(string value, string paramName)
    {
        RequiredStringValidator.Validate(value, paramName);
        try
        {
            _ = new MailAddress(value);
        }
        catch (FormatException e)
        {
            // The original FormatException is kept as the inner exception.
            throw new ArgumentException(value + " is not a valid email address for parameter " + paramName,
                e);
        }
    }

    public static bool IsValid(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        try
        {
            _ = new MailAddress(value);
        }
        catch (FormatException)
        {
            return false;
        }

        return true;
    }
}
