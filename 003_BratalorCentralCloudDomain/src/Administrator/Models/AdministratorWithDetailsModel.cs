/*
 * Pairs an administrator record with its linked user account, as the query handler assembles them.
 */
using ZettaVision.CloudCore.Domain.User.Models;

namespace Bratalor.Central.Cloud.Domain.Administrator.Models
{
    public class AdministratorWithDetailsModel
    {
        public AdministratorModel Administrator { get; set; }
        public UserModel User { get; set; }
    }
}
