namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// An e-mail address with the name shown for it.
/// </summary>
public class EmailWithNameModel
{
    public string Email { get; set; }

    public string Name { get; set; }
}
