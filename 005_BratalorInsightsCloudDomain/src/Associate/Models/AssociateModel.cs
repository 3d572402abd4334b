/*
 * Stored state of an associate, as returned by every command handler. Id and ETag identify the
 * stored version, and AccountId ties it to an account. UserId is filled in when an invitation is
 * accepted, and changes then refresh that user's roles. Archived starts false in the constructor.
 * Email and InviationEmail are separate fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Models
{
    public class AssociateModel : IAggregateModel
    {
        public AssociateModel()
        {
            Archived = false;
        }

        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string AccountId { get; set; }

        public string UserId { get; set; }

        [Required]
        public PersonNameModel Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string PhoneExtension { get; set; }

        public DateTime? InvitationSentDate { get; set; }
        public string InviationEmail { get; set; }

        public MasterAndHtmlImageModel Image { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
