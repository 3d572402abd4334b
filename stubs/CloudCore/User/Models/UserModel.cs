// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Models;

namespace ZettaVision.CloudCore.Domain.User.Models;

/// <summary>A sign-in user as the user store shows it.</summary>
public class UserModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public string Email { get; set; }

    public string Name { get; set; }

    public string GivenName { get; set; }

    public string FamilyName { get; set; }

    public string Phone { get; set; }

    public string PictureFromUser { get; set; }

    public string PictureFromConnection { get; set; }

    public IEnumerable<string> Roles { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }
}
