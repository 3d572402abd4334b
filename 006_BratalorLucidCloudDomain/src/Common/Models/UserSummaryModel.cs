/*
 * Carries a user's profile fields, including two picture sources kept apart and a list of role
 * names, with no validation or derived values.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// The profile fields of a user.
/// </summary>
public class UserSummaryModel
{
    public string Id { get; set; }

    public string Email { get; set; }

    public string Name { get; set; }

    public string GivenName { get; set; }

    public string FamilyName { get; set; }

    public string Phone { get; set; }

    public string PictureFromUser { get; set; }

    public string PictureFromConnection { get; set; }

    public IEnumerable<string> Roles { get; set; }
}
