/*
 * Reads the salt once, at construction; a missing key leaves PinHasherSalt null.
 */
using Bratalor.Central.Cloud.Domain.User.Infrastructure;

namespace Backend.Central.User;

/// <summary>The setting Central:User:PinHasherSalt.</summary>
public class UserSettings : IUserSettings
{
    public UserSettings(IConfiguration configuration)
    {
        PinHasherSalt = configuration["Central:User:PinHasherSalt"];
    }

    public string PinHasherSalt { get; }
}
