using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Models;

/// <summary>
/// An administrator with the user behind it.
/// </summary>
public class AdministratorWithDetailsModel
{
    public AdministratorModel Administrator { get; set; }

    public UserSummaryModel User { get; set; }
}
