namespace Bratalor.Central.Cloud.Domain.User.Infrastructure;

/// <summary>
///     User extra settings
/// </summary>
public interface IUserSettings
{
    /// <summary>
    /// Salt used when hashing user PINs; kept in settings, not per user.
    /// </summary>
    public string PinHasherSalt { get; }
}
