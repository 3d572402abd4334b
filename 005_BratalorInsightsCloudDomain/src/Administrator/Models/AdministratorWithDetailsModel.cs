/*
 * Pairs an administrator with its user; the list query leaves User null when no user matched.
 */
using ZettaVision.CloudCore.Domain.User.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Models
{
    public class AdministratorWithDetailsModel
    {
        public AdministratorModel Administrator { get; set; }
        public UserModel User { get; set; }
    }
}
