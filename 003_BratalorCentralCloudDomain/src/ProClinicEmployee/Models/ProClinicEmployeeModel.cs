/*
 * Holds one clinic employee as the query handler maps it: its id, clinic, linked user id, audit
 * info, manageable clinic library ids and rights. The handler's mapper leaves ETag unset.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Pro.WebClient.Domain.ClinicEmployee.Models;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;

public class ProClinicEmployeeModel : IAggregateModel
{
    public string Id { get; set; }
    public string ETag { get; set; }
    public AggregateInfoModel AggregateInfo { get; set; }
    public string ClinicId { get; set; }
    public string UserId { get; set; }
    public IEnumerable<string> ManageClinicLibraryIds { get; set; }
    public IEnumerable<ClinicEmployeeRights> Rights { get; set; }
}
