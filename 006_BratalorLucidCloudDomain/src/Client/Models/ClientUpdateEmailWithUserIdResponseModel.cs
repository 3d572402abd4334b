/*
 * Reports how many items an email update by user id changed and skipped. Both counts start at
 * zero.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientUpdateEmailWithUserIdResponseModel
    {
        public ClientUpdateEmailWithUserIdResponseModel()
        {
            Updated = 0;
            Skipped = 0;
        }

        public int Updated { get; set; }

        public int Skipped { get; set; }
    }
}
