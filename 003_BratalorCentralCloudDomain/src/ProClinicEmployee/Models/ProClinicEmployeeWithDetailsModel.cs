/*
 * Pairs a clinic employee model with the user record looked up by its UserId.
 */
using ZettaVision.CloudCore.Domain.User.Models;

namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Models;

public class ProClinicEmployeeWithDetailsModel
{
    public ProClinicEmployeeModel ProClinicEmployee { get; set; }
    public UserModel User { get; set; }
}
