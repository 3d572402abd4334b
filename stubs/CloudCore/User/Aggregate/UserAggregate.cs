// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;

namespace ZettaVision.CloudCore.Domain.User.Aggregate;

/// <summary>
/// A sign-in user. The password never lives here (the repository takes it apart); the PIN is kept only as a
/// salted SHA-256 hash.
/// </summary>
public class UserAggregate : IAggregate
{
    [JsonConstructor]
    private UserAggregate()
    {
    }

    public UserAggregate(UserCreateRequest request)
    {
        if (request == null)
            throw new ArgumentNullException(nameof(request));
        Id = GuidId.GetNewId();
        Email = RequiredStringValidator.Validate(request.Email, nameof(request.Email));
        Name = Email;
        PasswordSetupRequired = request.PasswordSetupRequired;
        Roles = new List<string>();
    }

    [Identifier("Users")]
    [JsonProperty]
    public string Id { get; private set; }

    [JsonProperty]
    public string Email { get; private set; }

    [JsonProperty]
    public string Name { get; private set; }

    [JsonProperty]
    public string GivenName { get; private set; }

    [JsonProperty]
    public string FamilyName { get; private set; }

    [JsonProperty]
    public string Phone { get; private set; }

    [JsonProperty]
    public string PictureFromUser { get; private set; }

    [JsonProperty]
    public string PictureFromConnection { get; private set; }

    [JsonProperty]
    public IEnumerable<string> Roles { get; private set; }

    [JsonProperty]
    public string PinHash { get; private set; }

    [JsonProperty]
    public bool PasswordSetupRequired { get; private set; }

    public void Apply(UserChangeEmailRequest request)
    {
        Email = RequiredStringValidator.Validate(request.Email, nameof(request.Email));
    }

    /// <summary>Name becomes "Given Family" when either part is set, else stays as it was.</summary>
    public void Apply(UserChangeNameRequest request)
    {
        GivenName = request.GivenName;
        FamilyName = request.FamilyName;
        var fullName = string.Join(" ", new[] { request.GivenName, request.FamilyName }.Where(s => !string.IsNullOrWhiteSpace(s)));
        if (fullName.Length > 0)
            Name = fullName;
    }

    public void Apply(UserChangePhoneRequest request)
    {
        Phone = request.Phone;
    }

    public void Apply(UserChangePictureFromUserWithUrlRequest request)
    {
        PictureFromUser = request.PictureFromUser;
    }

    /// <summary>A null or empty PIN clears it.</summary>
    public void Apply(UserChangePinWithSaltRequest request)
    {
        if (string.IsNullOrEmpty(request.Pin))
        {
            PinHash = null;
            return;
        }

        var bytes = SHA256.HashData(Encoding.UTF8.GetBytes((request.Salt ?? string.Empty) + request.Pin));
        PinHash = Convert.ToBase64String(bytes);
    }

    /// <summary>Roles outside RoleSubset stay; those inside it become the ones of Roles that lie in RoleSubset.</summary>
    public void Apply(UserReplaceRoleSubsetRequest request)
    {
        var subset = new HashSet<string>(request.RoleSubset ?? Enumerable.Empty<string>());
        var kept = (Roles ?? Enumerable.Empty<string>()).Where(r => !subset.Contains(r));
        var added = (request.Roles ?? Enumerable.Empty<string>()).Where(subset.Contains);
        Roles = kept.Concat(added).Distinct().OrderBy(r => r, StringComparer.Ordinal).ToList();
    }
}
