/*
 * Input for listing one user's notifications. Paged is set to false by the constructor and
 * PageParameters is optional. Archived and Read are nullable so either can be left unset.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Queries
{
    [Identifier("UserNotifications")]
    public class UserNotificationGetAllQuery
    {
        public UserNotificationGetAllQuery()
        {
            Paged = false;
        }
        
        [Required]
        public string UserId { get; set; }
        public bool? Archived { get; set; }
        public bool? Read { get; set; }
        public bool Paged { get; set; }
        public PageParametersModel PageParameters { get; set; }
    }
}
