/*
 * Program type keys; "compass" here is the same string as the Compass generic product name.
 */
namespace Bratalor.SessionCounter.Domain.Common;

public static class ProgramTypes
{
    public static string Compass = "compass";
    public static string Pro = "pro";
}
